/*
 * Shows one rune by config id, hiding its images when the id is 0 or less, and opens the rune
 * detail panel for that rune when clicked.
 */
namespace com.xd.hun.ui.PanelRuneBag{
    public class SubUIFosionRune:BaseSubUI
    {
        private SubUIFosionRuneView _view;
        private int _cfgRuneId = 0;

        public override void initComponent(com.xd.uicore.ViewBase view)
        {
            if (_view == null)
            {
                _view = new SubUIFosionRuneView();
                _view.initComponent(this.transform, view);
            }
            // Assigned with =, so it replaces any earlier click handler on this object instead of
            // adding another.
            EventTriggerListener.Get(this.gameObject).onClick=onItemClick;
        }
        private void onItemClick(UnityEngine.GameObject data){
            CfgRune cfgRune=GameManager.instance.runeModel.getCfgRune(_cfgRuneId);
            // When no config is found for the stored id, the click does nothing.
            if(cfgRune==null)return;
            NewViewReg.instance.showPanel(PanelRuneDetail.PanelRuneDetail.NAME,cfgRune);
        

        }
        public void setRune(int cfgRuneId)
        {
            _cfgRuneId = cfgRuneId;
            // An id of 0 or less hides the grade frame, icon and mix marker. A positive id shows
            // the first two, swaps in that rune's sprites, and shows the marker only if isMixRune
            // is set.
            _view.ImageBgGrade.gameObject.SetActive(cfgRuneId>0);
            _view.ImageRune.gameObject.SetActive(cfgRuneId > 0);
            _view.ImageIconMix.gameObject.SetActive(cfgRuneId > 0 && GameManager.instance.runeModel.getCfgRune(cfgRuneId).isMixRune);
            if (cfgRuneId > 0)
            {
                _view.ImageRune.sprite = GameManager.instance.runeModel.getCfgRune(cfgRuneId).imageSprite;
                _view.ImageBgGrade.sprite = GameManager.instance.runeModel.getCfgRune(cfgRuneId).imageGradeSprite;

            }
        }
    }
}
