/*
 * Shows one talent cell: its icon, a lock or open background, an upgrading marker, and either a
 * full-level marker or the current level. setData stores the CfgTalent and sets the icon, and
 * refresh reads unlock and upgrade state from it and level data from talentModel. Every
 * TALENT_STUDY_QUEUE_CHANGE event reruns refresh, and clicking the cell opens PanelTalentDetail
 * with the stored talent.
 */
using UnityEngine.UI;
using UnityEngine;
using com.xd.uicore;
using LitJson;
using Assets.Scripts.model.itemobjs;
using com.xd.uicore.List;

namespace com.xd.hun.ui.PanelTalent {
    public class ItemTalent : ItemBase {

        private ItemTalentView _view;

        private CfgTalent _cfgTalent;

        public ItemTalent() {

        }
        /// <summary>
        /// The click and scroll handlers and the queue event are set only once.
        /// </summary>
        public void initComponent2(ScrollRect scrollRect,ViewBase view) {
            if (null == _view) {
                _view = new ItemTalentView();
                _view.initComponent(transform, view);
                EventTriggerListener.Get(gameObject).onClick = onItemClick;
                // The list's ScrollRect is handed to the same listener that handles the click.
                EventTriggerListener.Get(gameObject).scrollRect = scrollRect;
                EventsMgr.instance.AttachEvent(GameEvents.TALENT_STUDY_QUEUE_CHANGE, onTalentQueueChange);
            }
        }

        private void onItemClick(GameObject obj) {
            if (null == _cfgTalent) {
                return;
            }
            NewViewReg.instance.showPanel("PanelTalentDetail",_cfgTalent);
        }

        public override void setData(object data) {
            _cfgTalent = data as CfgTalent;

            // data must be a CfgTalent, because the sprite is read here, before refresh checks for
            // null.
            _view.ImageTalent.sprite = _cfgTalent.imageSprite;

            refresh();
        }

        private void onTalentQueueChange(object data) {
            // Unity's overloaded == reports a destroyed component as null, so a cell whose object
            // is gone skips the redraw.
            if (this == null) {
                return;
            }
            refresh();
        }
        private void refresh() {
            if (null == _cfgTalent) {
                return;
            }
            bool isOpen = _cfgTalent.isUnlock;
            _view.ImageBgOpen.gameObject.SetActive(isOpen);
            _view.ImageBgLock.gameObject.SetActive(!isOpen);

            _view.ImageIconUpgrade.gameObject.SetActive(_cfgTalent.isUpgrading);

            _view.ImageBgLv.gameObject.SetActive(isOpen);
            _view.TextLv.gameObject.SetActive(isOpen);

            SysTalent sysTalent = GameManager.instance.talentModel.getSysTalent(_cfgTalent.id);

            // The full-level marker wins over the level badge: when the player's talent is at full
            // level, the lines below hide the badge and the level text even for an unlocked
            // talent.
            _view.ImageIconFull.gameObject.SetActive(null!=sysTalent && sysTalent.isFullLv);

            if (_view.ImageIconFull.gameObject.activeSelf) {
                _view.ImageBgLv.gameObject.SetActive(false);
                _view.TextLv.gameObject.SetActive(false);
            }

            // Level text is written only while it is visible; for example, an unlocked talent at
            // level 3 that is not at full level shows "3".
            if (_view.TextLv.gameObject.activeSelf) {
                _view.TextLv.text = "" + GameManager.instance.talentModel.getSysTalentLevel(_cfgTalent.id);
            }
        }
    }
}
