/*
 * Shows the three talent-study queues, free, VIP and diamond, each in its own FixedList of
 * ItemQueue slots. refreshQueueus pushes talentModel's three queue lists with extra data 1, 2 and
 * 3, which ItemQueue uses as its queue type. It runs once at init and again on every
 * TALENT_STUDY_QUEUE_CHANGE event.
 */
using com.xd.uicore;
using com.xd.uicore.List;
using UnityEngine;
using Assets.Scripts.model.itemobjs;


namespace com.xd.hun.ui.PanelTalent {

    public class SubUIQueue : BaseSubUI {
        private SubUIQueueView _view;

        public SubUIQueue() {

        }
        
        public override void initComponent(ViewBase view) {
            if (null == _view) {
                _view = new SubUIQueueView();
                _view.initComponent(transform, view);
            }
            EventsMgr.instance.AttachEvent(GameEvents.TALENT_STUDY_QUEUE_CHANGE, onQueueChange);
            
            // Set on all three lists before the first setData.
            _view.FixedListQueueFree.showItemWhenDataIsNull();
            _view.FixedListQueueVip.showItemWhenDataIsNull();
            _view.FixedListQueueMoney.showItemWhenDataIsNull();

            refreshQueueus();
        }

        private void onQueueChange(object data) {
            refreshQueueus();
        }

        public void refreshQueueus() {
            _view.FixedListQueueFree.setData(GameManager.instance.talentModel.freeQueueList, 1);
            _view.FixedListQueueVip.setData(GameManager.instance.talentModel.vipQueueList, 2);
            _view.FixedListQueueMoney.setData(GameManager.instance.talentModel.moneyQueueList, 3);
        }
    }
}
