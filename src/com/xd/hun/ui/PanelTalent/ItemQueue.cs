/*
 * Drives one talent-study queue slot. SubUIQueue's lists give each slot a queue type through
 * setExtraData (1 free, 2 VIP, 3 diamond) and a SysTalentQueue or null through setData. refresh
 * then picks the layout for that type, fills in the talent name and formats the remaining time.
 * Server-time events redraw only the countdown, while VIP and money-queue events redraw the whole
 * slot. The four event subscriptions made in initComponent are removed in OnDestroy.
 */
using com.xd.uicore;
using com.xd.uicore.List;
using LitJson;
using UnityEngine;
using Assets.Scripts.model.itemobjs;

namespace com.xd.hun.ui.PanelTalent {
    public class ItemQueue : ItemBase {

        private ItemQueueView _view;

        /// <summary>
        /// 1 is free, 2 is VIP and 3 is diamond; any other value, including the default 0, makes
        /// refresh skip every layout branch.
        /// </summary>
        private int queueType;

        private SysTalentQueue _sysTalentQueue;

        public ItemQueue() {

        }
        public override void initComponent(ViewBase view) {
            if (null == _view) {
                _view = new ItemQueueView();
                _view.initComponent(transform, view);
            }

            _view.ButtonOpen.onClick.AddListener(onButtonOpenClick);

            _view.ButtonSpeedUp.onClick.AddListener(onButtonSpeedUpClick);

            // Each server-time event rewrites the left-time text through refreshLefttime.
            EventsMgr.instance.AttachEvent(GameEvents.SERVER_TIME_EVENT, onServerTime);

            EventsMgr.instance.AttachEvent(GameEvents.BUY_VIP, onVipChange);
            EventsMgr.instance.AttachEvent(GameEvents.VIP_END, onVipChange);

            EventsMgr.instance.AttachEvent(GameEvents.TALENT_MONEY_QUEUE_CHANGE, onMoneyQueueChange);
        }
        void OnDestroy() {
            EventsMgr.instance.DetachEvent(GameEvents.SERVER_TIME_EVENT, onServerTime);
            EventsMgr.instance.DetachEvent(GameEvents.BUY_VIP, onVipChange);
            EventsMgr.instance.DetachEvent(GameEvents.VIP_END, onVipChange);
            EventsMgr.instance.DetachEvent(GameEvents.TALENT_MONEY_QUEUE_CHANGE, onMoneyQueueChange);
        }
        private void onServerTime(object data) {
            refreshLefttime();
        }
        /// <summary>
        /// Does nothing for an empty slot, so the text keeps its last value, but the layout methods
        /// hide it for types 1 to 3.
        /// </summary>
        private void refreshLefttime() {
            if (null == _sysTalentQueue) {
                return;
            }
            _view.TextLeftTime.text = TimeUtils.instance.getLeftTimeFormatBySec(_sysTalentQueue.leftTime);
        }
        //打开队列
        public void onButtonOpenClick() {
            // Only the VIP and diamond slots react: a VIP slot opens the VIP screen and a diamond
            // slot asks talentModel to unlock the money queue. The free slot's button is always
            // hidden.
            if (queueType == 2) {
                GameManager.instance.viewManager.showVip();
            } else if(queueType == 3){
                GameManager.instance.talentModel.unlockMoneyQueue();
            }
        }
        //加速队列
        public void onButtonSpeedUpClick() {
            if (null == _sysTalentQueue) {
                return;
            }
            GameManager.instance.talentModel.speedUpQueue(_sysTalentQueue.cfg_talent_id);
        }
        public override void setExtraData(object data) {
            // Unboxes an int, so any other payload throws InvalidCastException. refresh reads this
            // value, so it must be set before setData for the right layout to be drawn.
            queueType = (int)data;
        }
        public override void setData(object data) {
            // A null or non-SysTalentQueue payload leaves the slot empty.
            _sysTalentQueue = data as SysTalentQueue;
            refresh();
        }

        private void onVipChange(object data) {
            refresh();
        }
        private void onMoneyQueueChange(object data) {
            refresh();
        }
        private void refresh() {
            if (queueType == 2) {
                refreshVipQueue();
            } else if (queueType == 1) {
                refreshFreeQueue();
            } else if (queueType == 3) {
                refreshMoneyQueue();
            }

            if (null != _sysTalentQueue) {
                _view.TextTalentName.text = _sysTalentQueue.cfgTalent.name;
            }

            refreshLefttime();
        }


        private void refreshVipQueue() {
            _view.TextLeftTime.gameObject.SetActive(null!=_sysTalentQueue);
            _view.TextTalentName.gameObject.SetActive(null != _sysTalentQueue);
            _view.ButtonSpeedUp.gameObject.SetActive(null != _sysTalentQueue);

            _view.TextQueueName.text = "VIP队列";

            // Open is offered only on an empty VIP slot to a non-VIP user. For example, an empty
            // slot with isVip false shows it, while a queued talent or an active VIP hides it.
            _view.ButtonOpen.gameObject.SetActive( null==_sysTalentQueue && !GameManager.instance.userModel.isVip);
        }

        private void refreshMoneyQueue() {
            _view.TextLeftTime.gameObject.SetActive(null != _sysTalentQueue);
            _view.TextTalentName.gameObject.SetActive(null != _sysTalentQueue);
            _view.ButtonSpeedUp.gameObject.SetActive(null != _sysTalentQueue);

            _view.TextQueueName.text = "钻石队列";

            // Open is offered only on an empty diamond slot while the money queue is still locked.
            _view.ButtonOpen.gameObject.SetActive( null == _sysTalentQueue && GameManager.instance.talentModel.isMoneyQueueLocked);
        }

        private void refreshFreeQueue() {
            _view.TextLeftTime.gameObject.SetActive(null != _sysTalentQueue);
            _view.TextTalentName.gameObject.SetActive(null != _sysTalentQueue);
            _view.ButtonSpeedUp.gameObject.SetActive(null != _sysTalentQueue);

            _view.TextQueueName.text = "免费队列";
            _view.ButtonOpen.gameObject.SetActive(false);
        }
    }
}
