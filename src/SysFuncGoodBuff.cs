/*
 * Timed attribute bonus that works like SysFuncBuffOrDebuff, but it applies and removes through
 * addTmpGoodAttriBuff and removeTmpGoodAttriBuff and derives from SysDurationNotClearFunc.
 */
using UnityEngine;

public class SysFuncGoodBuff : SysDurationNotClearFunc
{
    public int attriId;
    public bool isPercent;
    public int addValue;
    public float duration;

    public BattleItemLogic itemLogic;

    /// <summary>
    /// Stored so effectEnd removes exactly what startFunc added, even if the base value changes in
    /// between.
    /// </summary>
    private int realChangeValue;

    private object extraParams;
    public ExtraCallback onParmasHandler;

    public SysFuncGoodBuff()
    {
    }

    public void startFunc()
    {
        if (isPercent)
        {
            realChangeValue = (int)Mathf.Ceil(itemLogic.getBaseAttriValue(attriId) * addValue * Constants.ONE_WAN_F);
        }
        else
        {
            realChangeValue = addValue;
        }

        itemLogic.addTmpGoodAttriBuff(attriId, realChangeValue, out extraParams, out onParmasHandler);

        // Invoke takes seconds, so duration is a time in seconds.
        Invoke("effectEnd", duration);
    }

    private void effectEnd()
    {
        itemLogic.removeTmpGoodAttriBuff(attriId, realChangeValue);
        if (null != onParmasHandler)
        {
            onParmasHandler(extraParams);
        }

        Destroy(this);
    }
}
