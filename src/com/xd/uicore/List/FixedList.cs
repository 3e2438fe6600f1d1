/*
 * Binds a fixed set of children named name1, name2, ... to T components and pushes a data list
 * into them by index. createList attaches T to each child in order, numbering positions from 1.
 * setData fills the first items with entries and passes null to the rest, calling setExtraData
 * with the same extraData on every item first. Whether empty items are hidden comes from
 * createList's flag, and showItemWhenDataIsNull clears it.
 */
using UnityEngine;
using System.Collections.Generic;
namespace com.xd.uicore.List{
	public class FixedList<T> where T : ItemBase{
		public FixedList(){

		}
		private int itemNum;
		private bool isHideNoDataItem;

		public void showItemWhenDataIsNull(){
			isHideNoDataItem = false;
		}
		private List<T> _itemList = new List<T>();
		public List<T> itemList{
			get{
				return _itemList;
			}
		}
		public void createList(Transform transform,ViewBase view,string name,bool isHideNoDataItem){
			this.isHideNoDataItem = isHideNoDataItem;
			Transform clone = null;
			// Scanning stops at the first missing number, so with Item1, Item2 and Item4 only two
			// items are created.
			for(int i = 1;i <= int.MaxValue;i++){
				clone = transform.Find(name + i);
				if(null == clone){
					break;
				}
				var item = clone.gameObject.AddComponent<T>();
				item.eventDispatcher = view.eventDispatcher;
				item.setPosition(i);
				item.initComponent(view);
				this._itemList.Add(item);
				this.itemNum ++;
			}
		}
		public void setData<T1>(List<T1> list,object extraData = null){
			var nLen = 0;
			if (list != null) {
				nLen = list.Count;
			}
			
			// Example: with 5 items and 3 entries, items 0-2 get entries and 3-4 get null; with
			// hiding on, those two are deactivated. Entries beyond the item count are ignored.
			var nMin = Mathf.Min(nLen,itemNum);


			if(isHideNoDataItem){
				for(int i = 0; i < nMin;i++){
					_itemList[i].setExtraData(extraData);
					_itemList[i].setData(list[i]);
					if(_itemList[i].gameObject.activeSelf == false){
						_itemList[i].gameObject.SetActive(true);
					}
				}
				
				for(int i = nMin; i < itemNum;i++){
					_itemList[i].setExtraData(extraData);
					_itemList[i].setData(null);
					if(_itemList[i].gameObject.activeSelf){
						_itemList[i].gameObject.SetActive(false);
					}
				}
			}else{
				for(int i = 0; i < nMin;i++){
					_itemList[i].setExtraData(extraData);
					_itemList[i].setData(list[i]);
				}
				
				for(int i = nMin; i < itemNum;i++){
					_itemList[i].setExtraData(extraData);
					_itemList[i].setData(null);
				}
			}

		}
	}
}
