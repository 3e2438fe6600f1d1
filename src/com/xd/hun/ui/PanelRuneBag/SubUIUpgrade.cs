/*
 * Runs the rune fusion sub-panel. Its buttons auto-fill the slots, start fusion or go back,
 * through the shared rune model and the bag panel. The fusion-complete event puts the result rune
 * into the display. Showing resets the result and by default clears the fusion positions; hiding
 * always clears them.
 */
using com.xd.hun.ui.PanelRuneBag;
using System.Collections.Generic;
namespace com.xd.hun.ui.PanelRuneBag{
    public class SubUIUpgrade:BaseSubUI
    {
        private SubUIUpgradeView _view;
        private List<IDragTarget> _runeTargetList;
        public override void initComponent(com.xd.uicore.ViewBase view)
        {
            if (_view == null)
            {
                _view = new SubUIUpgradeView();
                _view.initComponent(this.transform, view);
            }
            _view.ButtonUpgrade.onClick.AddListener(onButtonUpgradeClick);
            _view.ButtonCancel.onClick.AddListener(onButtonCancelClick);
            _view.ButtonAuto.onClick.AddListener(onButtonAutoClick);
            // The gold cost is read once here, so later changes to fusionRuneGold do not reach the
            // label until initComponent runs again.
            _view.TextGold.text = "熔炼消耗金币:" + GameManager.instance.runeModel.fusionRuneGold;
            EventsMgr.instance.AttachEvent(GameEvents.RUNE_FUSION_COMPLETE, onFosionComplete);
        }
        private void onFosionComplete(object data)
        {
            // The payload must be a boxed int config id.
            int cfgRuneId = (int)data;
            _view.SubUIFosionRuneIns.setRune(cfgRuneId);
        }
        public void OnSubUIShow(bool clearPos=true)
        {
            _view.SubUIFosionRuneIns.setRune(0);
            if (clearPos)
            {
                GameManager.instance.runeModel.clearFusionPos(true);
            }
        }
        public void OnSubUIHide()
        {
            GameManager.instance.runeModel.clearFusionPos(true);
        }
        public List<IDragTarget> getMaterialRuneTargetList()
        {
            // Built on the first call from every item in the material list and then cached, with
            // no unlock check, so every slot is a target.
            if (_runeTargetList == null)
            {
                _runeTargetList = new List<IDragTarget>();
                int len=_view.FixedListMaterial.itemList.Count;
                for(int i=0;i<len;i++){
                    _runeTargetList.Add(_view.FixedListMaterial.itemList[i]);
                }
            }
            return _runeTargetList;
        }
        public void onButtonAutoClick()
        {
            GameManager.instance.runeModel.autoFillupFusionPos();
        }

        public void onButtonUpgradeClick()
        {
            GameManager.instance.runeModel.fusionRune();
        }
        public void onButtonCancelClick()
        {
            PanelRuneBag panel = (PanelRuneBag)NewViewReg.instance.getPanel("PanelRuneBag");
            panel.showPutonUI();
        }
    }
}
