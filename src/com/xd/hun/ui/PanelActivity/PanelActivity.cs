/*
 * Activity panel: initComponent binds the view once and hooks up the close button, and setData
 * fills the goods list, date, tips and title image from a SysActivity.
 */
using UnityEngine;

using com.xd.uicore;
using com.xd.uicore.List;

namespace com.xd.hun.ui.PanelActivity
{
    public class PanelActivity : MyBaseView
    {

        public const string NAME = "PanelActivity";
        private PanelActivityView _view;

        public override string getViewName()
        {
            return NAME;
        }

        public override void initComponent()
        {
            if (_view == null)
            {
                _view = new PanelActivityView();
                _view.initComponent(transform,this);
            }
            // AddListener adds rather than replaces, so each initComponent call adds one more
            // close handler.
            _view.ButtonClose.onClick.AddListener(onButtonCloseClick);
        }

        public override void setData(object data)
        {
            base.setData(data);
            // The data must be a SysActivity; anything else becomes null, and the member reads
            // below then throw.
            var sysActivity = data as AssemblyCSharp.Scripts.model.itemobjs.SysActivity;
            _view.ScrollViewListActivity.setData<AssemblyCSharp.Scripts.model.itemobjs.SysActivityGood>(sysActivity.activityGoodList);
            _view.TextTime.text = sysActivity.activityDate;
            _view.TextTips.text = sysActivity.tips;
            _view.ImageTitle.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/title.png");
        }

        public void onButtonCloseClick()
        {
            // Closes through MyBaseView.closeView, which passes this panel instance to
            // ViewManager.
            closeView();
        }
    }
}
