/*
 * Shows a rune's name, attributes and icon, and picks its buttons from the kind of data it is
 * given. setData must run after initComponent. The put-off, upgrade and mix buttons then act on
 * what setData stored, and each closes the panel.
 */
namespace com.xd.hun.ui.PanelRuneDetail {
    public class PanelRuneDetail : MyBaseView
    {
        public const string NAME = "PanelRuneDetail";
        PanelRuneDetailView _view;
        public override string getViewName()
        {
            return NAME;
        }
        public override void initComponent()
        {
            if (_view == null)
            {
                _view = new PanelRuneDetailView();
                _view.initComponent(this.transform,this);
            }
            _view.ButtonClose.onClick.AddListener(onButtonCloseClick);
            _view.ButtonPutoff.onClick.AddListener(onButtonPutoffClick);
            _view.ButtonUpgrade.onClick.AddListener(onButtonUpgradeClick);
            _view.ButtonMix.onClick.AddListener(onButtonMixClick);
        }
        private int putoffType;
        private int putoffPos;
        private SysRune _sysRune;
        public override void setData(object data)
        {
            base.setData(data);
            CfgRune cfgRune=null;
            // A SysRune shows upgrade and mix. An object[] of type, position and CfgRune shows
            // put-off; for example, {1, 3, cfg} stores type 1 and position 3 for
            // onButtonPutoffClick. A bare CfgRune shows none of the three buttons.
            if (data is SysRune) {
                _sysRune = (data as SysRune);
                cfgRune = (data as SysRune).cfgRune;
            } else if (data is object[])
            {
                putoffType = (int)((object[])data)[0];
                putoffPos = (int)((object[])data)[1];
                cfgRune = ((object[])data)[2] as CfgRune;
            }else if(data is CfgRune){
                cfgRune=(data as CfgRune);
            }
            _view.ButtonPutoff.gameObject.SetActive(data is object[]);
            _view.ButtonUpgrade.gameObject.SetActive(data is SysRune);
            _view.ButtonMix.gameObject.SetActive(data is SysRune);
          _view.TextName.text = cfgRune.name;
            _view.TextAttri_1.text = cfgRune.attri1;
            _view.TextAttri_2.text = cfgRune.attri2;
            _view.ImageRune.sprite = cfgRune.imageSprite;
            // The mix marker comes from the owned rune's isMixedRune, so it stays hidden for both
            // other kinds of data.
            _view.ImageMixIcon.gameObject.SetActive(data is SysRune && (data as SysRune).isMixedRune);
         
        }

        public void onButtonCloseClick()
        {
            closeView();
        }

        public void onButtonPutoffClick()
        {
            GameManager.instance.runeModel.putOffRune(putoffType,putoffPos);
            closeView();
        }


        public void onButtonUpgradeClick()
        {
            // The rune always goes into fusion position 1 before the start event fires; the mix
            // handler does the same with mix position 1.
            int pos=1;
            GameManager.instance.runeModel.setFusionPos(_sysRune,pos);
            EventsMgr.instance.TriggerEvent(GameEvents.EVENT_RUNE_START_UPGRADE, null);
            closeView();
        }

        public void onButtonMixClick(){
            int pos=1;
            GameManager.instance.runeModel.setMixnPos(_sysRune,pos);
            EventsMgr.instance.TriggerEvent(GameEvents.EVENT_RUNE_START_MIX, null);
            closeView();
        }

    }
}
