/*
 * Sets up the thief combatant from its config record. A null record only hides it; otherwise func
 * scripts are cleared and base attributes rebuilt with zero attack, configured defence and hp, and
 * a fixed crit. Hp is then filled, skills are removed and the card is initialised.
 */
using UnityEngine;

public class ThiefBattleItemLogic : BattleItemLogic
{
    public void setThief(BattleLogic battleLogic, CfgManager.CfgThief thief)
    {
        this.battleLogic = battleLogic;
        itemType = 5;
        bool isShow = (null != thief);
        gameObject.SetActive(isShow);
        if (!isShow)
        {
            return;
        }

        clearFuncScript();

        baseAttriDic.Clear();
        baseAttriDic.Add((int)UserModel.ATTRI.ATTACK, 0);
        baseAttriDic.Add((int)UserModel.ATTRI.DEFENCE, thief.dp);
        baseAttriDic.Add((int)UserModel.ATTRI.HP, thief.hp);
        baseAttriDic.Add((int)UserModel.ATTRI.CRIT, 1000000);

        _curHp = thief.hp;

        _skillList = null;

        cardName = thief.name;
        initCard(false);
    }

}
