/*
 * Main rune bag panel. A tab row selects a rune category, and that category's list is loaded from
 * runeModel. Three sub views share the panel (equip, upgrade and mix), and each show method leaves
 * exactly one of them active. List items read isPutonUIShow, isUpgradeUIShow and isMixUIShow to
 * choose their double-click and drop actions. They call the target list methods to get the drop
 * slots. Model events refresh the list or switch to the upgrade or mix view.
 */
using UnityEngine;
using com.xd.uicore.Tab;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using com.xd.hun.ui.PanelRuneBag;
using UnityEngine.UI;
using UnityEngine.Events;

namespace com.xd.hun.ui.PanelRuneBag
{
    public class PanelRuneBag : MyBaseView
    {

        public const string NAME = "PanelRuneBag"; 

		PanelRuneBagView _view;

        ToggleTab _toggleTab;
        public override string getViewName()
        {
            return NAME;
        }

        public override void initComponent()
        {
            if (_view == null)
            {
                _view = new PanelRuneBagView();
                _view.initComponent(this.transform,this);

                _toggleTab = new ToggleTab();
                // Builds four toggles found under the prefix ToggleType_; the selected id is
                // stored in _oldType and becomes the category passed to getRuneList.
                _toggleTab.createToggleTab(this.transform, "ToggleType_", 4);
                _toggleTab.setTabChangeHandle(onToggleSelected);

            }
            // Listeners and events are attached on every initComponent call, while the view and
            // tabs are built only on the first.
            _view.ButtonClose.onClick.AddListener(onButtonCloseClick);


            EventsMgr.instance.AttachEvent(GameEvents.RUNE_NUM_CHANGE, this.onRuneNumChange);
            EventsMgr.instance.AttachEvent(GameEvents.RUNE_TMP_USE_NUM_CHANGE, this.onRuneTmpNumChange);
            EventsMgr.instance.AttachEvent(GameEvents.EVENT_RUNE_START_UPGRADE, this.onEventRuneStartUpgrade);
            EventsMgr.instance.AttachEvent(GameEvents.EVENT_RUNE_START_MIX, this.onEventRuneStartMix);

            _view.ToggleType_1.onValueChanged.AddListener(onToggleType_1ValueChange);
            _view.ToggleType_2.onValueChanged.AddListener(onToggleType_2ValueChange);
            _view.ToggleType_3.onValueChanged.AddListener(onToggleType_3ValueChange);
            _view.ToggleType_4.onValueChanged.AddListener(onToggleType_4ValueChange);
        }
        public List<IDragTarget> getBlueRuneTargetList()
        {
            return _view.SubUIPutonIns.getBlueRuneTargetList();
        }

        public List<IDragTarget> getGreenRuneTargetList()
        {
            return _view.SubUIPutonIns.getGreenRuneTargetList();
        }

        public List<IDragTarget> getRedRuneTargetList()
        {
            return _view.SubUIPutonIns.getRedRuneTargetList();
        }

        public List<IDragTarget> getMaterialRuneTargetList()
        {
            return _view.SubUIUpgradeIns.getMaterialRuneTargetList();
        }
        public List<IDragTarget> getMixMaterialRuneTargetList()
        {
            return _view.SubUIMixIns.getMaterialRuneTargetList();
        }
        /// <summary>
        /// Passes false, where showUpgradeUI and showMixUI default to true.
        /// </summary>
        void onEventRuneStartUpgrade(System.Object data)
        {
            showUpgradeUI(false);
        }
        void onEventRuneStartMix(System.Object data)
        {
            showMixUI(false);
        }


        void onRuneNumChange(System.Object data)
        {
            refreshTypes();
        }
        void onRuneTmpNumChange(System.Object data)
        {
            refreshTypes();
        }

        /// <summary>
        /// Category id from the last tab selection; it stays 0 until a tab is chosen and is reused
        /// whenever rune counts change.
        /// </summary>
        int _oldType;
		void onToggleSelected(int id, Toggle toggle)
        {


			_oldType =id;
            refreshTypes();



        }

        public override void setData(object data)
        {
            base.setData(data);
            // Opening the panel always starts in the equip view.
            showPutonUI();

        }

        public void showUpgradeUI(bool clearFusionPos=true)
        {
            // Active flags are set before the show and hide callbacks, so the mode properties
            // already report the new view if read inside them.
            _view.SubUIPutonIns.gameObject.SetActive(false);
            _view.SubUIUpgradeIns.gameObject.SetActive(true);
            _view.SubUIMixIns.gameObject.SetActive(false);

            _view.SubUIPutonIns.OnSubUIHide();
            _view.SubUIUpgradeIns.OnSubUIShow(clearFusionPos);
            _view.SubUIMixIns.OnSubUIHide();
        }
        public void showPutonUI()
        {
            _view.SubUIPutonIns.gameObject.SetActive(true);
            _view.SubUIUpgradeIns.gameObject.SetActive(false);
            _view.SubUIMixIns.gameObject.SetActive(false);

            _view.SubUIPutonIns.OnSubUIShow();
            _view.SubUIUpgradeIns.OnSubUIHide();
            _view.SubUIMixIns.OnSubUIHide();
        }

        public void showMixUI(bool clearFusionPos=true)
        {
            _view.SubUIPutonIns.gameObject.SetActive(false);
            _view.SubUIUpgradeIns.gameObject.SetActive(false);
            _view.SubUIMixIns.gameObject.SetActive(true);

            _view.SubUIPutonIns.OnSubUIHide();
            _view.SubUIUpgradeIns.OnSubUIHide();
            _view.SubUIMixIns.OnSubUIShow(clearFusionPos);

        }


        /// <summary>
        /// Each mode property is read from activeSelf, so it follows whichever sub view is active.
        /// </summary>
        public bool isUpgradeUIShow
        {
            get
            {
                return _view.SubUIUpgradeIns.gameObject.activeSelf;
            }
        }
        public bool isPutonUIShow
        {
            get
            {
                return _view.SubUIPutonIns.gameObject.activeSelf;
            }

        }
        public bool isMixUIShow
        {
            get
            {
                return _view.SubUIMixIns.gameObject.activeSelf;
            }

        }

        void refreshTypes()
        {
            // Replaces the whole list with the model's runes for the current category.
            _view.ScrollViewListRune.setData(GameManager.instance.runeModel.getRuneList(_oldType));
        }


		public void onButtonCloseClick()
        {
            closeView();
		}
		/// <summary>
		/// The four toggle listeners do nothing; category changes arrive through onToggleSelected.
		/// </summary>
		public void onToggleType_1ValueChange(bool value)
        {

        }
		public void onToggleType_2ValueChange(bool value)
        {

        }
		public void onToggleType_3ValueChange(bool value)
        {

        }
		public void onToggleType_4ValueChange(bool value)
        {

        }

        

    }
}
