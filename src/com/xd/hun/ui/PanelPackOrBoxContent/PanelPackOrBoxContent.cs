/*
 * A small popup that shows the name and description carried by a PanelPackOrBoxContentData and
 * hides itself when its background is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace com.xd.hun.ui.PanelPackOrBoxContent
{
    public class PanelPackOrBoxContent: MyBaseView
    {

        public const string NAME = "PanelPackOrBoxContent";
        PanelPackOrBoxContentView _view;

        public override string getViewName()
        {
            return NAME;
        }

		public override void initComponent()
        {

            if (_view == null)
            {
                _view = new PanelPackOrBoxContentView();
                _view.initComponent(this.transform,this);
            }

			EventTriggerListener.Get (_view.ImageBg.gameObject).onClick = onBgClick;
        }

        public override void setData(object data)
        {
			base.setData (data);
			// Data of any other type becomes null here, and reading v.name on the next line then
			// throws.
			PanelPackOrBoxContentData v = data as PanelPackOrBoxContentData;

			_view.TextName.text = v.name;
			_view.TextDesc.text = v.desc;

        }


        void onBgClick(System.Object data){

			// Only deactivates the GameObject; closeView is not called, so the panel stays
			// registered.
			this.gameObject.SetActive (false);

		}


	}



	public class PanelPackOrBoxContentData{

		public string name;
		public string desc;

	}



}
