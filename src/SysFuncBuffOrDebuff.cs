/*
 * Timed attribute change on a combatant. Once the public fields are set, startFunc computes the
 * change and applies it through addTmpAttriBuff. After duration seconds, effectEnd removes the
 * same amount, runs any returned callback with the extra params, then destroys this component.
 */
using UnityEngine;

public class SysFuncBuffOrDebuff : SysDurationClearFunc
{
    public int attriId;
    public bool isPercent;
    public int addValue;
    public float duration;

    public BattleItemLogic itemLogic;

    /// <summary>
    /// Kept so removal undoes exactly the amount that was added.
    /// </summary>
    private int realChangeValue;

    private object extraParams;
    public ExtraCallback onParmasHandler;

    public SysFuncBuffOrDebuff()
    {
    }

    public void startFunc()
    {
        if (isPercent)
        {
            // Percent mode: base value times addValue times Constants.ONE_WAN_F, rounded up.
            realChangeValue = (int)Mathf.Ceil(itemLogic.getBaseAttriValue(attriId) * addValue * Constants.ONE_WAN_F);
            }
        else
            {
            realChangeValue = addValue;
            }

            itemLogic.addTmpAttriBuff(attriId, realChangeValue, out extraParams, out onParmasHandler);

        Invoke("effectEnd", duration);
    }

    private void effectEnd()
    {
        itemLogic.removeTmpAttriBuff(attriId, realChangeValue);
        if (null != onParmasHandler)
        {
            onParmasHandler(extraParams);
        }

        Destroy(this);
    }
}
