/*
 * Runs a monthly sign-in calendar for days 1–25, a paid fill-up for missed earlier days and a
 * one-time full-sign bonus. _signDic keeps each signed day number, plus BIG_REWARD_ID once the
 * bonus is claimed, and is stored under a single key both locally and on the server. Each action
 * follows the same path: validate, then check bag space and ask for confirmation if space is
 * short, then call a real* method. That method records the claim, adds the configured pack content
 * (twice for VIP users), shows the rewards panel and fires an event.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SignModel : BaseModel {
    private const string KEY_SIGN_DATA = "SignModel_SignData";

    /// <summary>
    /// Stored in _signDic alongside day numbers, so this key marks the bonus as claimed and must
    /// not collide with a day.
    /// </summary>
    public const int BIG_REWARD_ID = 100; 
    public const int MAX_SIGN_DAY = 25;

    /// <summary>
    /// Keys are day numbers 1–25 or BIG_REWARD_ID, and the value is always 1. Only the presence of
    /// a key carries meaning.
    /// </summary>
    private Dictionary<int, int> _signDic = new Dictionary<int, int>();        

    public SignModel() { }


    #region 存储签到数据
    public bool hasSign(int id)
    {
        return _signDic.ContainsKey(id);
    }

    public string getSignJsonString()
    {
        return MyJsonUtils.getIntKeyIntValueJsonString(_signDic);
    }


    public void saveData()
    {
        saveToLocalJsonData(KEY_SIGN_DATA, getSignJsonString());
    }

    public void loadFromJson()
    {
        loadIntKeyIntValueFromLocalJsonData(KEY_SIGN_DATA, _signDic);
    }

    public override void addUploadData(LitJson.JsonData jsonData)
    {
        saveToServerJsonData(jsonData, KEY_SIGN_DATA, getSignJsonString());
    }

    public override void setServerData(LitJson.JsonData jsonData)
    {
        loadIntKeyIntValueFromServerJsonData(jsonData, KEY_SIGN_DATA, _signDic);
    }

    public void clearSignData()
    {
        _signDic.Clear();
        EventsMgr.instance.TriggerEvent(GameEvents.SIGN_RESET);
    }

    /// <summary>
    /// Marks days 1..days as signed after clearing all existing data, including the bonus flag.
    /// </summary>
    public void testSetSignData(int days)
    {
        _signDic.Clear();
        for(int i = 1; i <= days; i ++)
        {
            _signDic.Add(i, 1);
        }
    }
    #endregion 存储签到数据

    public void signToday()
    {
        System.DateTime today = TimeUtils.instance.getCurDateTime();
        int day = today.Day;
        // The day of the month comes from TimeUtils. From the 26th on, signing is refused and only
        // fill-up remains.
        if (day > MAX_SIGN_DAY)
        {
            showWarning(MAX_SIGN_DAY + "号之后无法签到,只能补签");
            return;
        }

        if (hasSign(day))
        {
            showWarning(day + "号已签到");
            return;
        }

        CfgSign cfgSign = getCfgSign(day);
        if (userModel.isPackNumEnough(cfgSign.pack_content))
        {
            realSignToday(day);
        }
        else
        {
            // The day goes through the alert as its parameter, because onSureSign receives only
            // that object.
            GameManager.instance.viewManager.showAlert("背包空间不足，会有奖励被丢弃，确定继续签到?", onSureSign, null, day);
        }
    }

    private void onSureSign(object sureParams)
    {
        int day = (int)sureParams;
        realSignToday(day);
    }

    private void realSignToday(int day)
    {
        // Add throws on a duplicate day. signToday checks hasSign before calling this method.
        _signDic.Add(day, 1);

        CfgSign cfgSign = getCfgSign(day);
        bool isVip = userModel.isVip;
        List<CfgReward> rewards = new List<CfgReward>();
        bool isContainerFull = false;
        userModel.addPackContent(cfgSign.pack_content, out isContainerFull, rewards);
        if (isVip)
        {
            // VIP users get the same pack content a second time, and both grants go into the same
            // rewards list.
            userModel.addPackContent(cfgSign.pack_content, out isContainerFull, rewards);
        } 
        showPanel<PanelRewards>(rewards);
         
        EventsMgr.instance.TriggerEvent(GameEvents.SIGN_TODAY, cfgSign);        
    }

    public bool hasGainAllSignReward
    {
        get
        {
            return hasSign(BIG_REWARD_ID);
        }
    }

    public void fillUpSign()
    {
        System.DateTime today = TimeUtils.instance.getCurDateTime();
        int day = today.Day;
        // Only days before today can be filled. On the 10th, max = min(25, 9) = 9, and on the 1st,
        // max = 0, which ends in the no-fill-up warning.
        int maxfillUpNum = System.Math.Min(MAX_SIGN_DAY, day - 1);
        int alreadySignNum = 0;

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        CfgSign cfgSign = null;
        for (int i = 1; i <= maxfillUpNum; i++)
        {
            if (_signDic.ContainsKey(i))
            {
                alreadySignNum++;
            }
            else
            {
                cfgSign = getCfgSign(i);
                // Joins the pack contents of every missing day with "|" so the bag-space check
                // covers the whole batch. The trailing separator is removed afterwards.
                stringBuilder.Append(cfgSign.pack_content);
                stringBuilder.Append("|");
            }
        }
        if (stringBuilder.Length > 0)
        {
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
        }

        if (alreadySignNum >= maxfillUpNum)
        {
            showWarning("不需要补签");
            return;
        }
        // Example: on the 10th with days 1, 2 and 5 signed, 6 days are filled and the cost is 6 *
        // cfgManager.signMoney.
        int fillUpNum = maxfillUpNum - alreadySignNum;
        int needMoney = fillUpNum * cfgManager.signMoney;
        if (userModel.money < needMoney)
        {
            showWarning("钻石不足" + needMoney);
            return;
        }

        if (userModel.isPackNumEnough(stringBuilder.ToString()))
        {
            realFillUpSign(needMoney, maxfillUpNum);
        }
        else
        {
            // The cost and the day range travel together through the alert as an int array.
            int[] fillUpArr = new int[] { needMoney, maxfillUpNum };
            GameManager.instance.viewManager.showAlert("背包空间不足，会有奖励被丢弃，确定继续补签?", onSureFillUpSign, null, fillUpArr);
        }
    }

    private void onSureFillUpSign(object param)
    {
        int[] fillUpArr = param as int[];
        int needMoney = fillUpArr[0];
        int maxfillUpNum = fillUpArr[1];

        realFillUpSign(needMoney, maxfillUpNum);
    }

    private void realFillUpSign(int needMoney, int maxfillUpNum)
    {
        bool isVip = userModel.isVip;
        bool isFull = false;
        List<CfgReward> rewards = new List<CfgReward>();
        // Diamonds are charged once for the whole batch. The loop then checks again which days
        // 1..max are still unsigned when this runs.
        userModel.useMoney(needMoney, UserModel.MONEY_USE_TYPE_FILLUP_SIGN);
        CfgSign cfgSign = null;
        for (int i = 1; i <= maxfillUpNum; i++)
        {
            if (!_signDic.ContainsKey(i))
            {
                _signDic.Add(i, 1);
                cfgSign = getCfgSign(i);
                userModel.addPackContent(cfgSign.pack_content, out isFull, rewards);
                if (isVip)
                {
                    userModel.addPackContent(cfgSign.pack_content, out isFull, rewards);
                }
            }
        }
        showPanel<PanelRewards>(rewards);
        EventsMgr.instance.TriggerEvent(GameEvents.SIGN_FILL_UP);
    }

    public void gainAllSignReward()
    {
        if (hasSign(BIG_REWARD_ID))
        {
            showWarning("已领取过满签");
            return;
        }

        // The bonus entry is absent at this point, so Count counts only signed days. Reaching 25
        // takes a sign on each of days 1–25.
        if (_signDic.Count < MAX_SIGN_DAY)
        {
            showWarning("签到次数不足" + MAX_SIGN_DAY);
            return;
        }

        CfgSign cfgSign = getCfgSign(BIG_REWARD_ID);
        if (userModel.isPackNumEnough(cfgSign.pack_content))
        {
            realGainAllSignReward();
        }
        else
        {
            GameManager.instance.viewManager.showAlert("背包空间不足，会有奖励被丢弃，确定继续领取?", onSureGainAllSignReward);
        }
    }

    private void onSureGainAllSignReward(object sureParams)
    {
        realGainAllSignReward();
    }

    private void realGainAllSignReward()
    {
        List<CfgReward> rewards = new List<CfgReward>();
        bool isFull = false;
        // The bonus is recorded before the rewards are granted, so a second claim is blocked by
        // hasSign.
        _signDic.Add(BIG_REWARD_ID, 1);

        CfgSign cfgSign = getCfgSign(BIG_REWARD_ID);
        bool isVip = userModel.isVip;
        userModel.addPackContent(cfgSign.pack_content, out isFull, rewards);
        if (isVip)
        {
            userModel.addPackContent(cfgSign.pack_content, out isFull, rewards);
        }
        showPanel<PanelRewards>(rewards);
        EventsMgr.instance.TriggerEvent(GameEvents.SIGN_GAIN_ALL_REWARD);
    }   

    #region CfgSign

    public CfgSign getCfgSign(int day)
    {
        if (cfgSignDic.ContainsKey(day))
        {
            return cfgSignDic[day];
        }
        return null;
    }

    private List<CfgSign> _cfgSignList;

    public List<CfgSign> cfgSignList
    {
        get
        {
            if (_cfgSignList == null)
            {
                _cfgSignList = new List<CfgSign>();
                // Built once from days 1–25 in order. A day with no config adds a null entry.
                for (int i = 1; i <= SignModel.MAX_SIGN_DAY; i++)
                {
                    _cfgSignList.Add(getCfgSign(i));
                }
            }
            return _cfgSignList;
        }
    }

    public Dictionary<int, CfgSign> _cfgSignDic;

    public Dictionary<int, CfgSign> cfgSignDic
    {
        get
        {
            if (_cfgSignDic == null)
            {
                _cfgSignDic = new Dictionary<int, CfgSign>();
                // Config is loaded from JSON on first access and cached.
                JsonData jsonData = JsonMapper.ToObject(CfgManager.loadJson("CfgSign"));
                CfgManager.loadIntKeyDictionaryFromJsonArray(jsonData, _cfgSignDic);
            }
            return _cfgSignDic;
        }
    }


    #endregion cfg
}
