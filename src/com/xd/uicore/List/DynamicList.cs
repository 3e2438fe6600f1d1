/*
 * Keeps a growing pool of T items under content so that one active item exists per data entry.
 * init attaches T to the named template child, hands it the view's dispatcher and makes it the
 * first pooled item. setData then activates, clones or hides items to match the entry count and
 * passes each entry to the item at the same index. Items are hidden but never destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
namespace com.xd.uicore.List{
	public class DynamicList<T,T1> where T : ItemBase{
		public DynamicList(){

		}

		private ItemBase ItemTemplete;
		private List<ItemBase> itemList = new List<ItemBase>();
		private int itemNum;
		private bool isHideNoDataItem;
		private Transform content;
		private ViewBase view;

		public void init(Transform content,ViewBase view,string name){
			this.view = view;
			this.content = content;
			this.ItemTemplete = content.Find(name).gameObject.AddComponent<T>() as ItemBase;
			this.ItemTemplete.eventDispatcher = this.view.eventDispatcher;
			this.ItemTemplete.initComponent(view);
			this.itemList.Add(this.ItemTemplete);

		}

		//动态list
		public void setData(List<T1> list){

			var dataLen = 0;
			if(list != null){
				dataLen = list.Count;
			}
			var itemLen = this.itemList.Count;
			ItemBase clone;
			// Example: with a pool of 3 and 5 entries, the 3 existing items are activated and 2
			// clones are added, giving 5. A later call with 2 entries activates items 0-1 and
			// hides 2-4.
			if(dataLen > itemLen){
				for(int i = 0; i < itemLen;i++){
					this.itemList[i].gameObject.SetActive(true);
				}
				for(int i = 0; i < dataLen - itemLen;i++){
					clone = Object.Instantiate(this.ItemTemplete) as ItemBase;
					clone.eventDispatcher = view.eventDispatcher;
					clone.initComponent(view);
					clone.transform.parent = this.content;
					clone.transform.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
					this.itemList.Add(clone);
				}
			}else if(dataLen <= itemLen){
				for(int i = 0; i < dataLen;i++){
					this.itemList[i].gameObject.SetActive(true);
				}
				for(int i = dataLen; i < itemLen;i++){
					this.itemList[i].gameObject.SetActive(false);
				}
			}

			for(int i = 0; i < dataLen;i++){
				this.itemList[i].setData(list[i]);
			}
		}

	}
}
