/*
 * Binds a list of data items to a fixed set of existing child objects whose names share a prefix
 * and end in a 1-based index. createList adds a T component to each child in turn and initializes
 * it. setData then passes one data element to each item and clears the rest, optionally hiding
 * them. createList must run before setData, because itemNum counts only the items it found.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace old
{
    public class FixedList<T, T1> where T : ItemBase
    {
        private List<ItemBase> _itemList = new List<ItemBase>();
        private int itemNum;
        private bool isHideNoDataItem;

        public List<ItemBase> itemList
        {
            get
            {
                return _itemList;
            }
        }

        public ItemBase getItem(int pos)
        {
            // Positions are 1-based, matching the child name suffix, so pos 1 returns the first
            // item.
            return itemList[pos - 1];
        }

        public void createList(Transform transform, string name, bool isHideNoDataItem)
        {
            this.isHideNoDataItem = isHideNoDataItem;
            Transform tf = null;
            // The loop stops at the first missing index, so children ending in 1, 2 and 4 yield
            // only two items.
            for (int i = 1; i <= int.MaxValue; i++)
            {
                tf = transform.Find(name + i);
                if (null == tf)
                {
                    break;
                }
                ItemBase item = (ItemBase)tf.gameObject.AddComponent<T>();
                item.initComponent();
                item.setPosition(i);
                _itemList.Add(item);
                itemNum++;
            }
        }

        public void setData(List<T1> list, object extraData = null)
        {
            int dataLen = 0;
            if (list != null)
            {
                dataLen = list.Count;
            }
            // Only the overlap is filled. With 5 items and 3 data elements, items 1 to 3 get data
            // and items 4 and 5 get null; a null list clears every item.
            int len = Mathf.Min(dataLen, itemNum);

            if (isHideNoDataItem)
            {
                for (int i = 0; i < len; i++)
                {
                    _itemList[i].setExtraData(extraData);
                    _itemList[i].setData(list[i]);
                    if (!_itemList[i].gameObject.activeSelf)
                    {
                        _itemList[i].gameObject.SetActive(true);
                    }
                }
                for (int i = len; i < itemNum; i++)
                {
                    _itemList[i].setExtraData(extraData);
                    _itemList[i].setData(null);
                    if (_itemList[i].gameObject.activeSelf)
                    {
                        _itemList[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < len; i++)
                {
                    _itemList[i].setExtraData(extraData);
                    _itemList[i].setData(list[i]);
                }
                for (int i = len; i < itemNum; i++)
                {
                    _itemList[i].setExtraData(extraData);
                    _itemList[i].setData(null);
                }
            }

        }
    }
}
