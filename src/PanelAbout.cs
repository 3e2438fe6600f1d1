/*
 * About panel: the close button hides it, and clicking the TextQQ text opens an app URL that
 * carries that text as its uin parameter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PanelAbout : PanelBase
{
    private Button ButtonClose;
    private Text TextDesc;
    private Text TextQQ;
    public override void initComponent()
    {
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextQQ = transform.Find("TextQQ").GetComponent<Text>();
        ButtonClose.onClick.AddListener(() => { onButtonCloseClick(); });
        EventTriggerListener.Get(TextQQ.gameObject).onClick = onTextQQClick;
    }

    private void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }

    private void onTextQQClick(object data)
    {
        // Whatever text TextQQ shows is inserted into the URL as it stands.
        Application.OpenURL("mqqapi://card/show_pslcard?src_type=internal&version=1&uin=" + TextQQ.text + "&card_type=group&source=qrcode");
    }
}
