/*
 * Confirmation dialog. showMsg sets the text and stores a confirm handler, its argument and a
 * cancel handler, and the buttons call them. showMsg itself does not activate the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PanelAlert : MonoBehaviour {
    private Button ButtonClose;
    private Button ButtonSure;
    private Button ButtonCancel;
    private Text TextDesc;
    /// <summary>
    /// These handlers stay stored until the next showMsg replaces them.
    /// </summary>
    private SureHandler sureHandler;
    private CancelHandler cancelHandler;
    private object sureParams;
    public delegate void SureHandler(object sureParams);
    public delegate void CancelHandler();
    public void initComponent()
    {
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonSure = transform.Find("ButtonSure").GetComponent<Button>();
        ButtonCancel = transform.Find("ButtonCancel").GetComponent<Button>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        ButtonClose.onClick.AddListener(() => { onButtonCloseClick(); });
        ButtonSure.onClick.AddListener(() => { onButtonSureClick(); });
        ButtonCancel.onClick.AddListener(() => { onButtonCancelClick(); });
    }

    public void showMsg(string msg, SureHandler sureHandler, CancelHandler cancelHandler , object sureParams)
    {
        this.sureParams = sureParams;
        TextDesc.text = msg;
        this.sureHandler = sureHandler;
        this.cancelHandler = cancelHandler;
    }

    private void onButtonCloseClick()
    {
        closeHandle();
    }

    private void onButtonCancelClick()
    {
        closeHandle();
    }

    /// <summary>
    /// The handler runs before hiding, so it sees the panel still active; with a null handler the
    /// panel is only hidden.
    /// </summary>
    private void onButtonSureClick()
    {
        if(sureHandler != null)
        {
            sureHandler.Invoke(sureParams);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Close and cancel share this path: hide first, then call the optional cancel handler.
    /// </summary>
    private void closeHandle()
    {
        gameObject.SetActive(false);
        if (cancelHandler != null)
        {
            cancelHandler.Invoke();
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
