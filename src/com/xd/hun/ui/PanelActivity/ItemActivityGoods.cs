/*
 * List item for one activity good: either an exchange good that shows gained progress or a buy
 * good that shows a money price. setData stores the good, and refresh switches the row between the
 * two layouts. The gain button asks for confirmation through an alert and then calls the activity
 * model's exchange or buy method. Every item listens for ACTIVITY_GOOD_NUM_CHANGE to redraw
 * exchange progress.
 */
using UnityEngine;
using UnityEngine.UI;

using com.xd.mvc;
using com.xd.uicore;
using com.xd.uicore.List;
using AssemblyCSharp.Scripts.model.itemobjs;

namespace com.xd.hun.ui.PanelActivity
{
    public class ItemActivityGoods : BaseScrollItem
    {
        ItemActivityGoodsView _view;
        private Text TextButton;
        private SysActivityGood activityGood;
        
        public override void initComponent(ScrollRect scrollRect,ViewBase view)
        {
            // The view wrapper is built only once, so the child lookups run on the first
            // initComponent alone, while the listener setup below runs on every call.
            if (_view == null)
            {
                _view = new ItemActivityGoodsView();
                _view.initComponent(transform,view);
            }
            // onClick is assigned and so replaces any earlier handler, whereas AddListener and
            // AttachEvent add another handler each time they run.
            EventTriggerListener.Get(_view.ImageGoods.gameObject).onClick = onGoodClick;
            EventTriggerListener.Get(_view.ImageGoods.gameObject).scrollRect = scrollRect;
            TextButton = _view.ButtonGain.transform.Find("Text").GetComponent<Text>();
            _view.ButtonGain.onClick.AddListener(onButtonGainClick);
            EventsMgr.instance.AttachEvent(GameEvents.ACTIVITY_GOOD_NUM_CHANGE,onActivityGoodNumChange);

            _view.ImageIconExchangeItem.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/snowboll.png");                

            

        }
        
        private void onGoodClick(GameObject obj)
        {
            if (activityGood == null) {
                return;
            }
            
            NewViewReg.instance.showPackOrBoxContent(activityGood.name, activityGood.goodDesc);
        }
        
        public void onButtonGainClick()
        {
            if (activityGood == null)
            {
                return;
            }
            if (activityGood is SysExchangeActivityGoods)
            {
                // The alert callbacks read activityGood when the user confirms, not when the
                // button is clicked, and cast it to the subtype chosen here.
                GameManager.instance.viewManager.showAlert("确定兑换?",this.onSureExchange,null,null);
                
            }
            else if (activityGood is SysBuyActivityGoods) {
                GameManager.instance.viewManager.showAlert("确定购买?", this.onSureBuy, null, null);
            }
        }

        private void onSureBuy(object data)
        {
            SysBuyActivityGoods sysbuyActivityGoods = activityGood as SysBuyActivityGoods;
            GameManager.instance.activityModel.buyActivityId(sysbuyActivityGoods.goodId);
        }

        private void onSureExchange(object data) {
            SysExchangeActivityGoods sysExchangeActivityGoods = activityGood as SysExchangeActivityGoods;
            GameManager.instance.activityModel.exchangeActivityGood(sysExchangeActivityGoods.goodId);
        }

        private void onActivityGoodNumChange(object data)
        {
            if (activityGood == null) {
                return;
            }
            // The event reaches every item, but only exchange goods show gained counts, so buy
            // goods ignore it.
            if (!(activityGood is SysExchangeActivityGoods)) {
                return;
            }
            
            //更新显示
            refresh();

        }

        public override void setData(object data)
        {
            // Data that is not a SysActivityGood becomes null, and refresh then returns without
            // changing the row.
            activityGood = data as SysActivityGood;
            refresh();
        }

        private void refresh()
        {
            if (activityGood == null) {
                return;
            }
            if (activityGood is SysExchangeActivityGoods)
            {
                SysExchangeActivityGoods sysExchagneActivityGoods = activityGood as SysExchangeActivityGoods;
                this.TextButton.text = sysExchagneActivityGoods.btnName;
                // The count reads gained/needed followed directly by the exchange name, so 3
                // gained of 10 with the name X shows 3/10X.
                _view.TextExchangeNum.text = string.Empty+ sysExchagneActivityGoods.gainedNum + "/" + sysExchagneActivityGoods.exchagneNeedNum + string.Empty+ sysExchagneActivityGoods.exchangeName;
                _view.TextName.text = sysExchagneActivityGoods.name;
                // Exchange goods hide the money icon and price and show the exchange icon and
                // count; the buy branch does the reverse.
                _view.ImageIconMoney.gameObject.SetActive(false);
                _view.TextNum.gameObject.SetActive(false);
                _view.ImageIconExchangeItem.gameObject.SetActive(true);
                _view.TextExchangeNum.gameObject.SetActive(true);
            }
            else if (activityGood is SysBuyActivityGoods)
            {
                SysBuyActivityGoods sysBuyActivityGoods = activityGood as SysBuyActivityGoods;
                TextButton.text = sysBuyActivityGoods.btnName;
                _view.TextNum.text = string.Empty + sysBuyActivityGoods.money;
                _view.TextName.text = sysBuyActivityGoods.name;
                _view.ImageIconMoney.gameObject.SetActive(true);
                _view.TextNum.gameObject.SetActive(true);
                _view.ImageIconExchangeItem.gameObject.SetActive(false);
                _view.TextExchangeNum.gameObject.SetActive(false);
            }
            // This runs for any non-null good, even one of neither subtype. The picture follows
            // the item's position, so position 2 loads activity_pack_2.png.
            _view.ImageGoods.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_pack_"+position+".png");
            
        }

    }
}
