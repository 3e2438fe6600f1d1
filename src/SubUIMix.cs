/*
 * Runs the rune mix sub-panel. It shows the gold and diamond prices for the two material slots,
 * starts a mix through the shared rune model, and displays the result rune. initComponent builds
 * the view once, wires the buttons, and subscribes to the mix-complete and slot-change events,
 * which keep the result and prices current. Showing the panel resets the result and, by default,
 * empties the mix positions; hiding always empties them.
 */
using com.xd.hun.ui.PanelRuneBag;

public class SubUIMix: BaseSubUI
{
    private SubUIMixView _view;
    private System.Collections.Generic.List<IDragTarget> _runeTargetList;
    public override void initComponent(com.xd.uicore.ViewBase view)
    {
        if (_view == null)
        {
            _view = new SubUIMixView();
            _view.initComponent(this.transform, view);
        }
        _view.ButtonMixGold.onClick.AddListener(onButtonMixGoldClick);
        _view.ButtonMixMoney.onClick.AddListener(onButtonMixMoneyClick);
        _view.ButtonCancel.onClick.AddListener(onButtonCancelClick);
        // Prices are filled in right away, so the labels read zero before any material is placed.
        refreshPrices();
        EventsMgr.instance.AttachEvent(GameEvents.RUNE_MIX_COMPLETE, onMixComplete);
        EventsMgr.instance.AttachEvent(GameEvents.RUNE_MIX_RUNE_CHANGE,onPosRuneChange);

    }
    private void onMixComplete(object data)
    {
        // The event payload must be a boxed int rune config id; any other type throws on the cast.
        int cfgMixRuneId = (int)data;
        _view.SubUIMixRuneIns.setRune(cfgMixRuneId);
    }

    private void onPosRuneChange(object data)
    {
        refreshPrices();
    }

    private void refreshPrices(){
        // Both slots must hold a rune before a price shows; otherwise both labels read 0. The
        // price comes from the grade of slot 1 only, so two grade-3 runes show getMixGold(3) and
        // getMixMoney(3).
        bool enabled=_view.ItemRuneMaterial_1.getMaterialRune()!=null&&
            null!=_view.ItemRuneMaterial_2.getMaterialRune();
        int gold=0;
        int money=0;
        if(enabled){
            int materialGrade=_view.ItemRuneMaterial_1.getMaterialRune().grade;
            gold=GameManager.instance.cfgManager.getMixGold(materialGrade);
            money=GameManager.instance.cfgManager.getMixMoney(materialGrade);
        }
        _view.mixGoldText.text="金币融合 "+gold+"金币";
        _view.mixMoneyText.text="钻石融合 "+money+"钻石";
    }
    public void OnSubUIShow(bool clearPos=true)
    {
        _view.SubUIMixRuneIns.setRune(0);
        if (clearPos)
        {
            GameManager.instance.runeModel.clearMixPos(true);
        }
    }
    public void OnSubUIHide()
    {
        GameManager.instance.runeModel.clearMixPos(true);
    }
    public System.Collections.Generic.List<IDragTarget> getMaterialRuneTargetList()
    {
        // Built once and cached, so every caller gets the same list, with slot 1 first and slot 2
        // second.
        if (_runeTargetList == null)
        {
            _runeTargetList = new System.Collections.Generic.List<IDragTarget>();
            _runeTargetList.Add(_view.ItemRuneMaterial_1);
            _runeTargetList.Add(_view.ItemRuneMaterial_2);

        }
        return _runeTargetList;
    }
    public void onButtonMixGoldClick()
    {
        // Passes the gold toggle's state, while the diamond button always passes false.
        GameManager.instance.runeModel.mixRune(_view.ToggleGold.isOn?true:false);
    }
    public void onButtonMixMoneyClick()
    {
        GameManager.instance.runeModel.mixRune(false);
    }
    public void onButtonCancelClick()
    {
        PanelRuneBag panel = (PanelRuneBag)NewViewReg.instance.getPanel("PanelRuneBag");
        panel.showPutonUI();
    }
}
