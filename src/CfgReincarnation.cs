/*
 * Builds the level data for one reincarnation from a dictionary of player levels. init fills in
 * the cumulative experience for each level, collects the skills that levels unlock in level order,
 * and sets the level at which the mini user upgrades. init must run before the other members
 * return useful data. getPlayerLevel returns null for any level that is not in the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 重生系统配置数据
/// </summary>
public class CfgReincarnation
{
    /// <summary>
    /// 玩家等级对应的技能
    /// </summary>
    public List<CfgManager.CfgSkillRelease> playerSkillList = null;

    /// <summary>
    /// Replaced by the dictionary passed to init. init writes totalExp into those same level
    /// objects.
    /// </summary>
    private Dictionary<int, CfgManager.CfgPlayerLevel> playerLevelDic = new Dictionary<int, CfgManager.CfgPlayerLevel>();

    /// <summary>
    /// 玩家等级数量
    /// </summary>
    public int maxPlayerLevel;

    public CfgManager.CfgPlayerLevel getPlayerLevel(int level)
    {
        if (this.playerLevelDic.ContainsKey(level))
        {
            return this.playerLevelDic[level];
        }

        return null;
    }

    /// <summary>
    /// miniuser等级
    /// </summary>
    public int upgradeMiniUserLv;

    public const int FIRST_REINCARNATION_LEVEL = 50;

    private int reincarnation_level;

    /// <summary>
    /// Level keys must run from 1 to Count with no gaps, because the loop reads every one of them.
    /// A missing key throws.
    /// </summary>
    public void init(
        int reincarnation_level,
        Dictionary<int, CfgManager.CfgPlayerLevel> playerLevelDic)
    {
        //从0开始
        this.reincarnation_level = reincarnation_level;

        this.playerSkillList = new List<CfgManager.CfgSkillRelease>();
        this.playerLevelDic = playerLevelDic;
        this.maxPlayerLevel = this.playerLevelDic.Count;
        // Level 1 is the starting point of the running experience total.
        this.playerLevelDic[1].totalExp = 0;
        //生成玩家的技能
        CfgManager.CfgSkillRelease cfgSkillRelease = null;
        
        CfgManager.CfgPlayerLevel lastCfgPlayerLv = this.playerLevelDic[1];


        // Level 1's skill is handled before the loop because the loop starts at level 2.
        if (lastCfgPlayerLv.unlockSkillId > 0)
        {
            cfgSkillRelease = new CfgManager.CfgSkillRelease();
            cfgSkillRelease.cfgSkillId = lastCfgPlayerLv.unlockSkillId;
            cfgSkillRelease.releaseType = lastCfgPlayerLv.skillType;
            cfgSkillRelease.rate = lastCfgPlayerLv.skillRate;
            this.playerSkillList.Add(cfgSkillRelease);
        }

        //玩家升级计算到升到
        CfgManager.CfgPlayerLevel currentCfgPlayerLv = null;

        CfgManager.CfgPlayerLevel nextCfgPlayerLv = null;

        for (int i = 2; i <= this.maxPlayerLevel; i++)
        {
            lastCfgPlayerLv = this.playerLevelDic[i - 1];
            currentCfgPlayerLv = this.playerLevelDic[i];

            // The total for a level is the previous total plus the previous level's toNextLvExp.
            // With 100 at level 1 and 150 at level 2, the totals are 0, 100 and 250.
            currentCfgPlayerLv.totalExp = lastCfgPlayerLv.totalExp + lastCfgPlayerLv.toNextLvExp;

            if (currentCfgPlayerLv.unlockSkillId > 0)
            {
                cfgSkillRelease = new CfgManager.CfgSkillRelease();
                cfgSkillRelease.cfgSkillId = currentCfgPlayerLv.unlockSkillId;
                cfgSkillRelease.releaseType = currentCfgPlayerLv.skillType;
                cfgSkillRelease.rate = currentCfgPlayerLv.skillRate;
                this.playerSkillList.Add(cfgSkillRelease);
            }
        }

        // The first reincarnation (0) sets upgradeMiniUserLv to 50. Later reincarnations use the
        // full level count.
        if (reincarnation_level == 0)
        {
            this.upgradeMiniUserLv = FIRST_REINCARNATION_LEVEL;
        }
        else
        {
            this.upgradeMiniUserLv = this.maxPlayerLevel;
        }
    }
}
