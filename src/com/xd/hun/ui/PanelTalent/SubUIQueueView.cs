/*
 * Creates the three FixedList<ItemQueue> lists for the free, VIP and diamond queues from their
 * matching child containers, each using the ItemQueue_ item prefix.
 */
using UnityEngine;
using UnityEngine.Events;
using com.xd.uicore.List;
using UnityEngine.UI;
using Assets.Scripts.model.itemobjs;
using com.xd.uicore;
using LitJson;

namespace com.xd.hun.ui.PanelTalent
{
    public class SubUIQueueView
    {
    
        public FixedList<ItemQueue> FixedListQueueFree;
        public FixedList<ItemQueue> FixedListQueueVip;
        public FixedList<ItemQueue> FixedListQueueMoney;
        /// <summary>
        /// The three lists share the same item prefix and flag; only their container child differs.
        /// </summary>
        public void initComponent(Transform transform,ViewBase view)
		{
			
			FixedListQueueFree = new FixedList<ItemQueue>();
			FixedListQueueFree.createList(transform.Find("FixedListQueueFree"), view, "ItemQueue_",true);
			FixedListQueueVip = new FixedList<ItemQueue>();
			FixedListQueueVip.createList(transform.Find("FixedListQueueVip"), view, "ItemQueue_",true);
			FixedListQueueMoney = new FixedList<ItemQueue>();
			FixedListQueueMoney.createList(transform.Find("FixedListQueueMoney"), view, "ItemQueue_",true);
			
		}
    }
}
