/*
 * Help panel with a title, a description and a close button. initComponent finds the child widgets
 * by name, and callers then fill the texts through setHelpInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSignHelp : PanelBase {

    private Button ButtonClose;
    private Text TextDesc;
    private Text TextTitle;

    // Use this for initialization
    public override void initComponent () {
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextTitle = transform.Find("TextTitle").GetComponent<Text>();

        ButtonClose.onClick.AddListener(()=> { onButtonCloseClick(); });
	}

    public void setHelpInfo(string title, string desc)
    {
        TextTitle.text = title;
        TextDesc.text = desc;
    }


    //----------------------------------------------------//
    private void onButtonCloseClick()
    {
        // Closing only hides the panel, so its texts stay in place for the next time it is shown.
        gameObject.SetActive(false); 
    }
}
