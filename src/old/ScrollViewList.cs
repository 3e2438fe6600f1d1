/*
 * Keeps a pool of scroll view items, one per data element. init turns a child of the content into
 * the template and first pooled item. setData clones the template as needed, hides unused items
 * and passes each element to its item's setData. Positions passed to setPosition are 1-based.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace old{
	public class ScrollViewList<T,T1> where T : ItemScrollViewBase
	{
		ItemScrollViewBase ItemTemplete;
		ScrollRect scrollRect;
		private List<ItemScrollViewBase> _itemList = new List<ItemScrollViewBase>();
		int itemNum;
		bool isHideNoDataItem;
		Transform content;
		
		
		public List<ItemScrollViewBase> itemList
		{
			get{ return _itemList;}
		}

		public void init(Transform ui,string name,string itemName)
		{
			scrollRect = ui.Find (name).GetComponent<ScrollRect> ();
			content = ui.Find (name + "/Viewport/Content");
			// AddComponent<T> attaches the item behaviour to the existing child object, which
			// stays in the pool as position 1.
			ItemTemplete = content.Find (itemName).gameObject.AddComponent<T> ();
			
			ItemTemplete.initComponent (scrollRect);
			ItemTemplete.setPosition (1);
			_itemList.Add (ItemTemplete);
		}

		public void setData(List<T1> list)
		{
			int listCount = 0;
			// A null list counts as empty, which hides every pooled item.
			if (list != null) {
				listCount = list.Count;
			}
			int itemCount = _itemList.Count;
			if (listCount > itemCount) 
			{
				for (int i=0;i<itemCount;i++) {
					_itemList [i].gameObject.SetActive (true);
				}
				// E.g. a pool of 3 and a list of 5 clones two items, at positions 4 and 5.
				for (int i=0;i<listCount - itemCount;i++) {
					ItemScrollViewBase itemScrollViewBase = Object.Instantiate (ItemTemplete);
					itemScrollViewBase.initComponent (scrollRect);
					itemScrollViewBase.setPosition (itemCount+1+i);
					itemScrollViewBase.transform.SetParent (content);
					((RectTransform)itemScrollViewBase.transform.GetComponent<RectTransform> ()).localScale = new Vector3(1,1,1);
					_itemList.Add (itemScrollViewBase);
				}
			} 
			else if(listCount <= itemCount)
			{
				for (int i=0;i<listCount;i++) {
					_itemList [i].gameObject.SetActive (true);
				}
				for (int i=listCount;i<itemCount;i++) {
					_itemList [i].gameObject.SetActive (false);
				}
			}
			
			for (int i=0;i<listCount;i++) {
				(_itemList [i]).setData (list [i]);
			}
			
		}
	}
}
