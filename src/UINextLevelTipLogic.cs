/*
 * Shows a countdown to the next wave and ticks once a second through Invoke until it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINextLevelTipLogic : MonoBehaviour {
	public Text TextTip;

	private int leftTime;
	// Use this for initialization

	public void initComponent()
	{	
		TextTip = transform.Find ("TextTip").gameObject.GetComponent<Text> ();
	}

	public void start(int delaySec) {
		leftTime = delaySec;
		refresh ();
		gameObject.SetActive (true);
		Invoke ("onTime", 1);
	}

	public void hide() {
		gameObject.SetActive (false);
		leftTime = 0;
	}


	/// <summary>
	/// Clamped at zero and rescheduled only while above zero, e.g. start(3) shows 3, 2, 1, 0 over
	/// three seconds.
	/// </summary>
	private void onTime() {

		leftTime -= 1;
		if (leftTime < 0) {
			leftTime = 0;
		}
		refresh ();
		if (leftTime > 0) {
			Invoke("onTime",1);
		}
	}

	void refresh(){
		TextTip.text = "下一波挑战 : " + leftTime;
	}
	private void Update () {

	}
}
