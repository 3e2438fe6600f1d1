/*
 * Pools T items inside a ScrollRect's content so that one active item exists per data entry. init
 * locates the ScrollRect and its Viewport/Content child and turns the named template into item 1.
 * setData activates, clones or hides items to match the entry count, rebuilds activeItemList, and
 * gives each shown item the total count and its entry. It then calls listChangeHandler. Items are
 * hidden but never destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace com.xd.uicore.List{
	public class ScrollViewList<T> where T : ItemScrollViewBase{
		public ScrollViewList(){

		}
		private T ItemTemplete;
		private List<T> _itemList = new List<T>();
		private List<T> _activeItemList = new List<T>();
		private ScrollRect scrollRect;
		private int itemNum;
		private bool isHideNoDataItem;
		private ListChangeHandler _listChangeHandler;
		public ListChangeHandler listChangeHandler{
			set{
				_listChangeHandler = value;
			}
		}
		public List<T> itemList{
			get{
				return _itemList;
			}
		}
		public List<T> activeItemList{
			get{
				return _activeItemList;
			}
		}
		
		Transform content;
		private ViewBase view;
		public void init(Transform ui,ViewBase view,string name,string itemName){
			this.view = view;
			this.scrollRect = ui.Find(name).GetComponent<ScrollRect>();
			// The ScrollRect's content must be at name/Viewport/Content under ui, and the template
			// must be a direct child of that content.
			this.content = ui.Find(name + "/Viewport/Content");
			this.ItemTemplete = content.Find(itemName).gameObject.AddComponent<T>();
			this.ItemTemplete.eventDispatcher = view.eventDispatcher;
			this.ItemTemplete.initComponent(this.scrollRect,view);
			this.ItemTemplete.setPosition(1);
			this._itemList.Add(ItemTemplete);
		}
		
		//动态list
		public void setData<T1>(List<T1> list){
			// Cleared and refilled on every call, so it holds only the items shown for the latest
			// data.
			this._activeItemList.Clear();
			int loginLen = 0;
			if(list != null){
				loginLen = list.Count;
			}
			
			int clientLen = this._itemList.Count;
			
			if(loginLen>clientLen){
				for(var i = 0; i < clientLen;i++){
					_itemList[i].gameObject.SetActive(true);
					this._activeItemList.Add(_itemList[i]);
				}
				for (var i=0;i<loginLen-clientLen;i++)
				{
					var item = Object.Instantiate(ItemTemplete);
					item.eventDispatcher = view.eventDispatcher;
					item.initComponent(this.scrollRect,view);
					// Positions continue from the pool size: with 3 items and 5 entries, the two
					// clones get 4 and 5.
					item.setPosition(clientLen+1+i);
					item.transform.parent = this.content;
					item.transform.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
					_itemList.Add(item);
					this._activeItemList.Add(item);
					
				}
			}
			else if(loginLen<=clientLen){
				for(var i = 0; i < loginLen;i++){
					_itemList[i].gameObject.SetActive(true);
					this._activeItemList.Add(_itemList[i]);
				}
				for(var i=loginLen;i<clientLen;i++){
					_itemList[i].gameObject.SetActive(false);
				}
			}

			for(var i = 0; i < loginLen;i++){
				_itemList[i].setDataLen(loginLen);
				_itemList[i].setData(list[i]);
			}

			// Runs after every shown item has its data, so a handler reading activeItemList sees
			// the finished state.
			if (_listChangeHandler != null) {
				_listChangeHandler();
			}
		}

	}
}
