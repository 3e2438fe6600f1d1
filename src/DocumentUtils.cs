/*
 * Keeps saved user data consistent with the configuration and gives a single entry point for
 * overwriting level, game stage and money. deleteNotExistArmorFromPart checks against the user
 * model's armor dictionary, so running it after deleteNotExistArmors also clears part slots whose
 * armor was just removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DocumentUtils
{

    public static void deleteNotExistArmors(Dictionary<int, UserModel.SysArmor> armorDic)
    {
        // Ids are collected first and removed afterward, because removing while the foreach runs
        // would invalidate the enumerator.
        List<int> deleConfigArmors = new List<int>();
        foreach (KeyValuePair<int, UserModel.SysArmor> pair in armorDic)
        {
            if(!GameManager.instance.cfgManager.armorDic.ContainsKey(pair.Value.cfgArmorId)){
                deleConfigArmors.Add(pair.Value.sysArmorId);
            }
        }
        for (int i = 0, len = deleConfigArmors.Count; i < len; i++)
        {
            // Removals go to GameManager's userModel.armorDic, keyed by sysArmorId, not to the
            // dictionary being scanned.
            GameManager.instance.userModel.armorDic.Remove(deleConfigArmors[i]);
        }
    }

    /// <summary>
    /// 删除配置不存在的装备，保护数据安全
    /// </summary>
    /// <param name="partDic"></param>
    public static void deleteNotExistArmorFromPart(Dictionary<int, UserModel.SysHeroPart> partDic)
    {
        foreach (KeyValuePair<int, UserModel.SysHeroPart> pair in partDic)
        {
            if (!GameManager.instance.userModel.armorDic.ContainsKey(pair.Value.sysArmorId))
            {
                // Only a field of the value changes, so the dictionary itself is not modified
                // during enumeration.
                pair.Value.sysArmorId = 0;
            }
        }
    }

    /// <summary>
    /// 设置用户数据，设置用户数据的总入口
    /// 数据的调整，应该通过此类修改
    /// </summary>
    /// <param name="userLv"></param>
    /// <param name="gameLv"></param>
    /// <param name="money"></param>
    public static void setUserProfile(int userLv = -1, int gameLv = -1, int money = -1, bool isLvFull = true)
    {
        // A negative argument, such as the default -1, skips its section, so callers set only the
        // values they pass.
        if (userLv >= 0)
        {
            int reincarnationLv = 0;
            CfgReincarnation playerReincarnation = GameManager.instance.cfgManager.getPlayerReincarnation(reincarnationLv);
            CfgManager.CfgPlayerLevel cfgPlayerLevel = playerReincarnation.getPlayerLevel(userLv);
            long exp = 0;
            // When a next level exists, isLvFull gives exp one below that level's totalExp; at the
            // last level it doubles that level's total. For example, totals of 1000 and 1500 give
            // 1499, and without isLvFull the result is 1000.
            if (isLvFull)
            {
                if (playerReincarnation.getPlayerLevel(userLv + 1) == null)
                {
                    exp = cfgPlayerLevel.totalExp * 2;
                }
                else
                {
                    exp = playerReincarnation.getPlayerLevel(userLv + 1).totalExp - 1;
                }
            }
            else
            {
                exp = cfgPlayerLevel.totalExp;
            }
            GameManager.instance.userModel.reincarnationLv = reincarnationLv;
            GameManager.instance.userModel.exp = exp;
            GameManager.instance.userModel.resetLevel();
        }

        if (gameLv >= 0)
        {
            GameManager.instance.userModel.gameLv = gameLv;
            EventsMgr.instance.TriggerEvent(GameEvents.GAME_LEVEL_CHANGE, null);
            BattleLogic.instance.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(gameLv, true));
        }

        if (money >= 0)
        {
            GameManager.instance.userModel.money = money;
            EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE, null);
        }
    }

}
