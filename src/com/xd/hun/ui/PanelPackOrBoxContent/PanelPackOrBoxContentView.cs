/*
 * Looks up the popup's images and texts by child name under the given transform. If a named child
 * is missing, Find returns null and the GetComponent call on it throws.
 */
using UnityEngine;
using UnityEngine.UI;
using com.xd.uicore.List;
using com.xd.uicore;


namespace com.xd.hun.ui.PanelPackOrBoxContent
{
    public class PanelPackOrBoxContentView
    {

		public Image ImageBg;
		public Image ImageBg2;
		public Text TextName;
		public Text TextDesc;
		public void initComponent(Transform transform, ViewBase view)
        {

			ImageBg =transform.Find("ImageBg").GetComponent<Image>();
			ImageBg2 =transform.Find("ImageBg2").GetComponent<Image>();
			TextName =transform.Find("TextName").GetComponent<Text>();
			TextDesc =transform.Find("TextDesc").GetComponent<Text>();


		}




    }
}
