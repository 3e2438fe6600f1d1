/*
 * Builds tab items from children named name1, name2, ... and keeps one current item. createTab
 * attaches T to each child, marks it unselected and optionally selects a default. The curItem
 * setter deselects the old item, selects the new one and then calls the handler.
 */
using UnityEngine;
using System.Collections.Generic;
namespace com.xd.uicore.Tab{
	public class TabHandler<T> :ISelectManager where T : ItemBase{
		public TabHandler(){
			
		}
		private int itemNum;
		private List<ItemBase> _itemList = new List<ItemBase>();
		public List<ItemBase> itemList{
			get{
				return _itemList;
			}
		}
		private OnTabSelectedHandle _handler;
		public OnTabSelectedHandle handler{
			set{
				_handler = value;
			}
		}
		public void createTab(Transform transform,string name,OnTabSelectedHandle handler,int defalutSelectedPosition = 0){
			this.handler = handler;
			Transform clone = null;
			for(int i = 1;i <= int.MaxValue;i++){
				clone = transform.Find(name + i);
				if(null == clone){
					break;
				}
				var item = clone.gameObject.AddComponent<T>() as ItemBase;
				item.setManager(this);
				item.initComponent();
				item.setPosition(i);
				item.setSelected(false);
				this._itemList.Add(item);
				this.itemNum ++;
			}

			// defalutSelectedPosition is 1-based and 0 selects nothing, so 2 selects _itemList[1].
			// A value past the item count throws.
			if(defalutSelectedPosition > 0){
				setCurItem(_itemList[defalutSelectedPosition-1]);
			}
		}
		public void dispose(){
			
		}
		public void setCurItem(ISelectItem item){
			this.curItem = item as ItemBase;
		}
		private ItemBase _curItem;
		public ItemBase curItem{
			get{
				return _curItem;
			}
			set{
				// Reselecting the current item does nothing and does not call the handler. The new
				// value must not be null, because setSelected is called on it unchecked.
				if(this._curItem == value){
					return;
				}
				if(null != this._curItem){
					_curItem.setSelected(false);
				}
				
				_curItem = value;
				
				_curItem.setSelected(true);
				
				if(_handler != null){
					_handler(_curItem);
				}
			}
		}
	}
}
