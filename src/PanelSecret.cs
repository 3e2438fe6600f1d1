/*
 * Shows the secret-level list for the user's current game level and a secret type, with three
 * difficulty toggles. PanelSecret fills a ScrollViewList of ItemSecretLevel rows and then
 * broadcasts the chosen difficulty through EVENT_SECRET_CHANGE_DIFFICULTY. Each row listens for
 * that event and redraws its name, free-challenge count, lock hint, enemy stats and rewards for
 * that difficulty. A row draws nothing until it has both a level from setData and a difficulty
 * above zero, so list data must be set before the difficulty is broadcast. ItemSecretReward draws
 * one reward icon and its optional grade frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using old;

public class PanelSecret : PanelBase {
    private ScrollViewList<ItemSecretLevel, SysSecretLevel> levelList;
    private Button ButtonClose;
    private Button ButtonGainAll;
    private Button ButtonTeam;
    private Image ImageLock;
    private Toggle ToggleDifficulty_1;
    private Toggle ToggleDifficulty_2;
    private Toggle ToggleDifficulty_3;
    private ToggleGroup ToggleGroup;
    private Image ImageLockDifficulty_1;
    private Image ImageLockDifficulty_2;
    private Image ImageLockDifficulty_3;

    /// <summary>
    /// Secret category passed to getSecretLevelList; it starts at 0 and keeps its last value
    /// whenever setData receives null.
    /// </summary>
    private int secretType = 0;

    public override void initComponent() {
        levelList = new ScrollViewList<ItemSecretLevel, SysSecretLevel>();
        levelList.init(transform, "ScrollLevelView", "ItemSecretLevel");
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonGainAll = transform.Find("ButtonGainAll").GetComponent<Button>();
        ButtonTeam = transform.Find("ButtonTeam").GetComponent<Button>();
        ImageLock = transform.Find("ImageLock").GetComponent<Image>();

        ImageLockDifficulty_1 = transform.Find("ImageLockDifficulty_1").GetComponent<Image>();
        ImageLockDifficulty_2 = transform.Find("ImageLockDifficulty_2").GetComponent<Image>();
        ImageLockDifficulty_3 = transform.Find("ImageLockDifficulty_3").GetComponent<Image>();

        ToggleDifficulty_1 = transform.Find("ToggleDifficulty_1").GetComponent<Toggle>();
        ToggleDifficulty_2 = transform.Find("ToggleDifficulty_2").GetComponent<Toggle>();
        ToggleDifficulty_3 = transform.Find("ToggleDifficulty_3").GetComponent<Toggle>();
        ToggleGroup = transform.Find("ToggleGroup").GetComponent<ToggleGroup>();


        ButtonClose.onClick.AddListener(() => {
            onButtonCloseClick();
        });

        ButtonGainAll.onClick.AddListener(() => {
            onButtonGainAllClick();
        });

        ButtonTeam.onClick.AddListener(() => {
            onButtonTeamClick();
        });
        // Each toggle passes its own difficulty number, 1 to 3, to OnToggleClick.
        ToggleDifficulty_1.onValueChanged.AddListener((bool value) => {
            OnToggleClick(1, value);
        });
        ToggleDifficulty_2.onValueChanged.AddListener((bool value) => {
            OnToggleClick(2, value);
        });
        ToggleDifficulty_3.onValueChanged.AddListener((bool value) => {
            OnToggleClick(3, value);
        });
        // Level completion, failure and game-level changes all go through refreshLevelList, which
        // rebuilds the list and rebroadcasts the difficulty.
        EventsMgr.instance.AttachEvent(GameEvents.COMPLETE_SECRET_LEVEL, onLevelComplete);
        EventsMgr.instance.AttachEvent(GameEvents.SECRET_LEVEL_FAILED, onLevelFailed);
        EventsMgr.instance.AttachEvent(GameEvents.GAME_LEVEL_CHANGE, onGameLevelChange);
        ImageLockDifficulty_1.gameObject.SetActive(false);
        ImageLockDifficulty_2.gameObject.SetActive(false);
        ImageLockDifficulty_3.gameObject.SetActive(false);

        //  默认是第一个
        ToggleDifficulty_1.isOn = true;
        // Difficulty 1 is the default; refreshLevelList reads these isOn flags on every rebuild.
        ToggleDifficulty_2.isOn = false;
        ToggleDifficulty_3.isOn = false;
    }

    private void onGameLevelChange(object data) {
        refreshLevelList();
    }

    private void onLevelComplete(object data) {
        refreshLevelList();
    }
    private void onLevelFailed(object data) {
        refreshLevelList();
    }

    public override void setData(object data) {
        // Null data keeps the previous secretType, so the panel can be refreshed without changing
        // category.
        if (data != null) {
            secretType = (int)data;
        }
        refreshLevelList();
    }

    private void refreshLevelList() {
        List<SysSecretLevel> dataList = GameManager.instance.secretModel.getSecretLevelList(GameManager.instance.userModel.gameLv, secretType);
        int num = dataList.Count;
        // Rows get their levels first, then the difficulty is rebroadcast. ItemSecretLevel.setData
        // only stores the level, and a row redraws on the difficulty event, so without this
        // broadcast rebuilt rows would not be drawn for their new level.
        levelList.setData(dataList);
        // Stays 0 if no toggle is on, and rows skip drawing for a difficulty of 0.
        int difficultyValue = 0;
        if (ToggleDifficulty_1.isOn) {
            difficultyValue = 1;
        } else if (ToggleDifficulty_2.isOn) {
            difficultyValue = 2;
        } else if (ToggleDifficulty_3.isOn) {
            difficultyValue = 3;
        }
        EventsMgr.instance.TriggerEvent(GameEvents.EVENT_SECRET_CHANGE_DIFFICULTY, difficultyValue);
    }

    private void OnToggleClick(int difficultyValue, bool value) {
        // Ignores the off notification, so only a newly selected difficulty is broadcast.
        if (value) {
            EventsMgr.instance.TriggerEvent(GameEvents.EVENT_SECRET_CHANGE_DIFFICULTY, difficultyValue);
        }
    }


    private void onButtonCloseClick() {
        this.gameObject.SetActive(false);
    }

    private void onButtonGainAllClick() {

    }

    private void onButtonTeamClick() {

    }
}

/// <summary>
/// One row of the list: it keeps a SysSecretLevel and the last broadcast difficulty, and redraws
/// from both when difficulty, challenge-count or completion events arrive.
/// </summary>
class ItemSecretLevel : ItemScrollViewBase {
    private UnityEngine.UI.Image ImageBg;
    private UnityEngine.UI.Image ImageSelected;
    private UnityEngine.UI.Image ImageLevel;
    private UnityEngine.UI.Text TextName;
    private UnityEngine.UI.Text TextNum;

    private UnityEngine.UI.Text TextAttri;
    private UnityEngine.UI.Text TextHP;
    private UnityEngine.UI.Button ButtonGain;
    private UnityEngine.UI.Button ButtonBattle;
    private UnityEngine.UI.Text TextLock;
    private UnityEngine.UI.Image ImageChallange;
    /// <summary>
    /// Fixed set of reward slots found by the ItemSecretReward_ name prefix and filled from the
    /// difficulty config's rewardList.
    /// </summary>
    private FixedList<ItemSecretReward, CfgReward> rewardList;


    private SysSecretLevel _secretLevel = null;
    /// <summary>
    /// Starts at 0, which refresh treats as no difficulty yet; only the difficulty event sets it.
    /// </summary>
    private int _difficultyId;

    public override void initComponent(ScrollRect scrollRect) {
        ImageBg = transform.Find("ImageBg").GetComponent<Image>();
        ImageSelected = transform.Find("ImageSelected").GetComponent<Image>();
        ImageLevel = transform.Find("ImageLevel").GetComponent<Image>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        TextNum = transform.Find("TextNum").GetComponent<Text>();
        TextAttri = transform.Find("TextAttri").GetComponent<Text>();
        TextHP = transform.Find("TextHP").GetComponent<Text>();

        ButtonGain = transform.Find("ButtonGain").GetComponent<Button>();
        ButtonBattle = transform.Find("ButtonBattle").GetComponent<Button>();
        TextLock = transform.Find("TextLock").GetComponent<Text>();
        ImageChallange = transform.Find("ImageChallange").GetComponent<Image>();

        rewardList = new FixedList<ItemSecretReward, CfgReward>();
        rewardList.createList(transform, "ItemSecretReward_", true);

        ImageSelected.gameObject.SetActive(false);
        ButtonGain.onClick.AddListener(() => { onButtonGainClick(); });
        ButtonBattle.onClick.AddListener(() => { onButtonBattleClick(); });
        EventTriggerListener.Get(base.gameObject).scrollRect = scrollRect;

        // Every row subscribes, so one broadcast redraws all rows with the same difficulty.
        EventsMgr.instance.AttachEvent(GameEvents.EVENT_SECRET_CHANGE_DIFFICULTY, onDifficultyChagne);
        EventsMgr.instance.AttachEvent(GameEvents.SECRET_CHALLENGE_NUM_CHANGE, onSecretChallengeNumChange);

        EventsMgr.instance.AttachEvent(GameEvents.COMPLETE_SECRET_LEVEL, onLevelComplete);
    }

    private void onDifficultyChagne(object data) {
        setDifficulty((int)data);
    }

    private void onSecretChallengeNumChange(object data) {
        // Null data redraws every row. Otherwise only the row holding the same SysSecretLevel
        // instance redraws, because the comparison is by reference.
        if (data == null) {
            refresh();
            return;
        }
        SysSecretLevel sysSecretLevel = (SysSecretLevel)data;
        if (sysSecretLevel != _secretLevel) {
            return;
        }
        refresh();
    }

    private void onLevelComplete(object data) {
        refresh();
    }
    private void onButtonGainClick() {
        // Gain and battle both pass the row's current _difficultyId, which is the difficulty last
        // broadcast.
        GameManager.instance.secretModel.gainLevel(_secretLevel, _difficultyId);
    }

    private void onButtonBattleClick() {
        GameManager.instance.secretModel.challenge(_secretLevel, _difficultyId);
    }
    private void OnItemClick(GameObject go) {
        LogManager.instance.Log("ItemSecretLevel OnItemClick");
    }

    public override void setData(object data) {
        // Only stores the level; drawing waits for the next difficulty, challenge-count or
        // completion event, and refreshLevelList sends the difficulty event right after setting
        // list data.
        _secretLevel = data as SysSecretLevel;
    }

    private void setDifficulty(int difficultyId) {
        _difficultyId = difficultyId;
        refresh();
    }

    private void refresh() {
        // Nothing is drawn until the row has both a level and a difficulty above 0, so earlier
        // events leave the row unchanged.
        if (_secretLevel == null) {
            return;
        }
        if (_difficultyId <= 0) {
            return;
        }
        int freeChallangeNum = _secretLevel.leftNum;
        TextNum.text = "免费次数: " + freeChallangeNum;
        TextName.text = _secretLevel.cfgSecretLevel.name;
        // For a locked difficulty 1 the hint names the previous level; for a higher difficulty it
        // names this level's difficulty one below, so a locked difficulty 3 names
        // getCfgDifficulty(2). While locked, the gain, battle and challenge controls are hidden.
        bool isLock = !_secretLevel.isDifficultyUnlock(_difficultyId);
        TextLock.gameObject.SetActive(isLock);
        if (isLock) {
            if (_difficultyId == 1) {
                TextLock.text = "通过【" + _secretLevel.cfgSecretLevel.preCfgSecretLevel.name + "】普通难度";
            } else {
                TextLock.text = "通过当前关卡【" + _secretLevel.getCfgDifficulty(_difficultyId - 1).name + "】难度";
            }

        }
        CfgSecretLevelDifficulty cfgDifficulty = _secretLevel.cfgSecretLevel.getCfgDifficulty(_difficultyId);
        ButtonGain.gameObject.SetActive(!isLock);
        ButtonBattle.gameObject.SetActive(!isLock);
        ImageChallange.gameObject.SetActive(!isLock);
        ImageLevel.sprite = cfgDifficulty.headSprite;
        // Enemy HP and attack stay shown as ??? until this difficulty has been challenged.
        if (_secretLevel.isDifficultyChallenged(_difficultyId)) {
            TextHP.text = "血量：" + cfgDifficulty.hp;
            TextAttri.text = "攻击: " + cfgDifficulty.ap;
        } else {
            TextHP.text = "血量：???";
            TextAttri.text = "攻击: ???";
        }
        rewardList.setData(cfgDifficulty.rewardList);
    }

    public SysSecretLevel secretLevel {
        get {
            return _secretLevel;
        }
    }

}

public class ItemSecretReward : ItemBase {
    private UnityEngine.UI.Image ImageBg;
    private UnityEngine.UI.Image ImageRewardGrade;
    private UnityEngine.UI.Image ImageReward;
    public override void initComponent() {
        ImageBg = transform.Find("ImageBg").GetComponent<Image>();
        ImageReward = transform.Find("ImageReward").GetComponent<Image>();
        ImageRewardGrade = transform.Find("ImageRewardGrade").GetComponent<Image>();
    }

    public override void setData(object data) {
        // Any data that is not a CfgReward, including null, leaves the slot's previous sprites
        // unchanged.
        CfgReward cfgReward = data as CfgReward;
        if (cfgReward == null) {
            return;
        }
        ImageReward.sprite = cfgReward.imageSprite;
        Sprite grade = cfgReward.imageGradeSprite;
        // The grade frame is shown only when the reward has a grade sprite, and its sprite is
        // replaced only then.
        ImageRewardGrade.gameObject.SetActive(null != grade);
        if (ImageRewardGrade.gameObject.activeSelf) {
            ImageRewardGrade.sprite = grade;
        }
    }
}
