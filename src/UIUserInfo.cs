/*
 * Shows the user's experience as a fill bar and text taken from GameManager's user model,
 * refreshed once at setup and again on every user-info-change event.
 */
using UnityEngine;
using UnityEngine.UI;

class UIUserInfo : MonoBehaviour {
	
	
	private Image ImageExp;//经验剩余
	
	private Text TextExp;//经验文字剩余
	
	
	
	public void initComponent()
	
	{
		
		ImageExp = transform.Find ("ImageExp").GetComponent<Image>();
		TextExp = transform.Find ("TextExp").GetComponent<Text> ();
		// Fills in the display so it is correct before any change event arrives.
		refreshUserInfo ();
		EventsMgr.instance.AttachEvent (GameEvents.USER_INFO_CHANGE, onUserInfoChange);
	}
	
	void onUserInfoChange(object data) {
		refreshUserInfo ();
	}
	
	void refreshUserInfo() {
		ImageExp.fillAmount = GameManager.instance.userModel.expFactor;
		TextExp.text = GameManager.instance.userModel.expProgress;
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
}
