/*
 * Base MonoBehaviour for a selectable tab item. It stores the position and owning manager set by
 * TabHandler, and setSelected calls onItemSelected or onItemCancelSelected when the state changes.
 */
using UnityEngine;

namespace com.xd.uicore.Tab{
	public class ItemBase : MonoBehaviour,ISelectItem{
		public ItemBase(){
			
		}
		public virtual void initComponent(){
			
		}
		
		
		public virtual void setData(object data){
			
		}
		
		private int _position;
		public int position{
			get{
				return _position;
			}
		}
		public void setPosition(int value){
			_position = value;
		}
		
		
		private ISelectManager _manager;
		public ISelectManager manager{
			get{
				return _manager;
			}
		}
		
		
		
		private bool _isSelected;
		private bool _isFirstSet = true;
		public void setSelected(bool value){
			// The first call always fires a hook, even when value matches the default false; later
			// calls fire only on a real change. Because TabHandler calls setSelected(false) on
			// each new item, onItemCancelSelected runs once per item at creation.
			if(this._isFirstSet)//修复初始化时不发selected状态通知bug
			{
				this._isFirstSet = false;
				this._isSelected = value;
				this.onSelectStateChange();
			}else{
				if(value == this._isSelected){
					return;
				}
				this._isSelected = value;
				this.onSelectStateChange();
			}

		}
		public bool isSelected{
			get{
				return _isSelected;
			}
		}
		private void onSelectStateChange(){
			if(this._isSelected){
				this.onItemSelected();
			}else{
				this.onItemCancelSelected();
			}
		}
		protected virtual void onItemSelected(){
			
		}
		
		protected virtual void onItemCancelSelected(){
			
		}
		
		public void setManager(ISelectManager manager){
			_manager = manager;
		}
	}
}
