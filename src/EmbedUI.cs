/*
 * Gem embedding panel logic for one hero part, pairing a fixed row of gem slots on that part with
 * a scrolling list of the user's own gems, and supplying drag targets for both directions. The
 * constructor builds both lists, subscribes to GOOD_NUM_CHANGE and publishes itself as the static
 * instance. setUI must run next: it binds the root, builds the lists, adds the single put-off area
 * and fills the user gems. setHeroPart then fills the slots, and putOnGemTargetList rebuilds its
 * answer on each read.
 */
using static CfgManager;
using old;
using System;
using System.Collections.Generic;
using UnityEngine;

class EmbedUI
{

    /// <summary>
    /// One slot widget per entry of the current hero part's stoneList, filled by setHeroPart.
    /// </summary>
    FixedList<ItemGemStone, CfgGemStone> gemStoneList;

    /// <summary>
    /// Reloaded from the user model's gem list by setUI and on every GOOD_NUM_CHANGE event.
    /// </summary>
    ScrollViewList<ItemGemStoneNum, UserModel.SysGood> userGemStoneList;

    List<IDragTarget> _putOffGemTargetList;

    public List<IDragTarget> putOnGemTargetList
    {
        get
        {
            // The same list object is cleared and refilled on every read, so an earlier result
            // changes too. Slot index i is hole number i+1, and locked holes are skipped: four
            // slots with hole 2 locked give slots 0, 2 and 3. It reads instance.heroPart, so
            // setHeroPart must have run first.
            _putOnGemTargetList.Clear();
            int count = gemStoneList.itemList.Count;
            for (int i = 0; i < count; i++)
            {
                if(GameManager.instance.userModel.isGemstoneHoleLock(i+1,instance.heroPart.part))
                {
                    continue;
                }
                _putOnGemTargetList.Add(gemStoneList.itemList[i] as IDragTarget);
            }
            return _putOnGemTargetList;
        }
    }

    public List<IDragTarget> putOffGemTargetList
    {
        get
        {
            return _putOffGemTargetList;
        }
    }

    private List<IDragTarget> _putOnGemTargetList = new List<IDragTarget>();


    Transform ui;

    public EmbedUI()
    {
        gemStoneList = new FixedList<ItemGemStone, CfgGemStone>();
        userGemStoneList = new ScrollViewList<ItemGemStoneNum, UserModel.SysGood>();
        EventsMgr.instance.AttachEvent(GameEvents.GOOD_NUM_CHANGE, onGoodNumChange);
        _instance = this;
    }

    static EmbedUI _instance = null;

    public static EmbedUI instance
    {
        get
        {
            return _instance;
        }
    }

    public void SetActive(bool value)
    {
        ui.gameObject.SetActive(value);
    }

    public void setUI(Transform transform)
    {
        ui = transform;
        gemStoneList.createList(ui, "ItemStone", false);
        userGemStoneList.init(ui, "Scroll View", "ItemStoneNum");
        // The root needs an "ImageSelected" child; each setUI call adds another GemPutOffArea
        // component to it.
        GemPutOffArea area = ui.Find("ImageSelected").gameObject.AddComponent<GemPutOffArea>();
        area.initComponent();
        _putOffGemTargetList = new List<IDragTarget>();
        _putOffGemTargetList.Add(area);

        refreshUserGemStone();
    }

    void onGoodNumChange(System.Object data)
    {
        refreshUserGemStone();
    }
    
    private UserModel.SysHeroPart _heroPart;
    public UserModel.SysHeroPart heroPart
    {
        get
        {
            return _heroPart;
        }
    }
    public void setHeroPart(UserModel.SysHeroPart heroPart)
    {
        _heroPart = heroPart;
        gemStoneList.setData(heroPart.stoneList, null);
    }

    void refreshUserGemStone()
    {
        userGemStoneList.setData(GameManager.instance.userModel.gemStoneList);
    }
}
