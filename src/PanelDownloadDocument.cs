/*
 * Dialog that downloads a cloud document. It takes a passport and a password, rejects either one
 * if it is blank after trimming, and starts cloudDocumentModel.downloadDocument as a coroutine.
 * The result comes back through onDownloadHandle, which closes the dialog on success and forwards
 * the outcome to the handler given by setHandle.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelDownloadDocument : PanelBase
{
    public delegate void OnDownloadDocumentHandle(bool isSuccess);

    private Text TextTitle = null;
    private Button ButtonClose = null;

    private Text TextDesc = null;

    private InputField InputFieldPassport = null;
    private InputField InputFieldPassword = null;

    private Button ButtonSure = null;

    private OnDownloadDocumentHandle onDownloadDocumentHandle = null;

    public override void initComponent()
    {
        TextTitle = transform.Find("TextTitle").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        InputFieldPassport = transform.Find("InputFieldPassport").GetComponent<InputField>();
        InputFieldPassword = transform.Find("InputFieldPassword").GetComponent<InputField>();
        ButtonSure = transform.Find("ButtonSure").GetComponent<Button>();

        ButtonClose.onClick.AddListener(delegate () { onButtonCloseClick(); });
        ButtonSure.onClick.AddListener(delegate () { onButtonSureClick(); });
    }

    /// <summary>
    /// Must be called before a download completes, since onDownloadHandle invokes the handler for
    /// both success and failure.
    /// </summary>
    public void setHandle(OnDownloadDocumentHandle onDownloadDocumentHandle)
    {
        this.onDownloadDocumentHandle = onDownloadDocumentHandle;
    }

    private void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }

    private void onButtonSureClick()
    {
        string passport = InputFieldPassport.text;
        string password = InputFieldPassword.text;

        // Trimming first means input made only of spaces counts as empty and triggers the warning.
        passport = passport.Trim();
        password = password.Trim();

        if (string.Empty == passport)
        {
            GameManager.instance.viewManager.showWarning("账号不能为空");
            return;
        }

        if (string.Empty == password)
        {
            GameManager.instance.viewManager.showWarning("密码不能为空");
            return;
        }

        StartCoroutine(GameManager.instance.cloudDocumentModel.downloadDocument(passport, password, onDownloadHandle));
    }

    private void onDownloadHandle(bool isSuccess)
    {
        // On failure the dialog stays open with the entered values still in place.
        if (isSuccess)
        {
            gameObject.SetActive(false);
        }
        onDownloadDocumentHandle(isSuccess);
    }
}
