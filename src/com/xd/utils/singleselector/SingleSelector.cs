/*
 * Tracks one selected ISelectable and reports every change to an optional handler. select cancels
 * the old item, selects the new one and reports it. refreshList re-binds a list of items, keeping
 * the current item if it is in the list and otherwise selecting the first.
 */
using System.Collections.Generic; 

namespace com.xd.utils.singleselector{
	public class SingleSelector : ISingleSelector {
		public SingleSelector(){
			
		}
		private ISelectable _curItem;
		public ISelectable curItem{
			get{
				return _curItem;
			}
		}
		/**
		 * 选择一项
		 */
		public void select(ISelectable item){
			// Selecting the current item again does nothing; select(null) cancels the current item
			// and reports null.
			if(item == _curItem){
				return;
			}
			if(_curItem != null){
				_curItem.OnCancelSelected();
			}
			_curItem = item;

			if(_curItem != null){
				_curItem.OnSelected();
			}

			selectHandle();
		}

		private void selectHandle(){
			if(_selectHandler != null){
				_selectHandler(_curItem);
			}
		}
		
		public void refreshList<T>(List<T> list) where T : ISelectable{
			var tmpList = list;
			int dataLen = 0;
			if(tmpList != null){
				dataLen = tmpList.Count;
			}
			// An empty or null list clears the selection without calling OnCancelSelected on the
			// old item, then reports null.
			if(dataLen == 0){
				_curItem = null;
				selectHandle();
				return;
			}
			bool selectFirstFlag = true;
			ISelectable item = null;
			for(var i=0;i<dataLen;i++){
				item = tmpList[i] as ISelectable;
				item.setSelectCallback(select);
				if(item == _curItem){//存在选择项
					selectFirstFlag = false;
				}else{
					item.OnCancelSelected();
				}
			}

			// Example: for list A, B, C with B current, A and C are cancelled and B is selected
			// again. With D current, A becomes current and D is not cancelled.
			if(selectFirstFlag){
				_curItem = tmpList[0] as ISelectable;
			}else{
				if(_curItem == null){
					_curItem = tmpList[0] as ISelectable;
				}

			}

			if(_curItem != null){
				_curItem.OnSelected();
			}
			selectHandle();
		}
		
		public void dispose(){
			
		}

		private ItemSelectHandler _selectHandler;
		public void setSelectHandler(ItemSelectHandler selectHandler){
			_selectHandler = selectHandler;
		}
	}
}
