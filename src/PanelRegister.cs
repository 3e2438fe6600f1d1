/*
 * Registration dialog. Confirm passes the three input fields to checkRegister; if that passes,
 * register runs as a coroutine on this panel with the trimmed account and password. On success the
 * panel hides and calls the callback from setRegister; on failure it stays open, and the message
 * is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using old;

public class PanelRegister : PanelBase 
{
	private Button ButtonClose;
	
	private Text TextDesc;
	private InputField InputFieldPassport;
	private InputField InputFieldPassword;
	private InputField InputFieldPassword2;
	
	private Button ButtonSure;

	public override void initComponent()
	{
		this.ButtonClose= this.transform.Find("ButtonClose").GetComponent<Button>();
		this.TextDesc= this.transform.Find("TextDesc").GetComponent<Text>();
		this.InputFieldPassport= this.transform.Find("InputFieldPassport").GetComponent<InputField>();
		this.InputFieldPassword= this.transform.Find("InputFieldPassword").GetComponent<InputField>();
		this.InputFieldPassword2= this.transform.Find("InputFieldPassword2").GetComponent<InputField>();
		this.ButtonSure= this.transform.Find("ButtonSure").GetComponent<Button>();

		this.ButtonClose.onClick.AddListener (()=>{onButtonCloseClick();});

		this.ButtonSure.onClick.AddListener (()=>{onButtonSureClick();});
	}
	
	public override void setData(object data)
	{
	}

	private OnRegister onRegister;

	/// <summary>
	/// Must be set before a registration succeeds, since onRegisterHandle invokes the delegate
	/// without a null check.
	/// </summary>
	public void setRegister(OnRegister onRegister)
	{
		this.onRegister = onRegister;
	}

	private void onButtonCloseClick()
	{
		this.gameObject.SetActive (false);
	}

	private void onButtonSureClick()
	{
		// Validation sees the raw text, while registration receives trimmed values.
		if(GameManager.instance.cloudDocumentModel.checkRegister(InputFieldPassport.text, InputFieldPassword.text, InputFieldPassword2.text))
		{
			StartCoroutine(GameManager.instance.cloudDocumentModel.register(this.InputFieldPassport.text.Trim(), this.InputFieldPassword.text.Trim(), onRegisterHandle));
		}
	}

	/// <summary>
	/// msg is never shown, so failure feedback has to come from elsewhere.
	/// </summary>
	private void onRegisterHandle(bool isSucess, string msg)
	{
		if(isSucess)
		{
			this.gameObject.SetActive(false);
			onRegister();
		}
	}

	public delegate void OnRegister();
}
