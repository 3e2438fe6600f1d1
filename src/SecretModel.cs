/*
 * Tracks progress in the secret-level mode, meaning per-level challenge counts, best cleared
 * difficulty and paid extra entries, and runs challenges and sweeps against JSON config loaded on
 * first use. State lives in sysSecretLevelDic and buyNumDic, and both are written and read under
 * the same two keys for local storage and for server upload. Challenge and sweep each check the
 * remaining free attempts. When none are left, they store the chosen level and difficulty in
 * tmpLevel/tmpDfficultyId and open a diamond-cost alert. The alert's confirm callback reads those
 * fields later, so they must be set before the alert is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SecretModel : BaseModel
{
    private const string KEY_BUY_NUM = "SecretModel_BuyNum";
    private const string KEY_LEVEL = "SecretModel_Level";

    /// <summary>
    /// Number of paid extra entries per level id. Both sweeps and challenges add to it, and the
    /// count drives the diamond price of the next paid attempt.
    /// </summary>
    public Dictionary<int, int> buyNumDic = new Dictionary<int, int>();
    private Dictionary<int, SysSecretLevel> sysSecretLevelDic = new Dictionary<int, SysSecretLevel>();

    /// <summary>
    /// Level and difficulty held between opening a purchase alert and its confirm callback. Each
    /// challenge or sweep call overwrites them.
    /// </summary>
    private SysSecretLevel tmpLevel;
    private int tmpDfficultyId;

    #region 保存数据

    public string getBuyNumJsonString()
    {
        return MyJsonUtils.getIntKeyIntValueJsonString(buyNumDic);
    }

    public string getLevelJsonString()
    {
        return MyJsonUtils.getJsonDataByDictionary(sysSecretLevelDic).ToJson();
    }

    public void saveData()
    {
        saveToLocalJsonData(KEY_BUY_NUM, getBuyNumJsonString());
        saveToLocalJsonData(KEY_LEVEL, getLevelJsonString());
    }

    public void loadFromJson()
    {
        loadIntKeyIntValueFromLocalJsonData(KEY_BUY_NUM, buyNumDic);
        loadIntKeyDictionaryFromLocalJsonArray<SysSecretLevel>(KEY_LEVEL, sysSecretLevelDic);
    }

    public override void addUploadData(JsonData jsonData)
    {
        saveToServerJsonData(jsonData, KEY_BUY_NUM, getBuyNumJsonString());
        saveToServerJsonData(jsonData, KEY_LEVEL, getLevelJsonString());
    }

    public override void setServerData(JsonData jsonData)
    {
        loadIntKeyIntValueFromServerJsonData(jsonData, KEY_BUY_NUM, buyNumDic);
        loadIntKeyDictionaryFromServerJsonArray<SysSecretLevel>(jsonData, KEY_LEVEL, sysSecretLevelDic);
    }

    #endregion 保存数据

    /// <summary>
    /// Resets the daily counter of every level that has a saved record, then fires a single change
    /// event for all of them.
    /// </summary>
    public void clearLevelChanllengeNum()
    {
        foreach(var secretLevelKV in sysSecretLevelDic)
        {
            secretLevelKV.Value.clearTodayNum();
        }
        EventsMgr.instance.TriggerEvent(GameEvents.SECRET_CHALLENGE_NUM_CHANGE);
    }

    #region 购买次数相关

    /// <summary>
    /// A level with no entry counts as 0 purchases, so the first paid attempt costs (0+1)*10 = 10
    /// diamonds.
    /// </summary>
    public int getLevelBuyChallengeNum(int levelId)
    {
        if (buyNumDic.ContainsKey(levelId))
        {
            return buyNumDic[levelId];
        }
        return 0;
    }

    private void addLevelBuyChallengeNum(int levelId)
    {
        if (buyNumDic.ContainsKey(levelId))
        {
            buyNumDic[levelId]++;
        }
        else
        {
            buyNumDic.Add(levelId, 1);
        }
    }

    /// <summary>
    /// Emptying the dictionary resets the paid-attempt price of every level back to 10.
    /// </summary>
    public void clearBuyChallengeNum()
    {
        buyNumDic.Clear();
    }

    #endregion 购买次数相关
    #region 秘境挑战
    public void gainAll()
    {
    }

    /// <summary>
    /// 扫荡某关
    /// </summary>
    public void gainLevel(SysSecretLevel secretLevel, int difficultyId)
    {
        // A sweep is refused unless this difficulty has already been cleared in a real battle.
        if (!secretLevel.isDifficultyComplete(difficultyId))
        {
            GameManager.instance.viewManager.showTips("通关之后才能扫荡");
            return;
        }
        tmpLevel = secretLevel;
        tmpDfficultyId = difficultyId;

        if (!secretLevel.hasLeftChallengeNum)
        {
            // The price grows by 10 per earlier purchase on this level and is capped at 100. For
            // example, 4 earlier buys give 50, and 12 earlier buys give min(130,100) = 100.
            int needMoney = (getLevelBuyChallengeNum(secretLevel.cfgSecretLevelId) + 1) * 10;
            needMoney = Mathf.Min(needMoney, 100);
            GameManager.instance.viewManager.showAlert("扫荡剩余次数不足，是否消耗" + needMoney + "钻石直接扫荡一次?", onSureGainByMoney, null, needMoney);
        }
        else
        {
            // A free sweep uses one daily attempt and grants rewards at once, with no battle.
            addTodayChallengeNum(secretLevel);
            GameManager.instance.activityModel.secretGoodDrop();
            gainSecretLevelReward(tmpLevel.cfgSecretLevelId, tmpDfficultyId);
        }
    }

    private void addTodayChallengeNum(SysSecretLevel secretLevel)
    {
        secretLevel.todayNum++;
        EventsMgr.instance.TriggerEvent(GameEvents.SECRET_CHALLENGE_NUM_CHANGE, secretLevel);
    }

    private void onSureGainByMoney(object sureParams)
    {
        // sureParams is the boxed price passed to showAlert. Diamonds are checked again here
        // because the balance may change while the alert is open.
        int needMoney = (int)sureParams;
        if (GameManager.instance.userModel.money < needMoney)
        {
            GameManager.instance.viewManager.showTips("钻石不足");
            return;
        }
        GameManager.instance.userModel.useMoney(needMoney, UserModel.MONEY_USE_TYPE_SECRET_SAODANG);
        // A paid sweep records the purchase and also uses a daily attempt, so the next paid sweep
        // costs 10 more.
        addLevelBuyChallengeNum(tmpLevel.cfgSecretLevelId);
        addTodayChallengeNum(tmpLevel);
        GameManager.instance.activityModel.secretGoodDrop();
        gainSecretLevelReward(tmpLevel.cfgSecretLevelId, tmpDfficultyId);
    }

    public void gainSecretLevelReward(int levelId, int difficultyId)
    {
        // Looks the config up with the composite level/difficulty key. The result is used without
        // a null check, so the pair must exist in config.
        CfgSecretLevelDifficulty cfgDi = GameManager.instance.secretModel.getCfgSecretLevelDifficulty(levelId, difficultyId);
        long[] exps = GameManager.instance.userModel.addBattleReward(cfgDi.exp, cfgDi.gold);
        string goodstr = GameManager.instance.userModel.addBoxContent(string.Empty, cfgDi.secretRandomResource);
        string goodStr2 = GameManager.instance.userModel.addBoxContent(string.Empty, cfgDi.successRandomResource);

        string rewardStr = null;

        if (goodstr != null && string.Empty != goodstr)
        {
            rewardStr = goodstr + goodStr2;
        }
        else
        {
            rewardStr = goodstr + "\n" + goodStr2;
        }

        // The fourth and fifth arguments are the amounts addBattleReward returned, minus the
        // configured exp and gold, which leaves only the extra part.
        GameManager.instance.viewManager.showBossBattleResult(true, cfgDi.exp, cfgDi.gold, exps[0] - cfgDi.exp, (int)exps[1] - cfgDi.gold, rewardStr);
    }

    /// <summary>
    /// 挑战秘境关卡
    /// </summary>
    /// <param name="secretLevel">关卡</param>
    /// <param name="difficultyId">难度等级</param>
    public void challenge(SysSecretLevel secretLevel, int difficultyId)
    {
        // Stored before the count check so that onSureChallengeByMoney can read them when the
        // alert is confirmed.
        tmpLevel = secretLevel;
        tmpDfficultyId = difficultyId;

        if (!secretLevel.hasLeftChallengeNum)
        {
            int needMoney = (getLevelBuyChallengeNum(secretLevel.cfgSecretLevelId) + 1) * 10;
            needMoney = Mathf.Min(needMoney, 100);
            GameManager.instance.viewManager.showAlert("挑战剩余次数不足，是否消耗" + needMoney + "钻石直接挑战一次?", onSureChallengeByMoney, null, needMoney);
        }
        else
        {
            // A free challenge starts the battle and closes the panel. This method does not change
            // the daily count.
            BattleLogic.instance.initBattleData(BattleLogic.BATTLE_TYPE.SECRET, new SecretBattleData(tmpLevel.cfgSecretLevelId, tmpDfficultyId));
            GameManager.instance.viewManager.closePanel<PanelSecret>();
        }
    }

    private void onSureChallengeByMoney(object sureParams)
    {
        int needMoney = (int)sureParams;
        if (GameManager.instance.userModel.money < needMoney)
        {
            GameManager.instance.viewManager.showTips("钻石不足");
            return;
        }
        // A paid challenge records the purchase and starts the battle directly, closing the secret
        // panel just as a free one does.
        GameManager.instance.userModel.useMoney(needMoney, UserModel.MONEY_USE_TYPE_BUY_SECRET_BATTLE_NUM);
        addLevelBuyChallengeNum(tmpLevel.cfgSecretLevelId);
        BattleLogic.instance.initBattleData(BattleLogic.BATTLE_TYPE.SECRET, new SecretBattleData(tmpLevel.cfgSecretLevelId, tmpDfficultyId));
        GameManager.instance.viewManager.closePanel<PanelSecret>();
    }

    #endregion 秘境挑战

    #region 秘境配置

    public CfgSecretLevel getCfgSecretLevel(int id)
    {
        if (cfgSecretLevelDic.ContainsKey(id))
        {
            return cfgSecretLevelDic[id];
        }
        return null;
    }

    /// <summary>
    /// Public backing fields for the lazily loaded config. Setting one to null makes the next
    /// property access reload it from JSON.
    /// </summary>
    public Dictionary<int, CfgSecretLevel> _cfgSecretLevelDic;
    public Dictionary<int, CfgSecretLevelDifficulty> _cfgSecretLevelDifficultyDic;

    public Dictionary<int, CfgSecretLevel> cfgSecretLevelDic
    {
        get
        {
            if (_cfgSecretLevelDic == null)
            {
                _cfgSecretLevelDic = new Dictionary<int, CfgSecretLevel>();
                // Loads on first access only. After that, every caller shares the same dictionary
                // instance.
                JsonData jsonSecretLevelDifficulty = JsonMapper.ToObject(CfgManager.loadJson("CfgSecretLevel"));
                CfgManager.loadIntKeyDictionaryFromJsonArray(jsonSecretLevelDifficulty, _cfgSecretLevelDic);
            }
            return _cfgSecretLevelDic;
        }
    }

    public Dictionary<int, CfgSecretLevelDifficulty> cfgSecretLevelDifficultyDic
    {
        get
        {
            if (_cfgSecretLevelDifficultyDic == null)
            {
                _cfgSecretLevelDifficultyDic = new Dictionary<int, CfgSecretLevelDifficulty>();
                JsonData jsonSecretLevelDifficulty = JsonMapper.ToObject(CfgManager.loadJson("CfgSecretLevelDifficulty"));
                CfgManager.loadIntKeyDictionaryFromJsonArray(jsonSecretLevelDifficulty, _cfgSecretLevelDifficultyDic);
            }
            return _cfgSecretLevelDifficultyDic;
        }
    }

    public CfgSecretLevelDifficulty getCfgSecretLevelDifficulty(int levelId, int difficultyId)
    {
        int key = CfgSecretLevelDifficulty.getKey(levelId, difficultyId);
        if (!cfgSecretLevelDifficultyDic.ContainsKey(key))
        {
            return null;
        }
        return cfgSecretLevelDifficultyDic[key];
    }

    #endregion 秘境配置

    #region 通关、失败逻辑

    public void onLevelComplete(int id, int difficultyValue)
    {
        // The id must already have a record, normally added by startSecretLevel, or the indexer
        // throws KeyNotFoundException.
        SysSecretLevel secretLevel = sysSecretLevelDic[id];
        // Keeps the highest difficulty ever cleared. Clearing 2 after 3 leaves 3.
        secretLevel.maxCompleteDifficultyValue = secretLevel.maxCompleteDifficultyValue > difficultyValue ? secretLevel.maxCompleteDifficultyValue : difficultyValue;
        EventsMgr.instance.TriggerEvent(GameEvents.COMPLETE_SECRET_LEVEL);
    }

    public void onLevelFailed(int id, int difficultyValue)
    {
        EventsMgr.instance.TriggerEvent(GameEvents.SECRET_LEVEL_FAILED);
    }

    /// <summary>
    /// Creates the level record the first time it is played, then marks the difficulty as
    /// challenged and uses one daily attempt.
    /// </summary>
    public void startSecretLevel(int id, int difficultyValue)
    {
        SysSecretLevel secretLevel = null;
        if(sysSecretLevelDic.ContainsKey(id))
        {
            secretLevel = sysSecretLevelDic[id];
        }
        else
        {
            secretLevel = new SysSecretLevel();
            secretLevel.cfgSecretLevelId = id;
            sysSecretLevelDic.Add(id, secretLevel);
        }
        secretLevel.difficultyChallenged(difficultyValue);
        addTodayChallengeNum(secretLevel);
    }

    public bool isLevelUnlocked(int levelId, int difficultyId)
    {
        CfgSecretLevel cfg = getCfgSecretLevel(levelId);
        // Difficulty 1 opens when the level is unlocked by default or when its prerequisite level
        // has cleared at least difficulty 1.
        if (difficultyId == 1)
        {
            if (cfg.isDefalutUnlock)
            {
                return true;
            }

            SysSecretLevel sys = null;
            if (!sysSecretLevelDic.ContainsKey(cfg.preLevelId))
            {
                return false;
            }

            sys = sysSecretLevelDic[cfg.preLevelId];
            return sys.maxCompleteDifficultyValue >= 1;
        }
        else//解锁当前关卡下一难度关卡
        {
            SysSecretLevel sys = null;
            if (!sysSecretLevelDic.ContainsKey(levelId))
            {
                return false;
            }
            sys = sysSecretLevelDic[levelId];
            // A higher difficulty opens one step past the best clear. With max 2, difficulty 3 is
            // unlocked and 4 is locked. A level with no record has every difficulty above 1
            // locked.
            return sys.maxCompleteDifficultyValue + 1 >= difficultyId;
        }
    }

    #endregion 通关、失败逻辑
    #region 小游戏秘境
    //显示秘境界面
    public void showSecret(int type)
    {
        // Entry is blocked during a boss battle and below the lowest opening level of this type.
        if (BattleLogic.instance.battleType == BattleLogic.BATTLE_TYPE.BOSS)
        {
            GameManager.instance.viewManager.showWarning("Boss关卡下无法进入秘境挑战");
            return;
        }
        int level = GameManager.instance.secretModel.getMiniSecretOpenLevel(type);
        if(GameManager.instance.userModel.gameLv < level)
        {
            GameManager.instance.viewManager.showWarning(level + "关开启秘境挑战");
            return;
        }
        GameManager.instance.viewManager.showPanel<PanelSecret>(type);
    }
    
    //某个类型秘境最低开启关卡
    private Dictionary<int, int> miniSecretOpenLevelDic = new Dictionary<int, int>();
    
    public int getMiniSecretOpenLevel(int type)
    {
        if (!miniSecretOpenLevelDic.ContainsKey(type))
        {
            // The minimum miniGameLevel over all configs of this type is cached per type and not
            // recomputed. If no config matches, this starting value is cached and returned.
            int level = 99999999;
            Dictionary<int, CfgSecretLevel>.Enumerator iter = cfgSecretLevelDic.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value.type != type)
                {
                    continue;
                }
                level = Mathf.Min(iter.Current.Value.miniGameLevel, level);
            }
            miniSecretOpenLevelDic[type] = level;
        }
        return miniSecretOpenLevelDic[type];
    }
    
    /// <summary>
    /// One list is reused across calls, and each call clears it. A list returned earlier is
    /// therefore emptied and refilled by the next call.
    /// </summary>
    private List<SysSecretLevel> _secretLevelList = new List<SysSecretLevel>();

    public List<SysSecretLevel> getSecretLevelList(int level, int type)
    {
        _secretLevelList.Clear();

        Dictionary<int, CfgSecretLevel>.Enumerator iter = cfgSecretLevelDic.GetEnumerator();

        while (iter.MoveNext())
        {
            if(iter.Current.Value.type != type)
            {
                continue;
            }
            SysSecretLevel sys = null;
            int id = 0;
            // Only levels whose miniGameLevel is within the given level are listed. Any missing
            // record is created and stored here, so it is saved with the rest.
            if (iter.Current.Value.miniGameLevel <= level)
            {
                id = iter.Current.Value.id;
                if (sysSecretLevelDic.ContainsKey(id))
                {
                    sys = sysSecretLevelDic[id];
                }
                else
                {
                    sys = new SysSecretLevel();
                    sys.init(id);
                    sysSecretLevelDic.Add(id, sys);
                }
                _secretLevelList.Add(sys);
            }
        }
        // Sorted by config id because the order in which the dictionary is enumerated is not
        // guaranteed.
        _secretLevelList.Sort((x, y) =>
        {
            return x.cfgSecretLevelId.CompareTo(y.cfgSecretLevelId);
        });

        return _secretLevelList;
    }


    #endregion
}
