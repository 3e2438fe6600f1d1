/*
 * Component lookups for the activity panel and its list rows. Each initComponent finds children by
 * exact name under the given transform and caches their Text, Image or Button. The panel version
 * also builds the ScrollViewList of ItemActivityGoods.
 */
using UnityEngine;
using UnityEngine.UI;

using com.xd.uicore;
using com.xd.uicore.List;
namespace com.xd.hun.ui.PanelActivity
{
    public class ItemActivityGoodsView
    {
        public Text TextName;
        public Image ImageGoods;
        public Image ImageIconExchangeItem;
        public Image ImageIconMoney;
        public Text TextNum;
        public Text TextExchangeNum;
        public Button ButtonGain;
        public void initComponent(Transform transform,ViewBase view)
		{
			// These names must match the row's children. Find returns null for a missing child,
			// and the GetComponent call on it then throws.
			TextName=transform.Find("TextName").GetComponent<Text>();
			ImageGoods=transform.Find("ImageGoods").GetComponent<Image>();
			ImageIconExchangeItem=transform.Find("ImageIconExchangeItem").GetComponent<Image>();
			ImageIconMoney=transform.Find("ImageIconMoney").GetComponent<Image>();
			TextNum=transform.Find("TextNum").GetComponent<Text>();
			TextExchangeNum=transform.Find("TextExchangeNum").GetComponent<Text>();
			ButtonGain=transform.Find("ButtonGain").GetComponent<Button>();
		}
    }

    public class PanelActivityView {
        public Text TextTitle;
        public Button ButtonClose;
        public Image ImageTitle;
        public ScrollViewList<ItemActivityGoods> ScrollViewListActivity;
        public Text TextTips;
        public Text TextTime;
        public void initComponent(Transform transform, ViewBase view)
        {
            TextTitle = transform.Find("TextTitle").GetComponent<Text>();
            ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
            ImageTitle = transform.Find("ImageTitle").GetComponent<Image>();
            // The list is created in code rather than found. Its init call receives the panel's
            // transform and view, plus the list object name and the item name as strings.
            ScrollViewListActivity = new ScrollViewList<ItemActivityGoods>();
            ScrollViewListActivity.init(transform,view,"ScrollViewListActivity", "ItemActivityGoods");
            TextTips = transform.Find("TextTips").GetComponent<Text>();
            TextTime = transform.Find("TextTime").GetComponent<Text>();
        }
    }
}
