/*
 * Equip-screen slot for type 3 runes, built the same way as the other coloured slots but with its
 * own view. The base class reads its rune from runeModel and calls the drawing hooks below. It
 * redraws on RUNE_PUTON_CHANGE when the payload is 0 or equals this slot's position, and it
 * accepts runes dropped from the list.
 */
using System;
using UnityEngine;
namespace com.xd.hun.ui.PanelRuneBag
{
    public class ItemRuneGreen : BaseItemRunePuton, IDragTarget
    {
        ItemRuneGreenView _view;
        RectTransform _bgRect;

        public ItemRuneGreen()
        {

        }

        public override void initComponent(com.xd.uicore.ViewBase view)
        {
            if (_view == null)
            {

                _view = new ItemRuneGreenView();
                _view.initComponent(this.transform, view);
            }

            // The drop area reported to drag code is the background image's rect, not the whole
            // item.
            _bgRect = _view.ImageBg.gameObject.GetComponent<RectTransform>();

            EventsMgr.instance.AttachEvent(GameEvents.RUNE_PUTON_CHANGE, this.onPutonChange);

            EventTriggerListener.Get(this.gameObject).onClick = onRunePosClick;
            EventTriggerListener.Get(this.gameObject).onDoubleClick = onDoubleClick;


            refresh();

        }
        protected override int getType()
        {
            return 3;
        }
        void onPutonChange(System.Object data)
        {
            // A non-int payload would throw on this cast; for example, a payload of 2 redraws only
            // the slot at position 2, and 0 redraws all of them.
            int pos = (int)data;
            if (pos == 0 || this.position == pos)
            {
                refresh();
            }
        }
		void onDoubleClick(GameObject data)
        {
            onItemDoubleClick();
        }
		void onRunePosClick(System.Object data)
        {
            onItemClick();

        }
        /// <summary>
        /// All lock marks and the highlight are hidden first, and the lock hooks then show only
        /// what applies.
        /// </summary>
        protected override void refreshCfgRuneVisible(CfgRune rune)
        {
            _view.ImageIconSelected.gameObject.SetActive(false);
            _view.ImageBgGrade.gameObject.SetActive(!(null == rune));
            _view.ImageRune.gameObject.SetActive(!(null == rune));
            _view.ImageIconMoney.gameObject.SetActive(false);
            _view.ImageIconLock.gameObject.SetActive(false);
            _view.TextUnlock.gameObject.SetActive(false);
            _view.ImageIconMix.gameObject.SetActive(rune != null && rune.isMixRune);
        }
        protected override void lockByLevel(CfgRune rune)
        {
            _view.TextUnlock.gameObject.SetActive(true);

            // Shows the unlock level from the model for this position, with a line break before
            // the rest of the label.
            _view.TextUnlock.text = GameManager.instance.runeModel.getUnLockLevel(this.position) + "级\r\n解锁";
        }
        /// <summary>
        /// Money-locked slots show the coin icon together with the lock icon; the rune is ignored.
        /// </summary>
        protected override void lockByMoney(CfgRune rune)
        {
            _view.ImageIconMoney.gameObject.SetActive(true);
            _view.ImageIconLock.gameObject.SetActive(true);
        }
        protected override void refreshCfgRune(CfgRune rune)
        {
            if (rune != null)
            {

                _view.ImageRune.sprite = rune.imageSprite;
                _view.ImageBgGrade.sprite = rune.imageGradeSprite;
            }
        }
        public override void setData(object data)
        {

        }


        /// <summary>
        /// This position reaches putonRune as an int after a drop from the list.
        /// </summary>
        public object getData()
        {
            return this.position;
        }

        public RectTransform getRectTransform()
        {
            return _bgRect;
        }

        public void hideInRangeEffect()
        {
            _view.ImageIconSelected.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only hideInRangeEffect and refreshCfgRuneVisible turn this highlight off again.
        /// </summary>
        public void showInRangeEffect()
        {

            _view.ImageIconSelected.gameObject.SetActive(true);
        }



    }
}
