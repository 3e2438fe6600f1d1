/*
 * Coordinates a battle: it holds every combatant slot and hands each mode's rules to an
 * IBattleType registered for each BATTLE_TYPE. init stores the slot counts and callbacks, the set*
 * methods fill the slots, and initBattleData starts the chosen mode. initBattleData calls the
 * start callback from init without a null check, so init must run first. Death reports only raise
 * a flag; checkBattleResult later scans both sides and ends the battle once. stopBattle gives
 * every slot null data and passes shutdown to the current mode.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗中的各种逻辑处理
/// </summary>
public class BattleLogic
{
    /// <summary>
    /// Each value is bound to its mode logic in the constructor; battleType and curBattleTypeLogic
    /// resolve through it.
    /// </summary>
    public enum BATTLE_TYPE
    {
        NORMAL = 0,
        BOSS = 1,
        SECRET = 2,
        ARENA = 3
    }

    public enum TARGET_TYPE
    {
        BOSS = 0,
        THIEF = 1,
        NPC = 2
    }

    //NPC胜利
    public delegate void NpcWinHandle(TARGET_TYPE type);

    //玩家胜利
    public delegate void PlayerWinHandle(TARGET_TYPE type);

    //战斗开始时的回调
    public delegate void OnBattleStart();
    
    /// <summary>
    /// Exposed through battleEndHandle; carries a delay value and the callback that moves on to the
    /// next battle.
    /// </summary>
    public delegate void BattleEndHandle(int delaySec, ToNextBattleHandle handle);

    public delegate void ToNextBattleHandle();

    /// <summary>
    /// Set by initBattleData and read by curBattleTypeLogic; until the first initBattleData it
    /// holds the default NORMAL.
    /// </summary>
    private BATTLE_TYPE _battleType;

    static BattleLogic _instance = null;

    private BattleItemLogic _boss;

    private BattleItemLogic _player;

    private ThiefBattleItemLogic _thief;

    /// <summary>
    /// 和自己切磋的玩家
    /// </summary>
    private BattleItemLogic _anotherPlayer;

    /// <summary>
    /// 玩家可拥有的最大的朋友数量
    /// </summary>>
    private int _friendMaxNum;
    /// <summary>
    /// 玩家可拥有的最大的npc数量
    /// </summary>>
    private int _npcMaxNum;

    private int _petMaxNum;

    /// <summary>
    /// Number of opposing pet slots that stopBattle walks, set by init.
    /// </summary>
    private int _otherPetNum;

    /// <summary>
    /// NPC and friend slots are keyed by position from 1; the loops below read keys 1..Count, so
    /// keys must be contiguous or the indexer throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, BattleItemLogic> _npcDic = new Dictionary<int, BattleItemLogic>();

    private Dictionary<int, BattleItemLogic> _friendDic = new Dictionary<int, BattleItemLogic>();

    /// <summary>
    /// Pet slots by position; unlike the NPC and friend lookups, getPet and getOtherPet return null
    /// for a missing position.
    /// </summary>
    private Dictionary<int, BattlePetLogic> _petDic = new Dictionary<int, BattlePetLogic>();
    private Dictionary<int, BattlePetLogic> _otherPetDic = new Dictionary<int, BattlePetLogic>();

    private BattleEndHandle _battleEndHandle;

    private OnBattleStart _onBattleStart;

    private Dictionary<BATTLE_TYPE, IBattleType> _battleTypeDic = new Dictionary<BATTLE_TYPE, IBattleType>();

    /// <summary>
    /// Reused buffers returned by npcSideItemList and playerSideItemList; each get clears and
    /// refills them, so a result a caller kept from earlier changes too.
    /// </summary>
    private List<BattleItemLogic> _npcSideItemList = new List<BattleItemLogic>();
    private List<BattleItemLogic> _playerSideList = new List<BattleItemLogic>();

    /// <summary>
    /// Used as a set of pet positions filled during setPlayerPets; the stored value is never read.
    /// </summary>
    private Dictionary<int, int> tmpPetPosDic = new Dictionary<int, int>();
    /// <summary>
    /// Reused list handed to the player at the end of setPlayerPets.
    /// </summary>
    private List<BattlePetLogic> playerPetList = new List<BattlePetLogic>();

    public BattleLogic()
    {
        registerBattleType(BattleLogic.BATTLE_TYPE.BOSS, new BossBattle());
        registerBattleType(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattle());
        registerBattleType(BattleLogic.BATTLE_TYPE.SECRET, new SecretBattle());
        registerBattleType(BattleLogic.BATTLE_TYPE.ARENA, new ArenaBattle());

        // A change in which pets are fighting re-runs setPlayerPets, so pet slots are refreshed
        // outside battle setup as well.
        EventsMgr.instance.AttachEvent(GameEvents.USER_PET_FIGHTING_CHANGE, onUserPetFightingChange);
    }

    public BATTLE_TYPE battleType
    {
        get { return _battleType; }
    }

    public void registerBattleType(BATTLE_TYPE type, IBattleType battleType)
    {
        // A duplicate type is logged and ignored, so the first registration wins.
        if (_battleTypeDic.ContainsKey(type))
        {
            Debug.LogError("已注册的战斗类型:" + type);
            return;
        }
        _battleTypeDic.Add(type, battleType);
        // Gives the mode logic a back-reference so it can call into this coordinator.
        battleType.setBattleLogic(this);
    }

    public IBattleType getBattleType(BATTLE_TYPE type)
    {
        if (_battleTypeDic.ContainsKey(type))
        {
            return _battleTypeDic[type];
        }
        // Unregistered types give null; initBattleData checks for this, curBattleTypeLogic does
        // not.
        return null;
    }

    public static BattleLogic instance
    {
        get
        {
            // Created on first access; the constructor registers all four modes and subscribes to
            // the pet event.
            if (_instance == null)
            {
                _instance = new BattleLogic();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 停止战斗逻辑
    /// </summary>
    public void stopBattle()
    {
        // Each slot is given null data; this needs init to have set the counts and every numbered
        // NPC, friend and pet slot to be registered, as getNpc and getFriend throw on missing
        // keys.
        thief.setThief(this, null);
        boss.setBoss(this, null);
        for (int i = 1; i <= npcMaxNum; i++)
        {
            getNpc(i).setNpc(this, null);
        }
        anotherPlayer.setAnotherPlayer(this, null);

        // The player slot gets no null data here; only its coroutines are stopped.
        player.StopAllCoroutines();
        for (int i = 1; i <= friendMaxNum; i++)
        {
            getFriend(i).setFriend(this, null);
        }

        for (int i = 1; i <= petMaxNum; i++)
        {
            getPet(i).setPet(null);
        }

        for (int i = 1; i <= otherPetNum; i++)
        {
            getOtherPet(i).setPet(null);
        }

        // Mode-specific shutdown runs after the slots are reset; isBattleEnd then blocks any later
        // checkBattleResult.
        curBattleTypeLogic.stopBattle();

        isBattleEnd = true;
    }

    public BattleItemLogic boss
    {
        get {
            return _boss;
        }
    }

    public BattleItemLogic player
    {
        get
        {
            return _player;
        }
    }

    public ThiefBattleItemLogic thief
    {
        get
        {
            return _thief;
        }
    }

    public BattleItemLogic anotherPlayer
    {
        get
        {
            return _anotherPlayer;
        }
    }

    public List<BattleItemLogic> npcSideItemList
    {
        get
        {
            _npcSideItemList.Clear();
            // List order is boss, sparring player, NPCs by position, then thief, each only if
            // present, valid and alive.
            if (null != _boss && _boss.isValid && !_boss.isDie)
            {
                _npcSideItemList.Add(_boss);
            }
            if (null != _anotherPlayer && _anotherPlayer.isValid && !_anotherPlayer.isDie)
            {
                _npcSideItemList.Add(_anotherPlayer);
            }

            int num = _npcDic.Count;
            BattleItemLogic tmpItem = null;
            for (int i = 1; i <= num; i++)
			{
                tmpItem = _npcDic[i];
                if (null != tmpItem && tmpItem.isValid && !tmpItem.isDie)
                {
                    _npcSideItemList.Add(tmpItem);
                }
			}

            if (null != _thief && _thief.isValid && !_thief.isDie)
            {
                _npcSideItemList.Add(_thief);
            }

            return _npcSideItemList;
        }
    }

    public List<BattleItemLogic> playerSideItemList
    {
        get
        {
            _playerSideList.Clear();
            // The player is added even when dead or invalid; friends are filtered like the NPC
            // side.
            _playerSideList.Add(player);

            int num = _friendDic.Count;
            BattleItemLogic tmpItem = null;
            for (int i = 1; i <= num; i++)
            {
                tmpItem = _friendDic[i];
                if (null != tmpItem && tmpItem.isValid && !tmpItem.isDie)
                {
                    _playerSideList.Add(tmpItem);
                }
            }

            return _playerSideList;
        }
    }

    /// <summary>
    /// npc的目标即使玩家,那么攻击玩家和朋友
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public BattleItemLogic getTargetOfNpc(int pos)
    {
        BattleItemLogic bi = null;
        // Position 0 or 1 maps to the player and position n above 1 to friend n-1; e.g. an NPC at
        // position 3 aims at friend 2.
        if (pos == 1 || pos == 0)
        {
            bi = player;
        }
        else if(_friendDic.ContainsKey(pos - 1))
        {
            bi = getFriend(pos -1 );
        }

        if (null != bi && bi.isValid && !bi.isDie)
        {
            return bi;
        }

        // If the preferred target is missing or dead, fall back to the player, then to the first
        // living friend by position.
        if (null != player && player.isValid && !player.isDie)
        {
            return player;
        }

        int num = _friendDic.Count;
        for (int i = 1; i <= num; i++)
        {
            bi = _friendDic[i];

            if (null != bi && bi.isValid && !bi.isDie)
            {
                return bi;
            }
        }
        return null;
    }

    /// <summary>
    /// npc的目标为玩家 那么优先攻击boss,
    /// </summary>
    /// <returns></returns>
    public BattleItemLogic getTargetOfPlayer()
    {
        // Priority is boss, then NPCs in position order, then thief, then the sparring player;
        // null means no living enemy is left.
        if (null != _boss && _boss.isValid && !_boss.isDie)
        {
            return _boss;
        }

        int num = _npcDic.Count;
        BattleItemLogic tmpItem = null;
        for (int i = 1; i <= num; i++)
        {
            tmpItem = _npcDic[i];
            if (null != tmpItem && tmpItem.isValid && !tmpItem.isDie)
            {
                return tmpItem;
            }
        }

        if (null != _thief && _thief.isValid && !_thief.isDie)
        {
            return _thief;
        }

        if (null != anotherPlayer && anotherPlayer.isValid && !anotherPlayer.isDie)
        {
            return anotherPlayer;
        }

        return null;
    }

    /// <summary>
    /// Only stores values; the counts drive the loops in stopBattle and setPlayerPets.
    /// </summary>
    public void init(int friendNum, int npcNum, int petNum, int otherPetNum, BattleEndHandle battleEndHandle, OnBattleStart onbattleStart)
    {
        _friendMaxNum = friendNum;
        _npcMaxNum = npcNum;
        _petMaxNum = petNum;
        _otherPetNum = otherPetNum;

        _battleEndHandle = battleEndHandle;
        _onBattleStart = onbattleStart;
    }

    public void setBoss(BattleItemLogic boss)
    {
        _boss = boss;
        // Boss, player and sparring player all take position 0; only NPCs, friends and pets get
        // numbered positions.
        boss.initPos(0);
    }

    public void setPlayer(BattleItemLogic player)
    {
        _player = player;
        player.initPos(0);
    }    

    public void setNpc(int pos, BattleItemLogic npc)
    {
        // Dictionary.Add throws on a position already taken, so each NPC, friend or pet position
        // can be registered only once.
        _npcDic.Add(pos, npc);
        npc.initPos(pos);
    }

    public void setFriend(int pos, BattleItemLogic friend)
    {
        _friendDic.Add(pos, friend);
        friend.initPos(pos);
    }

    public void setThief(ThiefBattleItemLogic thief)
    {
        // Unlike the other setters, the thief gets no initPos call.
        _thief = thief;
    }

    public void setPet(int pos, BattlePetLogic pet)
    {
        _petDic.Add(pos, pet);
        pet.initPet(pos, this);
    }

    public void setAnotherPlayer(BattleItemLogic anotherPlayer)
    {
        _anotherPlayer = anotherPlayer;
        _anotherPlayer.initPos(0);
    }

    public void setOtherPet(int pos, BattlePetLogic otherPet)
    {
        _otherPetDic.Add(pos, otherPet);

        otherPet.initPet(pos, this);
    }

    public BattleEndHandle battleEndHandle 
    {
        get { return _battleEndHandle; }
    }

    /// <summary>
    /// Throws for an unregistered position; hasNpc and hasFriend can be checked first.
    /// </summary>
    public BattleItemLogic getNpc(int pos)
    {
        return _npcDic[pos];
    }

    public BattleItemLogic getFriend(int pos)
    {
        return _friendDic[pos];
    }

    public BattlePetLogic getPet(int pos)
    {
        if (!_petDic.ContainsKey(pos))
        {
            return null;
        }

        return _petDic[pos];
    }

    public BattlePetLogic getOtherPet(int pos)
    {
        if (!_otherPetDic.ContainsKey(pos))
        {
            return null;
        }
        return _otherPetDic[pos];
    }

    public int friendMaxNum
    {
        get
        {
            return _friendMaxNum;
        }
    }

    public int npcMaxNum
    {
        get
        {
            return _npcMaxNum;
        }
    }

    public int petMaxNum
    {
        get { return _petMaxNum; }
    }

    public int otherPetNum
    {
        get { return _otherPetNum; }
    }

    public void initPlayerAndFriends()
    {
        // Refreshes the player's own data before the friend and pet slots.
        _player.setPlayer(this);
        int tmpCounter = 0;
        for (int i = 1; i <= tmpCounter; i++)
        {
            getFriend(i).setFriend(this, null);
        }

        // With tmpCounter at 0, this loop covers every friend slot from 1 to friendMaxNum and
        // calls setFriend with null for each.
        for (int i = tmpCounter + 1; i <= _friendMaxNum; i++)
        {
            getFriend(i).setFriend(this, null);
        }

        setPlayerPets();
    }

    private void onUserPetFightingChange(object data)
    {
        setPlayerPets();
    }

    public void setPlayerPets()
    {
        tmpPetPosDic.Clear();
        playerPetList.Clear();
        // Pets flagged isFighting go into the pet slot matching their pos, and pets whose pos has
        // no slot are skipped; two fighting pets sharing a pos make tmpPetPosDic.Add throw.
        Dictionary<int, UserModel.SysPet> userPets = GameManager.instance.userModel.getUserPetDic();
        foreach (KeyValuePair<int, UserModel.SysPet> one in userPets)
        {
            if (!one.Value.isFighting)
            {
                continue;
            }

            BattlePetLogic curP = getPet(one.Value.pos);
            if (null == curP)
            {
                continue;
            }
            curP.setPet(one.Value);
            tmpPetPosDic.Add(one.Value.pos, 1);
            playerPetList.Add(curP);
        }

        // Slots up to petMaxNum left unfilled get null; e.g. with petMaxNum 3 and fighting pets at
        // 1 and 3, slot 2 gets null. Every slot in that range must be registered, since getPet
        // returns null for a missing one.
        for (int i = 1; i <= petMaxNum; i++)
		{
            if (tmpPetPosDic.ContainsKey(i))
            {
                continue;
            }

            getPet(i).setPet(null);
		}

        // The player receives only the pets placed in this pass.
        player.setPetList(playerPetList);
    }

    public void initBattleData(BATTLE_TYPE type, ITypeData data)
    {
        // The type is stored before validation, so an unregistered type still changes battleType,
        // and curBattleTypeLogic then returns null.
        _battleType = type;
        IBattleType curBattleType = getBattleType(type);
        if (curBattleType == null)
        {
            // On an unknown type only a tip is shown, and isBattleEnd keeps its previous value.
            GameManager.instance.viewManager.showTips("战斗类型错误:" + type);
            return;
        }
        // The mode is set up before the start callback and round-start event, and isBattleEnd is
        // cleared last, so results are checked only after setup.
        curBattleType.initBattle(data);
        _onBattleStart();

        EventsMgr.instance.TriggerEvent(GameEvents.BATTLE_ROUND_START, null);

        isBattleEnd = false;
    }

    /// <summary>
    /// Raised by either death callback and consumed by checkBattleResult, so the side scans run
    /// only after a death has been reported.
    /// </summary>
    private bool needCheckResult;
    /// <summary>
    /// Set when a result is reached or the battle stops, cleared by initBattleData; while true,
    /// checkBattleResult does nothing.
    /// </summary>
    private bool isBattleEnd;

    public IBattleType curBattleTypeLogic
    {
        get
        {
            // Looked up on each access, so it is null while battleType has no registered logic.
            return getBattleType(_battleType);
        }
    }

    public void onNpcSideItemDie()
    {
        needCheckResult = true;
    }

    public void onPlayerSideItemDie()
    {
        needCheckResult = true;
    }

    /// <summary>
    /// Returns early unless a death was reported since the last check and the battle is still
    /// running; the flag is cleared before scanning.
    /// </summary>
    public void checkBattleResult()
    {
        if (isBattleEnd)
        {
            return;
        }

        if (!needCheckResult)
        {
            return;
        }

        needCheckResult = false;

        //判断玩家是否死亡
        bool allFriendDie = true;
        BattleItemLogic tmpItem = null;
        int num = _friendDic.Count;
        for (int i = 1; i <= num; i++)
        {
            tmpItem = _friendDic[i];

            if (null != tmpItem && tmpItem.isValid && !tmpItem.isDie)
            {
                allFriendDie = false;
                break;
            }
        }

        // The player side is checked first, so if both sides are down in one check, the player
        // side's loss is reported via onDefendWin. With no friends, allFriendDie stays true and
        // the player alone decides.
        if (allFriendDie && player.isDie)
        {
            EventsMgr.instance.TriggerEvent(GameEvents.BATTLE_ROUND_FINISH, null);
            curBattleTypeLogic.onDefendWin();
            isBattleEnd = true;
            return;
        }

        bool allNpcDie = true;
        num = _npcDic.Count;
        tmpItem = null;
        for (int i = 1; i <= num; i++)
        {
            tmpItem = _npcDic[i];
            if (null != tmpItem && tmpItem.isValid && !tmpItem.isDie)
            {
                allNpcDie = false;
                break;
            }
        }

        // A missing or invalid enemy counts as dead, so the NPC side falls once every present
        // enemy is down, and onAttackerWin ends the battle.
        bool anotherPlayerDie = (null == _anotherPlayer || !_anotherPlayer.isValid || _anotherPlayer.isDie);
        bool bossDie = (null == _boss || !_boss.isValid || _boss.isDie);
        bool thiefDie = (null == _thief || !_thief.isValid || _thief.isDie);

        if (bossDie && thiefDie && allNpcDie && anotherPlayerDie)
        {
            EventsMgr.instance.TriggerEvent(GameEvents.BATTLE_ROUND_FINISH, null);
            curBattleTypeLogic.onAttackerWin();
            isBattleEnd = true;
        }
    }

    /// <summary>
    /// Ends the battle for the defending side directly, without the death scans or the isBattleEnd
    /// guard.
    /// </summary>
    public void onDefendWin()
    {
        EventsMgr.instance.TriggerEvent(GameEvents.BATTLE_ROUND_FINISH, null);
        curBattleTypeLogic.onDefendWin();
        isBattleEnd = true;
    }

    /// <summary>
    /// Debug helper that deals 10000 to the player and to NPC positions 1..npcMaxNum; each of those
    /// positions must be registered, as getNpc throws otherwise.
    /// </summary>
    public void TestAllDie()
    {
        player.hurt(10000L, 1, false);
        for (int i = 0; i < _npcMaxNum; i++)
        {
            getNpc(i + 1).hurt(10000L, 1, false);
        }
    }

    public void TestPlayerDie(int damage = 100000)
    {
        player.hurt(damage, 1, false);
    }

    public void TestNpcDie(int damage = 10000)
    {
        if (null != boss && boss.isValid)
        {
            boss.hurt(damage, 1, false);
        }

        for (int i = 0; i < _npcMaxNum; i++)
        {
            // Only the NPC at position 3 (i == 2) gets true as the third hurt argument.
            getNpc(i + 1).hurt(damage, 1, i == 2 ? true : false);
        }
    }

    /// <summary>
    /// Walks back from the level before failLv to the nearest boss level and returns the level just
    /// before it, never below 1; finding one also sets canChallengeBoss. E.g. failLv 12 with boss
    /// level id 10 gives 9; with no boss level below, it returns 1.
    /// </summary>
    private int getLevelAfterFail(int failLv)
    {
        int minLevel = 1;
        CfgManager.CfgBattleLevel oneLevel = null;
        for (int i = failLv - 1; i >= 1; i--)
        {
            oneLevel = GameManager.instance.cfgManager.getBattleLevel(i);
            if (oneLevel.isBossLevel)
            {
                minLevel = oneLevel.id - 1;
                GameManager.instance.userModel.canChallengeBoss = true;
                break;
            }
        }

        return Mathf.Max(minLevel, 1);
    }

    public bool hasNpc(int pos)
    {
        return _npcDic.ContainsKey(pos);
    }

    public bool hasFriend(int pos)
    {
        return _friendDic.ContainsKey(pos);
    }
}
