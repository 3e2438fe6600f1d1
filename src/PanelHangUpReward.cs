/*
 * Fills in and closes a popup that reports idle rewards: how long the idle period lasted,
 * experience and gold totals with the amounts just added, and a free-form extra line.
 * initComponent must run before setDesc, because it looks up the Text fields that setDesc writes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelHangUpReward : MonoBehaviour {

	// Use this for initialization
    public void initComponent()
    {
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>() as Button;
        TextDesc = transform.Find("TextDesc").GetComponent<Text>() as Text;
        TextExp = transform.Find("TextExp").GetComponent<Text>() as Text;
        TextGold = transform.Find("TextGold").GetComponent<Text>() as Text;
        TextOthers = transform.Find("TextOthers").GetComponent<Text>() as Text;
        ButtonClose.onClick.AddListener(() => { onButtonCloseClick(); });

    }

    private Button ButtonClose = null;
    private Text TextDesc = null;
    private Text TextExp = null;
    private Text TextGold = null;
    private Text TextOthers = null;
    public void setDesc(long durationTime,long exp,int gold,long addedExp,int addedGold,string others)
    {
        // durationTime is taken as seconds and truncated to whole minutes, so 59 gives 0 minutes
        // and 3725 gives 62. The branches below then pick the format: 45 shows minutes only, 120
        // shows "2" with the hour suffix, and 62 shows 1 hour plus 2 minutes.
        int totalMins = (int)(durationTime / 60);
        string timeDesc = null;
        if (totalMins < 60)
        {
            timeDesc = totalMins + "分钟";
        }
        else if (totalMins % 60 == 0)
        {
            timeDesc = totalMins/60 + "小时";
        }
        else
        {
            timeDesc = totalMins/60 + "小时" + totalMins%60 + "分钟";
        }
        TextDesc.text = "经过" + timeDesc + "\n你在当前挂卡挂机共获得：";
        // Each reward line shows the running total followed by the amount just added in
        // parentheses.
        TextExp.text = "经验*" + exp + "(+"+addedExp+")";
        TextGold.text = "金币*" + gold +"(+"+addedGold+")";
        TextOthers.text = others;
    }

    private void onButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
