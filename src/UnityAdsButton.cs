/*
 * Enables a rewarded-video button only when an ad is ready and the player's daily limit and
 * cooldown allow it. Otherwise it shows why on the label, and a click opens PanelUnityAds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[RequireComponent(typeof (Button))]
public class UnityAdsButton : MonoBehaviour
{
    public const string placementId = "rewardedVideo";
    Button m_Button;
	Text text;
    
    void Start ()
    {
        m_Button = GetComponent<Button>();
		// Expects a child named Text on the button's object; Update rewrites its label every
		// frame.
		text = m_Button.transform.Find("Text").gameObject.GetComponent<Text>();
        if (m_Button)
		{
			m_Button.onClick.AddListener(showAdPanel);
		}
        if (Advertisement.isSupported) {
			Advertisement.Initialize (GameManager.instance.cfgManager.unityAdsGameId,GameManager.instance.cfgManager.isUnityAdsTestMode);
		}
		
		// The object hides itself after setup, so Update does not run until other code activates
		// it.
		gameObject.SetActive (false);
    }

	
	void Update()
	{
		if (m_Button) {
			m_Button.interactable = Advertisement.IsReady(placementId)
				&& GameManager.instance.cfgManager.maxAdsNumPerDay>0 
				&& GameManager.instance.userModel.todayAdNums < GameManager.instance.cfgManager.maxAdsNumPerDay 
				&& GameManager.instance.userModel.getAdLeftTime()<=0;

			// Labels are checked in priority order: no ad ready, feature off (limit 0 or less),
			// limit reached, then the cooldown time; e.g. a limit of 3 with 3 ads today shows the
			// used-up text.
			if(m_Button.interactable)
				text.text = "免费掉落";
			else if(!Advertisement.IsReady(placementId))
				text.text = "免费掉落\n" + "暂时无广告";
			else if (GameManager.instance.cfgManager.maxAdsNumPerDay <= 0)
					text.text = "免费掉落\n敬请期待";
			else if(GameManager.instance.userModel.todayAdNums >= GameManager.instance.cfgManager.maxAdsNumPerDay)
				text.text = "免费掉落\n今日次数\n已用完";
			else
				text.text = "免费掉落\n" + GameManager.instance.userModel.getAdLeftTimeFormat();
		}
	}


	void showAdPanel()
	{
		GameManager.instance.viewManager.showPanel<PanelUnityAds> (true);
	}
}
