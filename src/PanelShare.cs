/*
 * Share panel whose two buttons hand off to the shared SDK helper, one sharing an image and one a
 * link, while its close button only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelShare : PanelBase
{
	private Button ButtonClose;
	private Text TextDesc;
	private Button ButtonShareImage;
	private Button ButtonShareText;

	public override void initComponent()
	{
		ButtonClose =transform.Find("ButtonClose").GetComponent<Button>();
		TextDesc = transform.Find("TextDesc").GetComponent<Text>();
		ButtonShareImage = transform.Find("ButtonShareImage").GetComponent<Button>();
		ButtonShareText = transform.Find("ButtonShareText").GetComponent<Button>();

		ButtonClose.onClick.AddListener(()=>{
			onButtonCloseClick();
		});
		ButtonShareImage.onClick.AddListener(()=>{
			onButtonShareImageClick();
		});
		ButtonShareText.onClick.AddListener(()=>{
			onButtonShareTextClick();
		});
	}

	private void onButtonCloseClick()
	{
		this.gameObject.SetActive(false);
	}
	private void onButtonShareImageClick()
	{
		// Both share actions go through Main.instance.ssdkUtils; nothing here checks or records
		// whether the user has already shared.
		Main.instance.ssdkUtils.shareImage();
	}
	private void onButtonShareTextClick()
	{
		Main.instance.ssdkUtils.shareUrl();
	}
}
