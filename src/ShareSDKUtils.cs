/*
 * Shares to WeChat Moments through ShareSDK and rewards the first successful share. Start hooks
 * ShareResultHandler onto the ssdk instance held in the public field, so sharing must happen after
 * Start. shareImage sends a fixed image, while shareUrl builds the title, link and icon from
 * CfgManager.
 */
using System.Collections;
using UnityEngine;

public class ShareSDKUtils : MonoBehaviour
{
	public cn.sharesdk.unity3d.ShareSDK ssdk;

	public ShareSDKUtils()
	{
	}

	void Start ()
	{
		ssdk.shareHandler = ShareResultHandler;
	}
	
	public void shareImage ()
	{
		
		cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
		content.SetImageUrl("https://f1.webshare.mob.com/code/demo/img/1.jpg");
		content.SetShareType (2);
		ssdk.ShareContent (cn.sharesdk.unity3d.PlatformType.WeChatMoments, content);
	}
	
	public void shareUrl ()
	{
		string title = GameManager.instance.cfgManager.shareTitle;
		string url =GameManager.instance.cfgManager.shareUrl;
		string imageUrl = GameManager.instance.cfgManager.shareIconUrl;
		
		cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
		content.SetTitle(title);
		content.SetUrl(url);
		content.SetImageUrl(imageUrl);
		content.SetShareType (4);
		ssdk.ShareContent (cn.sharesdk.unity3d.PlatformType.WeChatMoments, content);
	}

	void ShareResultHandler (int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
	{
		if (state == cn.sharesdk.unity3d.ResponseState.Success)
		{
			// The hasShared flag makes the share reward and the SHARE_COUNT_CHANGE event happen
			// once per user model, however many later shares succeed.
			if (!GameManager.instance.userModel.hasShared) {
				GameManager.instance.userModel.hasShared = true;
				GameManager.instance.userModel.addShareMoney();
				EventsMgr.instance.TriggerEvent(GameEvents.SHARE_COUNT_CHANGE,null);
			}
		}
		else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
		{
			// Failure details come from the result table's error_code and error_msg entries and
			// are only logged.
			LogManager.instance.postMsg ("ShareSDK fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
		}
		else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
		{
			LogManager.instance.postMsg ("ShareSDK cancel");
		}
	}

}
