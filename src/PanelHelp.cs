/*
 * Help popup that shows the string passed to setData and hides itself when its close button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelHelp : PanelBase {

    public override void initComponent()
    {
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>() as Button;
        TextDesc = transform.Find("TextDesc").GetComponent<Text>() as Text;
        ButtonClose.onClick.AddListener(()=>{onButtonCloseClick();});
    }

    public override void setData(object data)
    {
        // setData expects its data object to be a string.
        TextDesc.text = (string)data;
    }

    private Button ButtonClose = null;
    private Text TextDesc = null;
    private void onButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }

}
