/*
 * Drives one combatant card in an auto-battle. It binds its child UI widgets, loads base
 * attributes from the player, another player, a friend or an NPC/boss config, and runs a coroutine
 * that attacks on a timer until the round ends. Final stats are base values plus the totals of two
 * temporary buff dictionaries, recomputed on every read, so buffs take effect at once. Each attack
 * either rolls a configured skill, which calls back into the public damage, debuff and buff
 * methods, or computes a normal hit that ends in the target's hurt methods and deductDamage.
 * initComponent must run before any set method.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using static CfgManager;

public class BattleItemLogic : MonoBehaviour
{
    /// <summary>
    /// Widget references stay null until initComponent looks them up by child name, so every UI
    /// method depends on that call having run.
    /// </summary>
    RawImage ImageColor;
    Image ImageNpc;
    Text TextName;
    Image ImageLoading;
    Text TextBlood;
    Text TextDebuff;
    Text TextBuff;
    /// <summary>
    /// Four anchor slots on the card. posDic maps indices 0-3 to them so damage popups appear at
    /// the slot matching the attacker's battle position, and pos0 also serves as the anchor for
    /// skill, upgrade and lifesteal effects.
    /// </summary>
    RectTransform pos0;
    RectTransform pos1;
    RectTransform pos2;
    RectTransform pos3;
    Text TextDie;
    /// <summary>
    /// Shared anchors for effects that hit a whole side, passed in by the owner rather than found
    /// under this card.
    /// </summary>
    RectTransform _targetAllEffectPos;
    RectTransform _friendAllEffectPos;

    public RectTransform targetAllEffectPos{get{return _targetAllEffectPos;}}
    public RectTransform friendAllEffectPos{get{return _friendAllEffectPos;}}
    public RectTransform skillEffectPos{get{return pos0;}}

    /// <summary>
    /// Skills this item may auto-cast, taken from whichever source its set method used;
    /// attackNormal treats null as zero skills.
    /// </summary>
    protected List<CfgSkillRelease> _skillList = null;
    /// <summary>
    /// Current HP. refreshBlood keeps it within 0..finalMaxHp, and isDie reads it as dead at zero
    /// or below.
    /// </summary>
    protected int _curHp;
    /// <summary>
    /// Battle position index set by initPos. It picks this item's target through getTargetOfNpc and
    /// is passed as targetPos so popups on the victim use the matching posDic slot.
    /// </summary>
    int pos;

    /// <summary>
    /// Filled once in initComponent. A targetPos outside 0-3 makes the popup methods fall back to
    /// the card's local origin.
    /// </summary>
    Dictionary<int, RectTransform> posDic = new Dictionary<int, RectTransform>();

    protected BattleLogic battleLogic;

    List<BattlePetLogic> _petList;

    /// <summary>
    /// Item kinds. isNpcSide groups NPC, boss and another-player against player and friend; thief
    /// is not used by any branch here.
    /// </summary>
    public const int ITEM_TYPE_NPC = 1;
    public const int ITEM_TYPE_BOSS = 2;
    public const int ITEM_TYPE_PLAYER = 3;
    public const int ITEM_TYPE_FRIEND = 4;
    public const int ITEM_TYPE_THIEF = 5;
    public const int ITEM_TYPE_ANOTHER_PLAYER = 6;

    /// <summary>
    /// Must be set before setBattleItem runs, because it chooses between bossCard and npcCard from
    /// this value.
    /// </summary>
    protected int itemType = ITEM_TYPE_NPC;

    Vector3 vec = Vector3.one;

    /// <summary>
    /// Must run before any set method: it caches widgets, fills posDic, records _oriPos for
    /// initCard and the shake reset, and subscribes the event handlers that OnDestroy unsubscribes.
    /// </summary>
    public void initComponent(RectTransform allTargetEffectPos, RectTransform allFriendEffectPos)
    {
        _targetAllEffectPos = allTargetEffectPos;
        _friendAllEffectPos = allFriendEffectPos;
        ImageColor = transform.Find("ImageColor").GetComponent<RawImage>();
        ImageNpc = transform.Find("ImageNpc").GetComponent<Image>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        TextBlood = transform.Find("TextBlood").GetComponent<Text>();
        TextDebuff = transform.Find("TextDebuff").GetComponent<Text>();
        TextBuff = transform.Find("TextBuff").GetComponent<Text>();
        ImageLoading = transform.Find("ImageLoading").GetComponent<Image>();
        TextDie = transform.Find("TextDie").GetComponent<Text>();
        pos0 = transform.Find("pos0").GetComponent<RectTransform>();
        pos1 = transform.Find("pos1").GetComponent<RectTransform>();
        pos2 = transform.Find("pos2").GetComponent<RectTransform>();
        pos3 = transform.Find("pos3").GetComponent<RectTransform>();
        posDic[0] = pos0;
        posDic[1] = pos1;
        posDic[2] = pos2;
        posDic[3] = pos3;

        // Buff texts start blank until the first refreshBuffDebuff call rebuilds them.
        TextDebuff.text = string.Empty;
        TextBuff.text = string.Empty;
        // The resting world position. initCard snaps the card back to it and each shake restores
        // to it, so it has to be captured before any movement.
        _oriPos = transform.position;

        // Every card subscribes to all of these, and each handler then filters by its own item
        // type, so only the matching card reacts.
        EventsMgr.instance.AttachEvent(GameEvents.HERO_ATTRI_CHANGE, onHeroAttriChange);
        EventsMgr.instance.AttachEvent(GameEvents.ROLE_RELEASE_SKILL, onRoleReleaseSkill);
        EventsMgr.instance.AttachEvent(GameEvents.NPC_RELEASE_SKILL, onNpcReleaseSkill);
        EventsMgr.instance.AttachEvent(GameEvents.USER_LEVEL_UPGRADE, onUserLevelUpgrade);
        EventsMgr.instance.AttachEvent(GameEvents.ROLE_USE_GOOD_SKILL, onRoleUseGoodSkill);
        //回合结束
        EventsMgr.instance.AttachEvent(GameEvents.BATTLE_ROUND_FINISH, onBattleRoundFinish);
    }

    /// <summary>
    /// At round end all clearable buff components and temporary values are removed and the attack
    /// loop stops; a set method must call startAttack again for the next round.
    /// </summary>
    void onBattleRoundFinish(object data)
    {
        clearFuncScript();
        stopAttack();
    }

    /// <summary>
    /// Levelling up refills the player's HP to the current maximum and plays the upgrade effect at
    /// pos0.
    /// </summary>
    void onUserLevelUpgrade(object data)
    {
        if(isPlayer)
        {
            // finalMaxHp is read after any attribute refresh, so a level-up that raised max HP is
            // reflected in the refill.
            _curHp = finalMaxHp;
            refreshBlood();
            EffectPlayer.instance.playUpgradeEffect(pos0);
        }
    }

    void onHeroAttriChange(object data)
    {
        if(isPlayer)
        {
            refreshRoleAttri();
        }
    }

    /// <summary>
    /// Event data must be a boxed int skill id; another type makes the cast throw.
    /// </summary>
    void onRoleReleaseSkill(object data)
    {
        if(isPlayer)
        {
            int cfgSkillId = (int)data;
            releaseSkill(cfgSkillId);
        }
    }

    /// <summary>
    /// Although the event is named for NPCs, only the other-player card responds to it, casting the
    /// skill as itself.
    /// </summary>
    void onNpcReleaseSkill(object data)
    {
        if(isAnotherPlayer)
        {
            int cfgSkillId = (int)data;
            releaseSkill(cfgSkillId);
        }
    }

    /// <summary>
    /// Expects an int[] of at least two items: index 0 is the skill id, and index 1 equal to 0
    /// means this card is the caster, anything else means the opponent is.
    /// </summary>
    void onRoleUseGoodSkill(object data)
    {
        if(isPlayer)
        {
            // A null or wrong-typed payload gives param null, and indexing it then throws.
            int[] param = data as int[];
            BattleSkill battleSkill = new BattleSkill();
            battleSkill.cfgSkillId = param[0];
            battleSkill.level = 1;
            battleSkill.itemLogic = this;
            //true 我自己是释放者
            //false npc是释放者
            battleSkill.relase(0 == param[1]);
        }
    }

    /// <summary>
    /// Builds a level-1 skill bound to this card and casts it with this card as the caster. Used by
    /// the event handlers and by the auto-cast roll in attackNormal.
    /// </summary>
    void releaseSkill(int cfgSkillId)
    {
        BattleSkill battleSkill = new BattleSkill();
        battleSkill.cfgSkillId = cfgSkillId;
        battleSkill.level = 1;
        battleSkill.itemLogic = this;
        //true 我自己是释放者
        //false npc是释放者
        battleSkill.relase(true);
    }

    /// <summary>
    /// Running totals per attribute id for clearable temporary effects; clearFuncScript empties
    /// this one.
    /// </summary>
    Dictionary<int, int> tmpAttriBuffDic = new Dictionary<int, int>();
    /// <summary>
    /// Running totals for effects added through addTmpGoodAttriBuff. clearFuncScript leaves this
    /// one alone, so these survive round ends and deaths.
    /// </summary>
    Dictionary<int, int> tmpGoodAttriBuffDic = new Dictionary<int, int>();
    /// <summary>
    /// Base attributes written by the source's setBattleAttri after a Clear. It also stores the
    /// packed per-skill and low-HP bonus ids read by the getDynamic helpers.
    /// </summary>
    protected Dictionary<int, int> baseAttriDic = new Dictionary<int, int>();

    /// <summary>
    /// Sprite path loaded by initCard only when resetImage is true.
    /// </summary>
    string card = string.Empty;
    protected string cardName = string.Empty;

    /// <summary>
    /// Rebuilds both labels from scratch: each attribute with a positive total goes to the buff
    /// text and each negative total to the debuff text, while zero totals are left out. Ids with no
    /// config get a fallback label plus the id and never show an arrow.
    /// </summary>
    void refreshBuffDebuff()
    {
        string buff = string.Empty;
        string debuff = string.Empty;
        CfgHeroAttri cfg = null;
        string name = string.Empty;
        foreach (KeyValuePair<int, int> kv in tmpAttriBuffDic)
        {
            cfg = GameManager.instance.cfgManager.getCfgHeroAttri(kv.Key);
            if(cfg == null)
            {
                name = "未知" + kv.Key;
            }
            else
            {
                name = cfg.name;
            }
            // The arrow depends on the config flag, so an attribute can be listed without a
            // direction marker.
            bool showArrow = cfg != null && cfg.isShowArrow;
            if (kv.Value > 0)
            {
                buff += name + (showArrow ? "↑ " : " ");
            }
            else if(kv.Value < 0)
            {
                debuff += name + (showArrow ? "↓ " : " ");
            }
        }

        // Same pass over the non-clearable totals; an id present in both dictionaries is listed
        // once from each.
        foreach (KeyValuePair<int, int> kv in tmpGoodAttriBuffDic)
        {
            cfg = GameManager.instance.cfgManager.getCfgHeroAttri(kv.Key);
            if (cfg == null)
            {
                name = "未知" + kv.Key;
            }
            else
            {
                name = cfg.name;
            }
            bool showArrow = cfg != null && cfg.isShowArrow;
            if (kv.Value > 0)
            {
                buff += name + (showArrow ? "↑ " : " ");
            }
            else if (kv.Value < 0)
            {
                debuff += name + (showArrow ? "↓ " : " ");
            }
        }

        // Both labels are replaced in full, so a stale entry cannot remain after its total returns
        // to zero.
        TextBuff.text = buff;
        TextDebuff.text = debuff;
    }

    #region battle attribute

    /// <summary>
    /// Missing ids read as 0, which the final* properties and the packed getDynamic lookups rely
    /// on.
    /// </summary>
    public int getBaseAttriValue(int attriId)
    {
        if(baseAttriDic.ContainsKey(attriId))
        {
            return baseAttriDic[attriId];
        }
        return 0;
    }

    /// <summary>
    /// The out parameters return what addTmpAttri produced for an HP-cap cut (the clipped amount
    /// and a callback that restores it), both null otherwise. The label is refreshed afterwards.
    /// </summary>
    public void addTmpAttriBuff(int attriId, int value, out object extraParams, out ExtraCallback callback)
    {
        addTmpAttri(attriId, value,out extraParams,out callback, tmpAttriBuffDic);
        refreshBuffDebuff();
    }

    public void removeTmpAttriBuff(int attriId, int value)
    {
        removeTmpAttri(attriId, value, tmpAttriBuffDic);
        refreshBuffDebuff();
    }

    /// <summary>
    /// Same as addTmpAttriBuff but writes into the non-clearable dictionary.
    /// </summary>
    public void addTmpGoodAttriBuff(int attriId, int value, out object extraParams, out ExtraCallback callback)
    {
        addTmpAttri(attriId, value, out extraParams, out callback, tmpGoodAttriBuffDic);
        refreshBuffDebuff();
    }

    public void removeTmpGoodAttriBuff(int attriId, int value)
    {
        removeTmpAttri(attriId, value, tmpGoodAttriBuffDic);
        refreshBuffDebuff();
    }

    /// <summary>
    /// Adds value to the running total for attriId in the given dictionary, creating the entry on
    /// first use, so stacked effects on one attribute sum.
    /// </summary>
    void addTmpAttri(int attriId, int value, out object extraParams, out ExtraCallback callback, Dictionary<int, int> tmpAttriDic)
    {
        extraParams = null;
        callback = null;
        // While immune, changes to ids 1000 and 1001 (which isComa and isSilent read) are dropped
        // before touching the dictionary, and both outs stay null.
        if(isImmune)//免疫，生命变化和攻击变化无法影响目标
        {
            if(attriId == 1000 || attriId == 1001)
            {
                return;
            }
        }
        // Totals are per attribute, not per effect, so removal later has to subtract the same
        // value.
        if (tmpAttriDic.ContainsKey(attriId))
        {
            tmpAttriDic[attriId] += value;
        }
        else
        {
            tmpAttriDic.Add(attriId, value);
        }
        // Attribute 3 is the one finalMaxHp reads, so the HP bar needs redrawing after it changes.
        if(attriId == 3)//血上限增加或者减少
        {
            // If the cap falls below current HP, the excess is clipped and handed back. For
            // example current 800 with the cap dropping to 500 gives extraParams 300, _curHp 500,
            // and callback addBackCurHp.
            if(finalMaxHp < _curHp)//血上限小于当前血量
            {
                extraParams = (_curHp - finalMaxHp);
                _curHp = finalMaxHp;
                callback = addBackCurHp;
            }
            refreshBlood();
        }
    }

    /// <summary>
    /// Reverses addTmpAttri for one id; an id never added is ignored. Entries that reach zero stay
    /// in the dictionary with value 0.
    /// </summary>
    void removeTmpAttri(int attriId, int value, Dictionary<int, int> tmpAttriDic)
    {
        if (tmpAttriDic.ContainsKey(attriId))
        {
            tmpAttriDic[attriId] -= value;
            // Removal subtracts the value back out, so a debuff still active on the same
            // attribute keeps its negative share.

            if (attriId == 3)//血上限增加或者减少
            {
                refreshBlood();
            }
        }
        else
        {
            //没有添加过，应该不会走到这一步
        }
    }

    /// <summary>
    /// Restores HP clipped by a cap reduction. refreshBlood then clamps again, so with the earlier
    /// 300 clipped and the cap back at 1000, HP goes 500 to 800; if the cap is still 500 it stays
    /// at 500.
    /// </summary>
    void addBackCurHp(object extraParams)
    {
        _curHp += (int)extraParams;
        refreshBlood();
    }

    /// <summary>
    /// Attack, defence and max HP never drop below 1, which keeps the HP ratio and damage formula
    /// denominators positive.
    /// </summary>
    public int finalAp
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(1), 1);
        }
    }

    public int finalDp
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(2), 1);
        }
    }

    public int finalMaxHp
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(3), 1);
        }
    }

    const float SP_FACTOR = 0.001f;
    /// <summary>
    /// Seconds between attack ticks. A temporary value on attribute 4 is subtracted from base, so a
    /// positive buff shortens the wait: base 1500 gives 1.5 s, with +500 buffed it gives 1.0 s, and
    /// the result never goes below 0.2 s.
    /// </summary>
    public float finalSp
    {
        get
        {
            return Mathf.Max(getFinalAttriValueBySub(4) * SP_FACTOR, 0.2f);
        }
    }

    /// <summary>
    /// Rate and percent-style attributes are in ten-thousandths (10000 = 100%) and are floored at
    /// 0.
    /// </summary>
    public int finalCritRate
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(5), 0);
        }
    }

    public int finalCritFactor
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(6), 0);
        }
    }

    int finalDamageAdded
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(7), 0);
        }
    }

    public int finalDamageMinu
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(8), 0);
        }
    }

    public int finalSuckBlood
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(9), 0);
        }
    }

    public int finalRebound
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(10), 0);
        }
    }

    int finalSkillDamageAdded
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(14), 0);
        }
    }
    int finalAtferCritAdded
    {
        get
        {
            return Mathf.Max(getFinalAttriValue(18), 0);
        }
    }

    /// <summary>
    /// Status flags are read from the summed value: coma and silence are active when the total is
    /// negative, invulnerable and immune when it is positive.
    /// </summary>
    public bool isComa
    {
        get
        {
            return getFinalAttriValue(1000) < 0;
        }
    }

    public bool isSilent
    {
        get
        {
            return getFinalAttriValue(1001) < 0;
        }
    }

    public bool isInvulnerable
    {
        get
        {
            return getFinalAttriValue(1002) > 0;
        }
    }

    public bool isImmune
    {
        get
        {
            return getFinalAttriValue(1003) > 0;
        }
    }

    /// <summary>
    /// Packed per-skill bonus ids: skillId * 10000 + pos * 100 + kind. For example skill 12 in slot
    /// 3 reads 120301 for extra value, 120302 for duration rate and 120304 for the HP-cost bonus;
    /// anything not configured reads 0.
    /// </summary>
    int getDynamicSkillAttriBuff(int skillId, int pos)
    {
        int attriId = skillId * 10000 + pos * 100 + 1;
        return getBaseAttriValue(attriId);
    }

    /// <summary>
    /// Returns the extra duration, not a total: rate is in ten-thousandths, so base 5 with rate
    /// 2000 gives 1.0 to add.
    /// </summary>
    float getDynamicSkillBuffDuration(int skillId, int pos, int baseDuration)
    {
        int rate = getDynamicSkillBuffDurationRate(skillId, pos);
        return baseDuration * (rate * 0.0001f);
    }

    int getDynamicSkillBuffDurationRate(int skillId, int pos)
    {
        int attriId = skillId * 10000 + pos * 100 + 2;
        return getBaseAttriValue(attriId);
    }

    int getDynamicSkillReduceHpAddDamage(int skillId, int pos)
    {
        int attriId = skillId * 10000 + pos * 100 + 4;
        return getBaseAttriValue(attriId);
    }

    /// <summary>
    /// Low-HP bonuses live at 1000000 + type; callers use type 1 for crit rate and type 2 for
    /// damage.
    /// </summary>
    int getDynamicHpLessAttriAdd(int type)
    {
        int attriId = 1000000 + type;
        return getBaseAttriValue(attriId);
    }

    /// <summary>
    /// Base plus both temporary totals, with no clamping; the final* properties apply their own
    /// floors.
    /// </summary>
    int getFinalAttriValue(int attriId)
    {
        return getBaseAttriValue(attriId) + getTmpAttriValue(attriId);
    }

    /// <summary>
    /// Base minus temporary totals; only attack speed reads through this, so its buffs work in
    /// reverse.
    /// </summary>
    int getFinalAttriValueBySub(int attriId)
    {
        return getBaseAttriValue(attriId) - getTmpAttriValue(attriId);
    }

    /// <summary>
    /// Sums the attribute's entries from both temporary dictionaries, treating a missing entry as
    /// 0.
    /// </summary>
    int getTmpAttriValue(int attriId)
    {
        int extraValue = 0;
        if (tmpAttriBuffDic.ContainsKey(attriId))
        {
            extraValue += tmpAttriBuffDic[attriId];
        }
        if (tmpGoodAttriBuffDic.ContainsKey(attriId))
        {
            extraValue += tmpGoodAttriBuffDic[attriId];
        }

        return extraValue;
    }
    #endregion

    #region battle set

    /// <summary>
    /// Must be set before combat so curTarget and popup placement use the right slot.
    /// </summary>
    public void initPos(int pos)
    {
        this.pos = pos;
    }

    /// <summary>
    /// itemType is set before setBattleItem because setBattleItem picks the sprite path from it.
    /// </summary>
    public void setNpc(BattleLogic battleLogic, CfgBattleItem npc)
    {
        this.battleLogic = battleLogic;
        itemType = ITEM_TYPE_NPC;//普通Npc
        setBattleItem(npc);
    }

    public void setBoss(BattleLogic battleLogic, CfgBattleItem boss)
    {
        this.battleLogic = battleLogic;
        itemType = ITEM_TYPE_BOSS;//BossNpc
        setBattleItem(boss);
    }

    /// <summary>
    /// A null playerData hides the card, clears effects and stops attacking, leaving it invalid as
    /// a target.
    /// </summary>
    public void setAnotherPlayer(BattleLogic battleLogic, BattlePlayerData playerData)
    {
        this.battleLogic = battleLogic;
        itemType = ITEM_TYPE_ANOTHER_PLAYER;//别人
        // Hiding the object makes isValid false, so attackers skip it.
        this.gameObject.SetActive(null != playerData);
        // Effects are cleared before the attribute reload so leftover clearable buffs from the
        // previous occupant don't count in the new finalMaxHp.
        clearFuncScript();
        if(playerData == null)
        {
            stopAttack();
            return;
        }
        // Loads base attributes, then HP starts full at the derived cap.
        refreshPlayerAttri(playerData);
        _skillList = playerData.autoSkillList;
        _curHp = finalMaxHp;
        card = "assets/images/npc/monster_10001.png";
        cardName = playerData.name;
        //初始化形象
        initCard(false);
        startAttack();
    }

    /// <summary>
    /// Unlike the other set methods there is no null path: the card always activates its attack
    /// loop from the current user model.
    /// </summary>
    public void setPlayer(BattleLogic battleLogic)
    {
        this.battleLogic = battleLogic;
        itemType = ITEM_TYPE_PLAYER;//主角
        clearFuncScript();
        refreshRoleAttri();
        // Player and other-player cards pass false to initCard, so the sprite already on ImageNpc
        // is kept and the card path is not loaded.
        _skillList = GameManager.instance.userModel.role.autoSkillList;
        _curHp = finalMaxHp;
        card = "assets/images/npc/monster_10001.png";
        cardName = GameManager.instance.userModel.name;
        //初始化形象
        initCard(false);
        startAttack();
    }

    /// <summary>
    /// A null list is replaced by an empty one so petAttack has nothing to loop over.
    /// </summary>
    public void setPetList(List<BattlePetLogic> petList)
    {
        _petList = petList;
        if(null == _petList)
        {
            _petList = new List<BattlePetLogic>();
        }
    }

    /// <summary>
    /// Forwards the final post-mitigation damage of each hit to every pet, including 0 when the
    /// target was invulnerable.
    /// </summary>
    public void petAttack(BattleItemLogic target, long damage)
    {
        if(null == _petList)
        {
            return;
        }
        int n = _petList.Count;
        BattlePetLogic petLogic = null;
        for(int i = 0; i < n; i++)
        {
            petLogic = _petList[i];
            petLogic.attack(target, damage);
        }
    }

    /// <summary>
    /// Base attributes are rebuilt from scratch, then the bar is redrawn, which clamps current HP
    /// if the new cap is lower.
    /// </summary>
    void refreshRoleAttri()
    {
        baseAttriDic.Clear();
        GameManager.instance.userModel.role.setBattleAttri(baseAttriDic);
        refreshBlood();
    }

    void refreshPlayerAttri(BattlePlayerData playerData)
    {
        baseAttriDic.Clear();
        playerData.setBattleAttri(baseAttriDic);
        refreshBlood();
    }

    /// <summary>
    /// Friends go through the same null, clear and reload sequence as NPCs but use a fixed card
    /// path and label and reload the sprite.
    /// </summary>
    public void setFriend(BattleLogic battleLogic, CfgBattleItem friend)
    {
        this.battleLogic = battleLogic;
        itemType = ITEM_TYPE_FRIEND;
        clearFuncScript();
        this.gameObject.SetActive(null != friend);
        if (friend == null)
        {
            stopAttack();
            return;
        }
        // Friends load their base attributes and skills from their config.
        baseAttriDic.Clear();
        friend.setBattleAttri(baseAttriDic);
        _skillList = friend.skillList;
        _curHp = finalMaxHp;
        card = "assets/images/npc/monster_10001.png";
        cardName = "Friend";
        //初始化形象
        initCard(true);
        startAttack();
    }

    /// <summary>
    /// Shared loader for NPC, boss and friend configs: shows or hides the card, clears effects,
    /// loads attributes and skills, sets full HP and starts attacking. With a null item it hides
    /// the card and stops.
    /// </summary>
    void setBattleItem(CfgBattleItem item)
    {
        this.gameObject.SetActive(null != item);
        clearFuncScript();
        if(item == null)
        {
            stopAttack();
            return;
        }
        // HP must be set after the attributes load, because finalMaxHp reads them.
        baseAttriDic.Clear();
        item.setBattleAttri(baseAttriDic);
        _curHp = finalMaxHp;
        _skillList = item.skillList;

        // Only boss and NPC types assign card here; any other type keeps the previous path.
        if(isBoss)
        {
            card = item.bossCard;
        }
        else if(isNpc)
        {
            card = item.npcCard;
        }

        cardName = item.name;

        //初始化形象
        initCard(true);

        startAttack();
    }

    /// <summary>
    /// Destroys every SysDurationClearFunc component on this object and empties the clearable
    /// dictionary, then refreshes the labels. The good-buff dictionary is left as it is.
    /// </summary>
    protected void clearFuncScript()
    {
        SysDurationClearFunc[] funcArr = this.gameObject.GetComponents<SysDurationClearFunc>();
        if(funcArr != null)
        {
            for(int i = 0, n = funcArr.Length; i < n; i++)
            {
                Destroy(funcArr[i]);
            }
        }
        // The dictionary is wiped directly rather than unwound entry by entry, so all clearable
        // temporary stats drop to zero at once.
        tmpAttriBuffDic.Clear();
        refreshBuffDebuff();
    }

    /// <summary>
    /// Targets are only attacked while active, and the set methods deactivate the object when given
    /// no data.
    /// </summary>
    public bool isValid
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Restores the living appearance: resting position, name, hidden death marker and normal
    /// material, then a bar redraw.
    /// </summary>
    protected void initCard(bool resetImage = true)
    {
        //替换形象
        if(resetImage)
        {
            // Loads the sprite synchronously by path from the bundle.
            ImageNpc.sprite = AssetsManager.instance.getSprite("npc.bundle", card);
        }
        // Undoes any offset a shake left behind when a card is reused.
        transform.position = _oriPos;
        //姓名
        TextName.text = cardName;
        TextDie.gameObject.SetActive(false);
        ImageNpc.material = null;
        refreshBlood();
    }

    /// <summary>
    /// Clamps HP into 0..finalMaxHp and redraws the fill and the "cur/max" text; going below zero
    /// also shows the death marker and the grey material.
    /// </summary>
    void refreshBlood()
    {
        if (_curHp < 0)
        {
            _curHp = 0;
            TextDie.gameObject.SetActive(true);
            ImageNpc.material = Main.instance.spriteGrayMaterial;
        }
        if (_curHp > finalMaxHp)
        {
            _curHp = finalMaxHp;
        }
        // finalMaxHp is at least 1, so the ratio can't divide by zero; 250 of 1000 gives a fill of
        // 0.25.
        ImageLoading.fillAmount = (float)_curHp / finalMaxHp;
        TextBlood.text = _curHp + "/" + finalMaxHp;
    }

    #endregion

    public bool isFriend
    {
        get
        {
            return ITEM_TYPE_FRIEND == itemType;
        }
    }

    public bool isNpc
    {
        get
        {
            return ITEM_TYPE_NPC == itemType;
        }
    }

    public bool isPlayer
    {
        get
        {
            return ITEM_TYPE_PLAYER == itemType;
        }
    }

    public bool isBoss
    {
        get
        {
            return ITEM_TYPE_BOSS == itemType;
        }
    }

    public bool isAnotherPlayer
    {
        get
        {
            return ITEM_TYPE_ANOTHER_PLAYER == itemType;
        }
    }

    #region battle logic

    /// <summary>
    /// Handle of the running attack loop, held so it can be stopped before a new one starts.
    /// </summary>
    Coroutine battleCoroutine;

    /// <summary>
    /// Any running loop is stopped first so a reloaded card never has two attack loops ticking.
    /// </summary>
    void startAttack()
    {
        if(null != battleCoroutine)
        {
            StopCoroutine(battleCoroutine);
            battleCoroutine = null;
        }
        battleCoroutine = StartCoroutine(playBattle());
    }

    protected void stopAttack()
    {
        if(null != battleCoroutine)
        {
            StopCoroutine(battleCoroutine);
            battleCoroutine = null;
        }
    }

    /// <summary>
    /// Another player fights on the NPC side; player and friend form the other side.
    /// </summary>
    bool isNpcSide
    {
        get
        {
            return isBoss || isNpc || isAnotherPlayer;
        }
    }

    /// <summary>
    /// NPC-side attackers ask the battle for a target by their own position; player-side attackers
    /// all use one shared player target.
    /// </summary>
    BattleItemLogic curTarget
    {
        get
        {
            BattleItemLogic target = null;
            if(isNpcSide)
            {
                target = battleLogic.getTargetOfNpc(pos);
            }
            else
            {
                target = battleLogic.getTargetOfPlayer();
            }
            return target;
        }
    }

    /// <summary>
    /// The whole opposing side, used by group damage and group debuffs.
    /// </summary>
    List<BattleItemLogic> curTargetList
    {
        get
        {
            if (isNpcSide)
            {
                return battleLogic.playerSideItemList;
            }
            return battleLogic.npcSideItemList;
        }
    }

    /// <summary>
    /// This item's own side, including itself, used by group buffs.
    /// </summary>
    List<BattleItemLogic> myFriendList
    {
        get
        {
            if (isNpcSide)
            {
                return battleLogic.npcSideItemList;
            }
            return battleLogic.playerSideItemList;
        }
    }

    /// <summary>
    /// Loops forever until stopped. finalSp is read at each wait, so speed buffs take effect from
    /// the next tick.
    /// </summary>
    IEnumerator playBattle()
    {
        BattleItemLogic target = null;
        while (true)
        {
            yield return new WaitForSeconds(finalSp);
            // A dead card keeps ticking but does nothing, so healing it resumes attacks without
            // restarting the loop.
            if(isDie)
            {
                continue;
            }
            // A missing, hidden or dead target just skips this tick.
            target = curTarget;
            if(null != target && target.isValid && !target.isDie)
            {
                attackNormal(target);
            }
        }
    }

    /// <summary>
    /// Coma cancels the whole turn. Unless silenced, it first rolls for an auto-cast skill; if none
    /// is chosen it does a normal hit.
    /// </summary>
    protected void attackNormal(BattleItemLogic target)
    {
        if (isComa)
        {
            return;
        }
        if(!isSilent)
        {
            int skillNum = 0;
            if(_skillList != null)
            {
                skillNum = _skillList.Count;
            }
            int totalRate = 0;
            // Picks a skill by cumulative rate against a roll of 1 to 10000: with rates 2000 and
            // 3000, a roll of 4000 passes the first (2000) and takes the second (5000). If the
            // rates add up to less than the roll, a normal attack follows.
            int random = UnityEngine.Random.Range(1, 10001);
            CfgSkillRelease skillRelease = null;
            for (int i = 0; i < skillNum; i++)
            {
                skillRelease = _skillList[i];
                // Skills marked for click use are skipped and add nothing to the running total.
                if(skillRelease.isClickUse)
                {
                    continue;
                }
                totalRate += skillRelease.rate;
                if(totalRate >= random)
                {
                    //释放技能
                    releaseSkill(_skillList[i].cfgSkillId);
                    return;
                }
            }
        }
        //普通攻击
        //计算伤害
        long damage = 0;
        bool isCrit = false;
        //计算暴击等等
        computeRealDamageOfNormalAttack(target, out damage, out isCrit);
        // damage is already final here, including zero when the target was invulnerable, in which
        // case hurt shows no second popup.
        target.hurt(damage, pos, isCrit);

        EffectPlayer.instance.playNormalAttackEffect(target.pos0);
    }

    /// <summary>
    /// Normal hit pipeline: base damage, percentage bonus, crit, target reduction, invulnerability,
    /// then lifesteal, rebound and pets, all based on the damage value at that point.
    /// </summary>
    void computeRealDamageOfNormalAttack(BattleItemLogic target, out long damage, out bool isCrit)
    {
        //伤害
        damage = getFirstStepDamage(target);
        LogManager.instance.Log("damage:" + damage);
        //增伤
        int newAddValue = finalDamageAdded;
        // HP as a whole percent, rounded up: 301 of 1000 gives 31, compared against config
        // thresholds for the low-HP bonuses.
        int curHpFactor = (int)Mathf.Ceil((float)_curHp / finalMaxHp * 100);
        if(curHpFactor < GameManager.instance.cfgManager.hpLessPercentOfAddDamage)//当前血量小于某一个值
        {
            int addValue = getDynamicHpLessAttriAdd(2);
            if(addValue > 0)
            {
                newAddValue += addValue;
            }
        }
        if (newAddValue > 0)
        {
            // Bonus is additive in ten-thousandths: damage 200 with 2500 gives 200 + 50 = 250.
            damage += (int)Mathf.Ceil(damage * newAddValue * 0.0001f);
        }
        //计算是否暴击
        int critRate = finalCritRate;
        if (curHpFactor < GameManager.instance.cfgManager.hpLessPercentOfAddCritRate)
        {
            int addValue = getDynamicHpLessAttriAdd(1);
            if(addValue > 0)
            {
                critRate += addValue;
            }
        }

        // Roll is 1 to 10000, so a crit rate of 2500 crits on 25% of rolls; the low-HP bonus here
        // adds to the rate.
        isCrit = UnityEngine.Random.Range(1, 10001) <= critRate;
        if (isCrit)
        {
            // Crit replaces damage with damage times the factor in ten-thousandths: 250 with
            // factor 15000 gives 375. A factor of 0 gives 0.
            damage = (int)Mathf.Ceil(damage * finalCritFactor * 0.0001f);
            //触发暴击之后的buff
            addBuffAtferCrit();
        }

        // Target reduction in ten-thousandths: 3000 keeps 70%, and 10000 or more makes the damage
        // 0.
        if(target.finalDamageMinu > 0)
        {
            damage = (int)Mathf.Ceil(damage * Mathf.Max((10000 - target.finalDamageMinu), 0) * 0.0001f);
        }
        // The resist popup shows the amount blocked, then damage becomes 0, so lifesteal, rebound
        // and pets all work from 0.
        if(target.isInvulnerable)
        {
            //无敌状态，不掉血
            target.playInvulnerableBlood(damage, pos);
            damage = 0;
        }
        // Lifesteal and rebound are fractions of the final damage in ten-thousandths: 375 damage
        // with 1000 lifesteal heals 38 after rounding up.
        if(finalSuckBlood > 0)//吸血
        {
            int sb = (int)Mathf.Ceil(damage * finalSuckBlood * 0.0001f);
            suckBlood(sb);
        }
        if(target.finalRebound > 0)//反弹
        {
            int rb = (int)Mathf.Ceil(damage * target.finalRebound * 0.0001f);
            reboundHurt(rb, target.pos);
        }
        //宠物攻击
        petAttack(target, damage);
        
    }

    /// <summary>
    /// Same pipeline as a normal hit, except the skill percent scales base damage first and crit is
    /// decided by the caller, so one roll can apply to many targets.
    /// </summary>
    void computeRealDamageOfDamageSkill(BattleItemLogic target, int percent, out long damage, bool isCrit)
    {
        damage = getFirstStepDamage(target);
        // Skill percent is in ten-thousandths: base 200 at 15000 gives 300.
        damage = (int)Mathf.Ceil(damage * percent * 0.0001f);

        //增伤
        int newAddValue = finalDamageAdded;
        int curHpFactor = (int)Mathf.Ceil((float)_curHp / finalMaxHp * 100);
        if (curHpFactor < GameManager.instance.cfgManager.hpLessPercentOfAddDamage)//当前血量小于某一个值
        {
            int addValue = getDynamicHpLessAttriAdd(2);
            if (addValue > 0)
            {
                newAddValue += addValue;
            }
        }
        if (newAddValue > 0)
        {
            damage += (int)Mathf.Ceil(damage * newAddValue * 0.0001f);
        }
        //暴击计算
        if (isCrit)
        {
            damage = (int)Mathf.Ceil(damage * finalCritFactor * 0.0001f);
        }
        if(target.finalDamageMinu > 0)
        {
            damage = (int)Mathf.Ceil(damage * Mathf.Max((10000 - target.finalDamageMinu), 0) * 0.0001f);
        }
        if(target.isInvulnerable)
        {
            //无敌状态，不掉血
            target.playInvulnerableBlood(damage, pos);
            damage = 0;
            
        }
        if(finalSuckBlood > 0)//吸血
        {
            int sb = (int)Mathf.Ceil(damage * finalSuckBlood * 0.0001f);
            suckBlood(sb);
        }
        if(target.finalRebound > 0)//反弹
        {
            int rb = (int)Mathf.Ceil(damage * target.finalRebound * 0.0001f);
            reboundHurt(rb, target.pos);
        }
        //宠物攻击
        petAttack(target, damage);
    }

    /// <summary>
    /// The crit buff value packs amount and duration: the part above 10000 is the amount and the
    /// last four digits are the duration, so 500030 gives 50 and 30. It is applied as a flat change
    /// to attribute 7, which finalDamageAdded reads.
    /// </summary>
    void addBuffAtferCrit()
    {
        int buffId = finalAtferCritAdded;
        if(buffId == 0)
        {
            return;
        }
        int addValue = (int)(buffId / 10000);
        //后4位为持续时间
        int duration = (int)(buffId % 10000);
        addBuffFunc(7, false, addValue, duration);
    }

    /// <summary>
    /// Sums six ratio terms of the form a*a/(a+d) in long arithmetic, so each quotient truncates
    /// before Mathf.Ceil. With ap 100 against dp 50 the first term is 10000/150 = 66, and zero
    /// secondary stats add nothing.
    /// </summary>
    long getFirstStepDamage(BattleItemLogic target)
    {
        long apAttri = finalAp;
        long dpAttri = target.finalDp;

        // Attacker secondary stats are floored at 0, defender ones at 1, so every denominator is
        // at least 1 even when both sides have none.
        long realCorpsPowerAttri = Mathf.Max(getFinalAttriValue(105), 0);

        long realStrengthAttri = Mathf.Max(getFinalAttriValue(101), 0);
        long realAgileAttri = Mathf.Max(getFinalAttriValue(102), 0);
        long realConstitutionAttri = Mathf.Max(getFinalAttriValue(104), 0);
        long realIntelligenceAttri = Mathf.Max(getFinalAttriValue(103), 0);

        long targetRealCPDef = Mathf.Max(target.getFinalAttriValue(205), 1);

        long targetRealStrDef = Mathf.Max(target.getFinalAttriValue(201), 1);
        long targetRealAgiDef = Mathf.Max(target.getFinalAttriValue(202), 1);
        long targetRealConstDef = Mathf.Max(target.getFinalAttriValue(204), 1);
        long targetRealIntDef = Mathf.Max(target.getFinalAttriValue(203), 1);
        LogManager.instance.Log("targetDp:" + dpAttri);
        LogManager.instance.Log("Mathf.Ceil(ap * ap / (ap + targetDp):" + Mathf.Ceil(apAttri * apAttri / (apAttri + dpAttri)));
        // A zero attacker stat contributes 0 / defence = 0 instead of dividing by zero.
        return (long)Mathf.Ceil(apAttri * apAttri / (apAttri + dpAttri)
            + realCorpsPowerAttri * realCorpsPowerAttri / (realCorpsPowerAttri + targetRealCPDef)
            + realStrengthAttri * realStrengthAttri / (realStrengthAttri + targetRealStrDef)
            + realAgileAttri * realAgileAttri / (realAgileAttri + targetRealAgiDef)
            + realConstitutionAttri * realConstitutionAttri / (realConstitutionAttri + targetRealConstDef)
            + realIntelligenceAttri * realIntelligenceAttri / (realIntelligenceAttri + targetRealIntDef));
    }

    /// <summary>
    /// Heals without reviving checks, then shows the heal popup at pos0.
    /// </summary>
    void suckBlood(int bloodAdded)
    {
        _curHp += bloodAdded;
        refreshBlood();

        GameObject blood = GameObject.Instantiate(Main.instance.bloodPrefab);
        BloodLogic bloodLogic = blood.AddComponent<BloodLogic>();
        bloodLogic.setMsg("吸血 +" + bloodAdded, 0f);
        // The popup is parented here only to take the local anchor position and cancel this card's
        // scale, then moved to the main UI so it outlives card movement.
        blood.transform.SetParent(transform);
        blood.transform.localPosition = pos0.localPosition;
        blood.transform.localScale = new Vector3(1f/transform.localScale.x, 1f/transform.localScale.y, 1f/transform.localScale.z);

        blood.transform.SetParent(GameManager.instance.viewManager.gameMainUI.transform);
    }

    /// <summary>
    /// Group damage skill: builds the final percent, may pay HP for more damage, rolls crit once
    /// for everyone, then damages each live opponent at once or over time.
    /// </summary>
    public void attackGroupDamageFunc(int percent, int duration, int skillId, int pos)
    {
        //增伤
        if(percent > 0 && finalSkillDamageAdded > 0)
        {
            percent += finalSkillDamageAdded;
        }
        //附加动态增加攻击的技能
        int extraValue = getDynamicSkillAttriBuff(skillId, pos);
        if(extraValue > 0)
        {
            percent += extraValue;
        }

        // A zero percent after bonuses means the skill does no damage, so nothing is rolled or
        // applied.
        if(percent == 0)
        {
            return;
        }

        int skillReduceHpAttriValue = getDynamicSkillReduceHpAddDamage(skillId, pos);
        // HP cost and bonus are packed as cost * 100000 + percent: 20001500 means pay 200 HP for
        // +1500. It is only paid while current HP is above the cost, so the payment can't kill.
        if(skillReduceHpAttriValue > 0)
        {
            //消耗的血量
            int reduceValue = (int)(skillReduceHpAttriValue / 100000);
            if(_curHp > reduceValue)
            {
                //增加的伤害比例
                int realAddValue = (int)(skillReduceHpAttriValue % 100000);

                deductDamage(reduceValue);
                percent += realAddValue;

            }
        }

        // Here the low-HP crit bonus scales the rate rather than adding to it: rate 2000 with
        // bonus 5000 becomes 3000.
        int curHpFactor = (int)Mathf.Ceil((float)_curHp / finalMaxHp * 100);
        int critRate = finalCritRate;
        if (curHpFactor < GameManager.instance.cfgManager.hpLessPercentOfAddCritRate)//当前血量小于某一个值
        {
            int addValue = getDynamicHpLessAttriAdd(1);
            if(addValue > 0)
            {
                critRate = (int)Mathf.Ceil(critRate * Mathf.Max((10000 + addValue), 0) * 0.0001f);
            }
        }

        // One roll and at most one post-crit buff per cast, shared by every target.
        bool isCrit = UnityEngine.Random.Range(1, 10001) <= critRate;
        //触发暴击之后的buff
        if (isCrit)
        {
            addBuffAtferCrit();
        }

        // Each target gets its own damage, since defence, reduction, invulnerability and rebound
        // are per target.
        List<BattleItemLogic> targetList = curTargetList;
        BattleItemLogic target = null;
        for (int i = 0, n = targetList.Count; i < n; i++)
        {
            target = targetList[i];
            // Null, hidden and dead entries are skipped.
            if (null == target || !target.isValid || target.isDie)
            {
                continue;
            }
            //计算伤害
            long damage = 0;
            //计算暴击等等
            computeRealDamageOfDamageSkill(target, percent,out damage, isCrit);
            // duration 0 or less hits at once; otherwise a damage-over-time component is attached
            // to the target.
            if (duration <= 0)
            {
                target.skillHurt(damage, this.pos, isCrit);
            }
            else
            {
                target.skillDurationHurt(damage, this.pos, duration, isCrit, this);
            }
        }
    }

    /// <summary>
    /// 攻击单个目标，伤害技能
    /// duration 0 暂时不增加buff效果
    /// duration 大于0 会添加buff效果
    /// </summary>
    /// <param name="percent"></param>
    /// <param name="duration"></param>
    /// <param name="skillId"></param>
    /// <param name="pos"></param>
    public BattleItemLogic attackSingleDamageFunc(int percent, int duration, int skillId, int pos)
    {
        // Without a current target the skill does nothing, not even the HP payment, and reports
        // null.
        BattleItemLogic target = curTarget;
        if(null == target)
        {
            return null;
        }

        //增伤
        if (percent > 0 && finalSkillDamageAdded > 0)
        {
            percent += finalSkillDamageAdded;
        }
        //附加动态增加攻击的技能
        int extraValue = getDynamicSkillAttriBuff(skillId, pos);
        if (extraValue > 0)
        {
            percent += extraValue;
        }

        if (percent == 0)
        {
            return null;
        }

        // Same packed HP-cost rule as the group version.
        int skillReduceHpAttriValue = getDynamicSkillReduceHpAddDamage(skillId, pos);
        if (skillReduceHpAttriValue > 0)
        {
            //消耗的血量
            int reduceValue = (int)(skillReduceHpAttriValue / 100000);
            if (_curHp > reduceValue)
            {
                //增加的伤害比例
                int realAddValue = (int)(skillReduceHpAttriValue % 100000);

                deductDamage(reduceValue);
                percent += realAddValue;

            }
        }

        //计算伤害
        long damage = 0;

        int curHpFactor = (int)Mathf.Ceil((float)_curHp / finalMaxHp * 100);
        int critRate = finalCritRate;
        if (curHpFactor < GameManager.instance.cfgManager.hpLessPercentOfAddCritRate)//当前血量小于某一个值
        {
            int addValue = getDynamicHpLessAttriAdd(1);
            if(addValue > 0)
            {
                critRate = (int)Mathf.Ceil(critRate * Mathf.Max((10000 + addValue), 0) * 0.0001f);
            }
        }

        // Same scaled crit roll as the group version.
        bool isCrit = UnityEngine.Random.Range(1, 10001) <= critRate;
        //触发暴击之后的buff
        if (isCrit)
        {
            addBuffAtferCrit();
        }

        //计算暴击等等
        computeRealDamageOfDamageSkill(target, percent, out damage, isCrit);
        // Returns the target so the caller can act on whom the skill hit.
        if(duration <= 0)
        {
            target.skillHurt(damage, this.pos, isCrit);
        }
        else
        {
            target.skillDurationHurt(damage, this.pos, duration, isCrit, this);
        }

        return target;
    }

    /// <summary>
    /// Shows the popup first, then subtracts HP. Zero or negative damage subtracts nothing, and on
    /// an invulnerable target no second popup is shown because the resist popup already appeared.
    /// </summary>
    public void hurt(long damage, int targetPos, bool isCrit)
    {
        //普通攻击特效
        if (damage <= 0)
        {
            // Skipping here avoids a "-0" popup over the resist message.
            if(isInvulnerable)
            {
                //无敌状态播放过了
                return;
            }
            playBlood(0, targetPos);
            return;
        }
        else
        {
            if(isCrit)
            {
                playCritBlood(damage, targetPos);
            }
            else
            {
                playBlood(damage, targetPos);
            }
        }

        deductDamage(damage);
    }

    /// <summary>
    /// Same flow as hurt, used for instant skill damage.
    /// </summary>
    public void skillHurt(long damage, int targetPos, bool isCrit)
    {
        if (damage <= 0)
        {
            if(isInvulnerable)
            {
                //无敌状态播放过了
                return;
            }
            playBlood(0, targetPos);
            return;
        }
        else
        {
            if(isCrit)
            {
                playCritBlood(damage, targetPos);
            }
            else
            {
                playBlood(damage, targetPos);
            }
        }

        deductDamage(damage);
    }

    /// <summary>
    /// Rebound damage hits the attacker itself, with a delayed popup at the victim's slot index,
    /// and has no invulnerability check.
    /// </summary>
    void reboundHurt(int damage, int targetPos)
    {
        if (damage <= 0)
        {
            playReboundBlood(0, targetPos);
            return;
        }
        else
        {
            playReboundBlood(damage, targetPos);
        }

        deductDamage(damage);
    }

    /// <summary>
    /// Attaches a damage-over-time component to this card, which is the victim, and starts it,
    /// recording the attacker. It deals nothing itself; clearFuncScript can remove it if it is a
    /// SysDurationClearFunc.
    /// </summary>
    public void skillDurationHurt(long damage, int targetPos, int duration, bool isCrit, BattleItemLogic attacker)
    {
        //AddComponent是在GameObject组件上，不是监测的函数
        SysFuncDamage c_SysFuncDamage = this.gameObject.AddComponent<SysFuncDamage>();
        c_SysFuncDamage.damage = damage;
        c_SysFuncDamage.duration = duration;
        c_SysFuncDamage.targetPos = targetPos;
        c_SysFuncDamage.isCrit = isCrit;
        c_SysFuncDamage.itemLogic = this;
        c_SysFuncDamage.attacker = attacker;
        c_SysFuncDamage.startFunc();
    }

    /// <summary>
    /// Int per-tick damage: shows a popup and subtracts HP, with no invulnerability check of its
    /// own.
    /// </summary>
    public void skillDurationRealHurt(int damage, int targetPos, bool isCrit)
    {
        if (damage <= 0)
        {
            playBlood(0, targetPos);
            return;
        }
        else
        {
            if (isCrit)
            {
                playCritBlood(damage, targetPos);
            }
            else
            {
                playBlood(damage, targetPos);
            }
        }

        deductDamage(damage);
    }

    /// <summary>
    /// duration 大于0 增加的是 减攻击buff，debuff
    /// duration 小于0 增加的是 暴击，停止技能，沉默debuff
    /// </summary>
    /// <param name="attriId"></param>
    /// <param name="isPercent"></param>
    /// <param name="addValue"></param>
    /// <param name="baseDuration"></param>
    /// <param name="skillId"></param>
    /// <param name="pos"></param>
    public void debuffGroup(int attriId, bool isPercent, int addValue, int baseDuration, int skillId, int pos)
    {
        // Dynamic bonuses only apply when positive; extra duration is added on top of
        // baseDuration.
        int extraValue = getDynamicSkillAttriBuff(skillId, pos);
        if(extraValue > 0)
        {
            addValue += extraValue;
        }

        float duration = baseDuration;
        // This is an amount to add, not a rate, despite the variable name.
        float extraDurationRate = getDynamicSkillBuffDuration(skillId, pos, baseDuration);
        if(extraDurationRate > 0)
        {
            duration += extraDurationRate;
            if(duration < 0)
            {
                duration = 1;//一个回合
            }
        }

        // Applies a clearable effect to every entry of the opposing list.
        List<BattleItemLogic> targetList = curTargetList;
        BattleItemLogic target = null;
        for (int i = 0, n = targetList.Count; i < n; i++)
        {
            target = targetList[i];
            //增加属性量
            target.addBuffFunc(attriId, isPercent, addValue, duration);
        }
    }

    /// <summary>
    /// duration 大于0 增加的是 减攻击buff，debuff
    /// duration 小于0 增加的是 暴击，停止技能，沉默debuff
    /// </summary>
    /// <param name="attriId"></param>
    /// <param name="isPercent"></param>
    /// <param name="addValue"></param>
    /// <param name="baseDuration"></param>
    /// <param name="skillId"></param>
    /// <param name="pos"></param>
    public BattleItemLogic debuffSingle(int attriId, bool isPercent, int addValue, int baseDuration, int skillId, int pos)
    {
        BattleItemLogic target = curTarget;
        if(null == target)
        {
            return null;
        }

        int extraValue = getDynamicSkillAttriBuff(skillId, pos);
        if (extraValue > 0)
        {
            addValue += extraValue;
        }

        float duration = baseDuration;
        float extraDurationRate = getDynamicSkillBuffDuration(skillId, pos, baseDuration);
        if (extraDurationRate > 0)
        {
            duration += extraDurationRate;
            if (duration <= 0)
            {
                duration = 1;//一个回合
            }
        }

        //给目标增加属性量
        target.addBuffFunc(attriId, isPercent, addValue, duration);

        return target;
    }

    /// <summary>
    /// duration 必须大于0，debuff
    /// isClear 使用isClear为false  buff将不可清除 用在我方全体buff上
    /// 增加的是 属性加强，buff
    /// </summary>
    /// <param name="attriId"></param>
    /// <param name="isPercent"></param>
    /// <param name="addValue"></param>
    /// <param name="baseDuration"></param>
    /// <param name="skillId"></param>
    /// <param name="pos"></param>
    public void buffGroup(int attriId, bool isPercent, int addValue, int baseDuration, bool isClear, int skillId, int pos)
    {
        // Same value and duration adjustments as the debuffs, applied to this card's own side.
        int extraValue = getDynamicSkillAttriBuff(skillId, pos);
        if (extraValue > 0)
        {
            addValue += extraValue;
        }
        float duration = baseDuration;
        float extraDurationRate = getDynamicSkillBuffDuration(skillId, pos, baseDuration);
        if (extraDurationRate > 0)
        {
            duration += extraDurationRate;
            if (duration <= 0)
            {
                duration = 1;//一个回合
            }
        }

        // isClear picks between the clearable component and the one routed to the non-clearable
        // path.
        List<BattleItemLogic> targetList = myFriendList;
        BattleItemLogic target = null;
        for (int i = 0, n = targetList.Count; i < n; i++)
        {
            target = targetList[i];
            //增加属性量
            if (isClear)
            {
                target.addBuffFunc(attriId, isPercent, addValue, duration);
            }
            else
            {
                //不可清除buff
                target.addNotClearBuffFunc(attriId, isPercent, addValue, duration);
            }
        }
    }

    /// <summary>
    /// duration 必须大于0，debuff
    /// isClear 使用isClear为false  buff将不可清除
    /// 增加的是 属性加强，buff
    /// </summary>
    /// <param name="attriId"></param>
    /// <param name="isPercent"></param>
    /// <param name="addValue"></param>
    /// <param name="baseDuration"></param>
    /// <param name="skillId"></param>
    /// <param name="pos"></param>
    public void buffSelf(int attriId, bool isPercent, int addValue, int baseDuration, bool isClear, int skillId, int pos)
    {
        // Same as buffGroup but applies only to this card.
        int extraValue = getDynamicSkillAttriBuff(skillId, pos);
        if (extraValue > 0)
        {
            addValue += extraValue;
        }

        float duration = baseDuration;
        float extraDurationRate = getDynamicSkillBuffDuration(skillId, pos, baseDuration);
        if (extraDurationRate > 0)
        {
            duration += extraDurationRate;
            if (duration <= 0)
            {
                duration = 1;//一个回合
            }
        }

        //增加属性量
        if (isClear)
        {
            addBuffFunc(attriId, isPercent, addValue, duration);
        }
        else
        {
            //不可清除buff
            addNotClearBuffFunc(attriId, isPercent, addValue, duration);
        }
    }

    /// <summary>
    /// Effects are components on this object, so several can run at once and clearFuncScript can
    /// find and destroy them.
    /// </summary>
    public void addBuffFunc(int attriId, bool isPercent, int addValue, float duration)
    {
        SysFuncBuffOrDebuff c_SysFuncBuffOrDebuff = this.gameObject.AddComponent<SysFuncBuffOrDebuff>();
        c_SysFuncBuffOrDebuff.attriId = attriId;
        c_SysFuncBuffOrDebuff.isPercent = isPercent;
        c_SysFuncBuffOrDebuff.addValue = addValue;
        c_SysFuncBuffOrDebuff.duration = duration;
        c_SysFuncBuffOrDebuff.itemLogic = this;
        c_SysFuncBuffOrDebuff.startFunc();
    }

    /// <summary>
    /// Same setup using SysFuncGoodBuff instead of the clearable component.
    /// </summary>
    public void addNotClearBuffFunc(int attriId, bool isPercent, int addValue, float duration)
    {
        SysFuncGoodBuff c_SysFuncGoodBuff = this.gameObject.AddComponent<SysFuncGoodBuff>();
        c_SysFuncGoodBuff.attriId = attriId;
        c_SysFuncGoodBuff.isPercent = isPercent;
        c_SysFuncGoodBuff.addValue = addValue;
        c_SysFuncGoodBuff.duration = duration;
        c_SysFuncGoodBuff.itemLogic = this;
        c_SysFuncGoodBuff.startFunc();
    }

    /// <summary>
    /// Damage is cast to int before subtracting, then the bar is redrawn (clamping at 0) and death
    /// is reported.
    /// </summary>
    public void deductDamage(long damage)
    {
        _curHp -= (int)damage;
        refreshBlood();

        // A later hit on a dead card takes HP below 0 again, and die runs again.
        if (_curHp <= 0)
        {
            //死亡了
            die();
        }
    }

    /// <summary>
    /// White damage popup at the slot of the attacker's position, followed by a small shake of this
    /// card.
    /// </summary>
    public void playBlood(long damage, int targetPos)
    {
        GameObject blood = GameObject.Instantiate(Main.instance.bloodPrefab);
        BloodLogic bloodLogic = blood.AddComponent<BloodLogic>();
        bloodLogic.setMsg("-" + damage, 0f);
        bloodLogic.setColor(Color.white);
        blood.transform.SetParent(transform);
        // Unknown slot indices fall back to the card's local origin.
        if(posDic.ContainsKey(targetPos))
        {
            blood.transform.localPosition = posDic[targetPos].localPosition;
        }
        else
        {
            blood.transform.localPosition = Vector3.zero;
        }

        // Dividing by this card's scale keeps the popup at unit size while it is a child.
        blood.transform.localScale = new Vector3(1f / transform.localScale.x, 1f / transform.localScale.y, 1f / transform.localScale.z);
        // Reparenting keeps the world position, so the popup stays where it was placed.
        blood.transform.SetParent(GameManager.instance.viewManager.gameMainUI.transform);

        ShakeCameraWithCount();
    }

    /// <summary>
    /// Yellow crit popup with a larger, longer shake.
    /// </summary>
    public void playCritBlood(long damage, int targetPos)
    {
        GameObject blood = GameObject.Instantiate(Main.instance.bloodPrefab);
        BloodLogic bloodLogic = blood.AddComponent<BloodLogic>();
        bloodLogic.setMsg("暴击 -" + damage, 0f);
        bloodLogic.setColor(Color.yellow);
        blood.transform.SetParent(transform);
        if (posDic.ContainsKey(targetPos))
        {
            blood.transform.localPosition = posDic[targetPos].localPosition;
        }
        else
        {
            blood.transform.localPosition = Vector3.zero;
        }
        blood.transform.localScale = new Vector3(1f / transform.localScale.x, 1f / transform.localScale.y, 1f / transform.localScale.z);
        blood.transform.SetParent(GameManager.instance.viewManager.gameMainUI.transform);

        ShakeCameraWithCount(16, 6, 12);
    }

    /// <summary>
    /// Shows the blocked amount and shakes like a crit, even though no HP is lost.
    /// </summary>
    public void playInvulnerableBlood(long damage, int targetPos)
    {
        GameObject blood = GameObject.Instantiate(Main.instance.bloodPrefab);
        BloodLogic bloodLogic = blood.AddComponent<BloodLogic>();
        bloodLogic.setMsg("抵抗 " + damage + " 伤害", 0f);
        blood.transform.SetParent(transform);
        if (posDic.ContainsKey(targetPos))
        {
            blood.transform.localPosition = posDic[targetPos].localPosition;
        }
        else
        {
            blood.transform.localPosition = Vector3.zero;
        }
        blood.transform.localScale = new Vector3(1f / transform.localScale.x, 1f / transform.localScale.y, 1f / transform.localScale.z);
        blood.transform.SetParent(GameManager.instance.viewManager.gameMainUI.transform);

        ShakeCameraWithCount(16, 6, 12);
    }

    /// <summary>
    /// Popup with a 0.4 delay so it shows after the hit that caused it.
    /// </summary>
    public void playReboundBlood(int damage, int targetPos)
    {
        GameObject blood = GameObject.Instantiate(Main.instance.bloodPrefab);
        BloodLogic bloodLogic = blood.AddComponent<BloodLogic>();
        bloodLogic.setMsg("反弹 -" + damage, 0.4f);
        blood.transform.SetParent(transform);
        if (posDic.ContainsKey(targetPos))
        {
            blood.transform.localPosition = posDic[targetPos].localPosition;
        }
        else
        {
            blood.transform.localPosition = Vector3.zero;
        }
        blood.transform.localScale = new Vector3(1f / transform.localScale.x, 1f / transform.localScale.y, 1f / transform.localScale.z);
        blood.transform.SetParent(GameManager.instance.viewManager.gameMainUI.transform);

        ShakeCameraWithCount();
    }

    /// <summary>
    /// Clears clearable effects and tells the battle which side lost a member; player and friend
    /// count as the player side, all others as the NPC side.
    /// </summary>
    protected void die()
    {
        clearFuncScript();
        if(isPlayer || isFriend)
        {
            battleLogic.onPlayerSideItemDie();
        }
        else
        {
            battleLogic.onNpcSideItemDie();
        }
        
    }

    /// <summary>
    /// Zero counts as dead, so the attack loop and target checks skip a card at exactly 0 HP.
    /// </summary>
    public bool isDie
    {
        get
        {
            return _curHp <= 0;
        }
    }

    #endregion

    /// <summary>
    /// Mirrors initComponent's subscriptions; without it the event manager would keep calling into
    /// a destroyed card.
    /// </summary>
    void OnDestroy()
    {
        if (null != battleCoroutine)
        {
            StopCoroutine(battleCoroutine);
        }
        EventsMgr.instance.DetachEvent(GameEvents.HERO_ATTRI_CHANGE, onHeroAttriChange);
        EventsMgr.instance.DetachEvent(GameEvents.ROLE_RELEASE_SKILL, onRoleReleaseSkill);
        EventsMgr.instance.DetachEvent(GameEvents.NPC_RELEASE_SKILL, onNpcReleaseSkill);
        EventsMgr.instance.DetachEvent(GameEvents.USER_LEVEL_UPGRADE, onUserLevelUpgrade);
        EventsMgr.instance.DetachEvent(GameEvents.ROLE_USE_GOOD_SKILL, onRoleUseGoodSkill);
        EventsMgr.instance.DetachEvent(GameEvents.BATTLE_ROUND_FINISH, onBattleRoundFinish);
    }

    #region 震动
    /// <summary>
    /// 震动幅度
    /// </summary>
    public float radio = 9f;
    /// <summary>
    /// Frames left in the current shake; Update moves the card while it is positive.
    /// </summary>
    private int shakeCount = 0; //抖动次数
    /// <summary>
    /// Shake centre, reset to _oriPos when each shake starts.
    /// </summary>
    private Vector3 mCurPos; //保存当前的抖动位置
    /// <summary>
    /// Stays zero until initComponent sets it, so a shake before that snaps the card to the origin.
    /// </summary>
    private Vector3 _oriPos = Vector3.zero; //保存初始位置
    /// <summary>
    /// Advances the shake one step per frame.
    /// </summary>
    void Update()
    {
        ShakeWithCount();
    }

    /// <summary>
    /// 开始震动,无论次数是多少，都会恢复到原位
    /// </summary>
    /// <param name="radio">震动幅度</param>
    /// <param name="minShake">最少震动次数</param>
    /// <param name="maxShake">最大震动次数</param>
    public void ShakeCameraWithCount(float radio = 9f, int minShake = 3, int maxShake = 6)
    {
        // Each call overwrites the public amplitude, so it keeps the last shake's value.
        this.radio = radio;
        mCurPos = _oriPos;
        // Integer Range excludes the upper bound: defaults give 3 to 5 frames, crits 16 to 17.
        shakeCount = UnityEngine.Random.Range(minShake, maxShake);
    }

    /// <summary>
    /// Each frame offsets the card by one random amount on all three axes, and on the last frame
    /// returns it to the centre.
    /// </summary>
    private void ShakeWithCount()
    {
        if (shakeCount > 0)
        {
            shakeCount--;
            float randomX = UnityEngine.Random.Range(-radio, radio);

            //位置复位
            if (shakeCount == 0)
            {
                // The final frame restores the exact centre, so the card ends where it started
                // whatever the count.
                transform.position = mCurPos;
            }
            else
            {
                transform.position = mCurPos + Vector3.one * randomX;
            }
        }
    }
    #endregion
}
