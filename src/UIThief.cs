/*
 * Shows a round's time limit as a draining fill bar and a seconds counter. Update counts down
 * while needUpdate is true, and at zero it fires the timeout event and calls BattleLogic's
 * onDefendWin. The round-finish event turns the countdown off.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIThief : MonoBehaviour {
	
	private Text TextMap;
	
	private Image ImageLoading;
	
	private Text TextLeftTime;

	private float updateTimes;
	private int timeLimit;
	private bool needUpdate = false;

	public void initComponent()
	{
		TextMap = transform.Find ("TextMap").GetComponent<Text> ();
		ImageLoading = transform.Find ("ImageLoading").GetComponent<Image> ();
		TextLeftTime = transform.Find ("TextLeftTime").GetComponent<Text> ();
		TextMap.text = "挑战时间";

		EventsMgr.instance.AttachEvent (GameEvents.BATTLE_ROUND_FINISH, onBattleRoundFinish);
	}

	void onBattleRoundFinish(object data) {
		needUpdate = false;
	}

	public void setTimeLimit(int timeLimit) {
		this.timeLimit = timeLimit;
		ImageLoading.fillAmount = 1;
		updateTimes = timeLimit;
		// A limit of zero or less hides the panel and leaves the countdown off.
		needUpdate = (timeLimit > 0);
		gameObject.SetActive (needUpdate);
		TextLeftTime.text = timeLimit + "秒";
	}

	private void Update()
	{
		if(!needUpdate) {
						return;
				}
		updateTimes -= Time.deltaTime;
		if (updateTimes <= 0) {
			updateTimes = 0;
			ImageLoading.fillAmount = 0;
			// Ceil rounds the remaining time up, e.g. 2.3 s left shows "3秒".
			TextLeftTime.text = Mathf.Ceil(updateTimes) + "秒";
			EventsMgr.instance.TriggerEvent(GameEvents.BATTLE_ROUND_TIMEOUT);
			BattleLogic.instance.onDefendWin();
		} else {
			// timeLimit is positive here because needUpdate is only set true when it is above
			// zero, e.g. 5 of 10 s gives a fill of 0.5.
			ImageLoading.fillAmount = updateTimes / timeLimit;
			TextLeftTime.text = Mathf.Ceil(updateTimes) + "秒";
		}
	}
}
