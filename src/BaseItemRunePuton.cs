/*
 * Base behaviour for a rune slot on the equip screen. The slot's content is never stored here: it
 * is read from GameManager's runeModel by a type code and the list position each time it is
 * needed. Subclasses supply the type through getType and draw through four hooks, which refresh
 * calls in a fixed order. On an empty slot, a click leads to an unlock prompt or a level warning.
 * On a filled slot, a click opens the detail panel and a double click takes the rune off.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseItemRunePuton : com.xd.uicore.List.ItemBase
{
    public BaseItemRunePuton()
    {
    }
    /// <summary>
    /// Type code passed to every runeModel query in this class; the shown subclasses return 1, 2
    /// and 3.
    /// </summary>
    protected virtual int getType()
    {
        return 1;
    }
    /// <summary>
    /// Queried again on every read, so it matches the model at that moment; null means no rune sits
    /// at this type and position.
    /// </summary>
    protected CfgRune curPosRune
    {
        get
        {
            int type = getType();
            return GameManager.instance.runeModel.getRuneByTypeAndPos(type,position);
        }
    }
    protected virtual void refreshCfgRuneVisible(CfgRune rune)
    {

    }
    protected virtual void lockByLevel(CfgRune rune)
    {

    }
    protected virtual void lockByMoney(CfgRune rune)
    {

    }
    protected virtual void refreshCfgRune(CfgRune rune)
    {

    }
    protected void onItemDoubleClick()
    {
        CfgRune rune = curPosRune;
        if (rune == null)
        {
            return;
        }
        // Nothing is redrawn here; the shown subclasses redraw when RUNE_PUTON_CHANGE arrives with
        // this position or 0.
        GameManager.instance.runeModel.putOffRune(rune.type,position);


    }
    protected void onItemClick()
    {
        CfgRune rune = curPosRune;
        if (rune == null)
        {
            int type = getType();
            bool islock = !GameManager.instance.runeModel.isRunePosUnlockByType(type,position);
            if (islock)
            {
                // For a locked empty slot the money lock is tested before the level lock, and if
                // neither holds the click does nothing.
                if (GameManager.instance.runeModel.isLockByMoney(position))
                {
                    GameManager.instance.viewManager.showUnlockBag("符文解锁","是否使用<color=yellow>"+GameManager.instance.runeModel.getUnlockRunePosMoneyByType(type,position)+"</color>            开启符文槽", new PanelUnlockBag.OnSureHandle(unlockRuneHole));
                }
                else if (GameManager.instance.runeModel.isLockByLevel(position))
                {
                    GameManager.instance.viewManager.showWarning(GameManager.instance.runeModel.getUnLockLevel(position) + "级自动开启");
                }
            }
        }
        else
        {
            NewViewReg.instance.showPanel("PanelRuneDetail", new object[] { getType(),position,rune});
        }
    }
    /// <summary>
    /// Passed as the confirm handler of the unlock dialog; it returns the model's unlock result and
    /// redraws this slot only when that result is true.
    /// </summary>
    bool unlockRuneHole()
    {
        int type = getType();
        bool isSuccess = GameManager.instance.runeModel.unlockRuneHoleByType(type, position);

        if (isSuccess)
        {
            refresh();
        }

        return isSuccess;
    }
    protected void refresh()
    {
        CfgRune curRune = curPosRune;

        // Runs before the lock hooks so subclasses can reset every overlay first; the shown
        // subclasses hide the lock icons and text here, and the lock hooks below then switch on
        // only the marks that apply.
        refreshCfgRuneVisible(curRune);

        int type = getType();
        bool isLockShow = !GameManager.instance.runeModel.isRunePosUnlockByType(type,position);
        if (isLockShow)
        {
            if (GameManager.instance.runeModel.isLockByLevel(position))
            {
                lockByLevel(curRune);
            }
            else if (GameManager.instance.runeModel.isLockByMoney(position))
            {
                lockByMoney(curRune);
            }
        }
        // A slot with no rune stops here, after any lock overlay has been drawn, so refreshCfgRune
        // is only ever given a non-null rune.
        if (curRune == null)
        {
            return;
        }

        refreshCfgRune(curRune);
    }


}
