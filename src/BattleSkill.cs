/*
 * Releases one configured skill for its caster: each function in the skill's config runs in order,
 * then at most one skill effect plays.
 */
using UnityEngine;

public class BattleSkill
{
    /// <summary>
    /// 技能表中的id
    /// </summary>
    public int cfgSkillId;

    public BattleItemLogic itemLogic;

    /// <summary>
    /// 释放技能的等级
    /// </summary>
	public int level = 1;

    public BattleSkill()
    {

    }

    /// <summary>
    /// Each func receives isClear before release, and the first non-null target any func returns is
    /// kept. The effect goes to the all-targets position first, then the all-friends position, then
    /// that first target, and none plays if none apply. The configured scale is multiplied by
    /// Constants.ONE_WAN_F and 100.
    /// </summary>
    public void relase(bool isClear)
    {
        CfgManager.CfgSkill cfgSkill = GameManager.instance.cfgManager.getSkill(cfgSkillId);
        int num = cfgSkill.funcList.Count;
        CfgManager.CfgFunc func = null;

        BattleItemLogic attackTarget = null;

        for (int i = 0; i < num; i++)
        {
            func = cfgSkill.funcList[i];
            func.setIsClear(isClear);
            BattleItemLogic tmpL = func.release(itemLogic);
            if (null == attackTarget) 
            {
                attackTarget = tmpL;
            }
        }

        if (cfgSkill.isSkillEffectTargetAll)
        {
            EffectPlayer.instance.playSkillEffect(cfgSkill.skillEffectId, itemLogic.targetAllEffectPos, cfgSkill.skillEffectScale * Constants.ONE_WAN_F * 100);
        }
        else if (cfgSkill.isSkillEffectFriendAll)
        {
            EffectPlayer.instance.playSkillEffect(cfgSkill.skillEffectId, itemLogic.friendAllEffectPos, cfgSkill.skillEffectScale * Constants.ONE_WAN_F * 100);
        }
        else if(null != attackTarget)
        {
            EffectPlayer.instance.playSkillEffect(cfgSkill.skillEffectId, attackTarget.skillEffectPos, cfgSkill.skillEffectScale * Constants.ONE_WAN_F * 100);
        }
    }
}
