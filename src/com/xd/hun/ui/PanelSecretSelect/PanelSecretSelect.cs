
/*
 * Lets the player pick between two secret kinds. The stone button asks secretModel to show secret
 * 1 and the rune button asks for secret 2; both then close the panel, as the close button does.
 * The view wrapper is built once and kept in _view.
 */
namespace com.xd.hun.ui.PanelSecretSelect {

    public class PanelSecretSelect : MyBaseView {
        public const string NAME = "PanelSecretSelect";
        
        override public string getViewName() {
            return NAME;
        }
        
        private PanelSecretSelectView _view;
        
        public override void initComponent() {
            if (null == _view) {
                _view = new PanelSecretSelectView();
                _view.initComponent(transform,this);
            }
            
            
            _view.ButtonClose.onClick.AddListener(onButtonCloseClick);
            
            _view.ButtonStone.onClick.AddListener(onButtonStoneClick);
            
            _view.ButtonRune.onClick.AddListener(onButtonRuneClick);
            
        }
        
        public void onButtonCloseClick() {
            closeView();
        }
        public void onButtonStoneClick() {
            // showSecret runs before closeView, so the request is made while this panel is still
            // open.
            GameManager.instance.secretModel.showSecret(1);
            closeView();
        }
        public void onButtonRuneClick() {
            GameManager.instance.secretModel.showSecret(2);
            closeView();
        }
    }
}
