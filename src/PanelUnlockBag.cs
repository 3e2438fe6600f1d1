/*
 * Confirmation dialog. setData fills the title and text and stores a callback. The confirm button
 * runs that callback and hides the dialog only when it returns true, while close and cancel hide
 * it without calling anything.
 */
using UnityEngine;
using UnityEngine.UI;

//解锁背包
public class PanelUnlockBag : MonoBehaviour {

    private Button ButtonClose;
    private Button ButtonSure;
    private Button ButtonCancel;
    private Text TextDesc;
    private Text TextTitle;
    private Image Image;

    private OnSureHandle sureHandle;


    /// <summary>
    /// Returns whether the confirmed action succeeded; false keeps the dialog open.
    /// </summary>
    public delegate bool OnSureHandle();

    public PanelUnlockBag()
    {
        
    }

    /// <summary>
    /// This is not an override, so callers must run it before setData, because it finds the child
    /// widgets by name and attaches the button listeners.
    /// </summary>
    public void initComponent()
    {
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonSure = transform.Find("ButtonSure").GetComponent<Button>();
        ButtonCancel = transform.Find("ButtonCancel").GetComponent<Button>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextTitle = transform.Find("TextTitle").GetComponent<Text>();
        Image = transform.Find("Image").GetComponent<Image>();

        ButtonClose.onClick.AddListener(() => { onButtonCloseClick(); });
        ButtonSure.onClick.AddListener(() => { onButtonSureClick(); });
        ButtonCancel.onClick.AddListener(() => { onButtonCancelClick(); });
    }

    public void setData(string title, string content, OnSureHandle sureHandle)
    {
        TextTitle.text = title;
        TextDesc.text = content;

        // Replaces any earlier callback, so confirming always runs the action passed most
        // recently.
        this.sureHandle = sureHandle;
    }

    //-----------------------------事件---------------------------//
    //关闭
    private void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }

    //确定按钮
    private void onButtonSureClick()
    {
        if(sureHandle())
            gameObject.SetActive(false);
    }

    //取消按钮
    private void onButtonCancelClick()
    {
        gameObject.SetActive(false);
    }


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
