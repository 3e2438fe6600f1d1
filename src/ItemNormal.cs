/*
 * Shows the previous, current and next battle levels, plus a button that starts a boss battle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ItemNormal : MonoBehaviour {
    private Button Button;
    private Text TextPreLv;
    private Text TextCurLv;
    private Text TextNextLv;
	// Use this for initialization
	public void initComponent () {
        Button = transform.Find("Button").GetComponent<Button>();
        TextPreLv = transform.Find("TextPreLv").GetComponent<Text>();
        TextCurLv = transform.Find("TextCurLv").GetComponent<Text>();
        TextNextLv = transform.Find("TextNextLv").GetComponent<Text>();
        Button.onClick.AddListener(() => { onButtonClick(); });
    }

    public void setBattleLevel(int preLv, int curlv, int nextLv, bool showBossBtn)
    {
        TextPreLv.text = string.Empty + preLv;
        TextCurLv.text = string.Empty + curlv;
        TextNextLv.text = string.Empty + nextLv;
        // showBossBtn alone decides whether the boss battle can be started from here.
        Button.gameObject.SetActive(showBossBtn);
    }

    private void onButtonClick()
    {
        // Targets the level after the user's gameLv, read at click time, not the numbers passed to
        // setBattleLevel.
        BattleLogic.instance.initBattleData(BattleLogic.BATTLE_TYPE.BOSS, new BossBattleData(GameManager.instance.userModel.gameLv + 1, false));
    }

	// Update is called once per frame
	void Update () {
	
	}
}
