/*
 * Keeps a growing pool of list items cloned from one template child, showing one item per data
 * entry and hiding the rest. init must run first, because it supplies the content parent and the
 * template that setData clones. The template itself counts as the first pooled item.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace old
{
    public class DynamicList<T,T1> where T : ItemBase
    {
        private List<ItemBase> itemList = new List<ItemBase>();
        private ItemBase ItemTemplete;
        private int itemNum;
        private bool isHideNoDataItem;

        Transform content;

        public void init(Transform content, string name)
        {
            this.content = content;
            ItemTemplete = (ItemBase)content.Find(name).gameObject.AddComponent<T>();
            ItemTemplete.initComponent();
            itemList.Add(ItemTemplete);
        }

        public void setData(List<T1> list)
        {
            // A null list is handled as empty, which hides every pooled item.
            int dataLen = 0;
            if (list != null)
            {
                dataLen = list.Count;
            }
            

            int itemLen = itemList.Count;

            LogManager.instance.Log("itemLen:" + itemLen);
            LogManager.instance.Log("dataLen:" + dataLen);
            if (dataLen > itemLen)
            {
                for (int i = 0; i < itemLen; i++)
                {
                    itemList[i].gameObject.SetActive(true);
                }
                // Only the shortfall is cloned: with 3 pooled items and 5 entries, 2 copies are
                // made, parented to content and given unit scale. Items are never destroyed, so
                // the pool only grows.
                for (int i = 0; i < dataLen - itemLen; i++)
                {
                    ItemBase item = GameObject.Instantiate<ItemBase>(ItemTemplete);
                    item.initComponent();
                    item.transform.parent = content;
                    item.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    itemList.Add(item);
                    LogManager.instance.Log("实例化");
                }
            }
            else
            {
                for (int i = 0; i < dataLen; i++)
                {
                    itemList[i].gameObject.SetActive(true);
                }
                for (int i = dataLen; i < itemLen; i++)
                {
                    itemList[i].gameObject.SetActive(false);
                }
            }

            // Items bind to data by index, which stays in range because the pool now holds at
            // least dataLen items.
            for (int i = 0; i < dataLen; i++)
            {
                itemList[i].setData(list[i]);
            }
        }
    }
}
