/*
 * Downloads an in-game notice text from the API address when the panel wakes and shows it in a
 * scrolling text field. setData hides the field, and the download coroutine shows it again once
 * the request finishes. A non-empty response becomes the text, and the next Update turns the Text
 * component off and on again to redraw it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelNotice : PanelBase {

    public override void initComponent()
    {
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>() as Button;
        TextDesc = transform.Find("ScrollView/Viewport/Content/TextDesc").GetComponent<Text>() as Text;
        ButtonClose.onClick.AddListener(() => { onButtonCloseClick(); });
    }

    public override void setData(object data)
    {
        TextDesc.gameObject.gameObject.SetActive(false);
    }

    void Awake()
    {
        StartCoroutine(loadNotice());
    }

    private void setTextDesc(string content)
    {
        TextDesc.text = content;
        _needRefresh = true;
    }

    IEnumerator loadNotice()
    {
        // The request URL is the API base address with the notice script name appended.
        string strURL = Main.API_URL + "getNoticeInGame.php";
        WWW www = new WWW(strURL);
        yield return www;
        // The field is shown again even when the request fails, keeping whatever text it already
        // holds.
        TextDesc.gameObject.gameObject.SetActive(true);
        if (null != www.error)
        {
            
        }
        else
        {
            string ret = www.text;
            // An empty body leaves the existing text in place and skips the refresh flag.
            if(null == ret || string.Empty == ret)
            {
                yield break;
            }
            setTextDesc(ret);
        }
    }
    bool _needRefresh = false;
    void Update()
    {
        if(_needRefresh)
        {
            if (null == TextDesc)
            {
                return;
            }
            // Turning the component off and on again forces the new text to be redrawn. This
            // happens once per new text, because the flag is cleared straight after.
            TextDesc.enabled = false;
            TextDesc.enabled = true;
            _needRefresh = false;
        }
    }
    private Text TextDesc = null;
    private Button ButtonClose = null;
    private void onButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }
}
