/*
 * Damage over time: startFunc splits damage into ticks one second apart, and the first tick lands
 * at once.
 */
using UnityEngine;

/// <summary>
/// 持续持续性伤害
/// </summary>
public class SysFuncDamage : SysDurationClearFunc
{
    public long damage;
    public int duration;
    public int targetPos;
    public bool isCrit;

    public BattleItemLogic itemLogic;

    /// <summary>
    /// 施放技能的角色
    /// </summary>
    public BattleItemLogic attacker;

    private int realDamage;
    private int counter;

    public SysFuncDamage()
    {
    }

    public void startFunc()
    {
        counter = duration;
        // damage / duration is integer division on long, so duration must be above 0; e.g. damage
        // 10 over 3 gives three ticks of 3.
        realDamage = (int)Mathf.Ceil(damage / duration);
        release();
    }

    /// <summary>
    /// Each tick also calls petAttack with the tick damage; a dead target ends the chain, and
    /// otherwise ticks repeat every second until counter reaches 0.
    /// </summary>
    public void release()
    {
        if (itemLogic.isDie)
        {
            return;
        }

        itemLogic.skillDurationRealHurt(realDamage, targetPos, isCrit);
        attacker.petAttack(itemLogic, realDamage);

        counter--;
        if (counter <= 0)
        {
            Destroy(this);
            return;
        }

        Invoke("release", 1f);
    }
}
