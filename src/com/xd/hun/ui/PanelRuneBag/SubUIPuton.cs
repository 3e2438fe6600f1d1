/*
 * Backs the rune put-on sub-panel. Its buttons forward to the shared rune model, the view manager
 * or the rune bag panel. It also hands out the unlocked red, blue and green sockets as drag
 * targets.
 */
namespace com.xd.hun.ui.PanelRuneBag{
    public class SubUIPuton : BaseSubUI
    {
        private SubUIPutonView _view;
        /// <summary>
        /// One list is reused by every colour getter, and each call clears what the previous call
        /// returned. Callers must finish with one list before asking for another colour.
        /// </summary>
        private System.Collections.Generic.List<IDragTarget> _putOnRuneTargetList=new System.Collections.Generic.List<IDragTarget>();
        public override void initComponent(com.xd.uicore.ViewBase view)
        {
            if (_view == null)
            {
                _view = new SubUIPutonView();
                _view.initComponent(this.transform, view);
            }
            _view.ButtonAutoPutoff.onClick.AddListener(onButtonAutoPutoffClick);
            _view.ButtonAutoPuton.onClick.AddListener(onButtonAutoPutonClick);
            _view.ButtonAllAttri.onClick.AddListener(onButtonAllAttriClick);
            _view.ButtonUpgrade.onClick.AddListener(onBtnUpgrade);
            _view.ButtonHelp.onClick.AddListener(onButtonHelp);
            _view.ButtonMix.onClick.AddListener(onButtonMix);
        }
        public void OnSubUIShow()
        {

        }
        public void OnSubUIHide()
        {

        }
        public System.Collections.Generic.List<IDragTarget> getBlueRuneTargetList()
        {
            // Type codes given to the model are red 1, blue 2 and green 3.
            return getRuneTargetList(2,_view.FixedListBlue);            
        }
        public System.Collections.Generic.List<IDragTarget> getGreenRuneTargetList()
        {
            return getRuneTargetList(3,_view.FixedListGreen);
        }
        public System.Collections.Generic.List<IDragTarget> getRedRuneTargetList()
        {
            return getRuneTargetList(1,_view.FixedListRed);
        }
        /// <summary>
        /// Socket i in the fixed list is position i+1, and only positions the rune model reports
        /// unlocked for this type are kept, in list order. For example, five blue sockets with
        /// positions 1 to 3 unlocked return items 0, 1 and 2.
        /// </summary>
        private System.Collections.Generic.List<IDragTarget> getRuneTargetList<T>(int type,com.xd.uicore.List.FixedList<T> list)where T:com.xd.uicore.List.ItemBase,IDragTarget{
            _putOnRuneTargetList.Clear();
            int pos;
            int len=list.itemList.Count;
            for(int i=0;i<len;i++){
                pos=i+1;
                if(!GameManager.instance.runeModel.isRunePosUnlockByType(type,pos))continue;
                _putOnRuneTargetList.Add(list.itemList[i]);
            }
            return _putOnRuneTargetList;
        }
        void onBtnUpgrade()
        {
            // The panel is fetched by name and cast, so it must be registered as a PanelRuneBag.
            PanelRuneBag panel = (PanelRuneBag)NewViewReg.instance.getPanel("PanelRuneBag");
            panel.showUpgradeUI(true);
        }
        public void onButtonHelp()
        {
            GameManager.instance.viewManager.showHelpPanel("符文帮助", 
            "符文一共5个等级。\r\n"+
            "符文通过符文秘境获得，也可通过黑店购买。\r\n"+
            "符文熔炼：\r\n熔炼会随机生成另一个属性的符文，必须5个相同品质方可熔炼。熔炼结果可能是高1级也可能品质不变。祝你好运！\r\n"
            );
        }

        public void onButtonMix()
        {
            PanelRuneBag panel = (PanelRuneBag)NewViewReg.instance.getPanel("PanelRuneBag");
            panel.showMixUI(true);
        }
        public void onButtonAutoPutoffClick()
        {
            GameManager.instance.runeModel.putOffAll();
        }
        public void onButtonAutoPutonClick()
        {
            GameManager.instance.runeModel.autoPuton();
        }
        public void onButtonAllAttriClick()
        {
            GameManager.instance.viewManager.showRuneAttri();
        }
    }
}
