/*
 * Builds and drives the main game screen: it binds its child widgets and buttons, registers the
 * battle actors it finds under this object with the BattleLogic singleton, and starts a normal
 * battle at the user's game level. After Start, the screen is kept current by EventsMgr events
 * that call the refresh methods, while LateUpdate asks BattleLogic to check for a result every
 * frame. Skill auto-release and the delay between battles run as self-rescheduling MonoBehaviour
 * Invoke timers that are named by string constants. BattleLogic calls back into onBattleStart and
 * onBattleEndHandle, and those callbacks start, cancel or re-arm the timers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Every widget reference is resolved by child name in Start, so renaming or removing a child in
/// the scene throws a NullReferenceException there.
/// </summary>
public class UIMain : MonoBehaviour
{
	private Text TextLv;
    private Text TextName;
	private Text TextServerTime;

    private Text TextOfflineExp;
    private Text TextOfflineGold;

    private Button ButtonRole;
	private Button ButtonSetting;
    private Button ButtonSkill;
    private Button ButtonTeam;
	private Button ButtonScene;
    private Button ButtonDifficult;
	private Button ButtonShop;
	private Button ButtonRank;
    private Image ImageHead;

    private Button ButtonFree;
    private Button ButtonBook;
    private Button ButtonBuff;
    private Button ButtonGift;
    private Button ButtonPartner;

    private Button ButtonAutoSkill;

    private Image ImageVip;
    private Text TextVip;

    /// <summary>
    /// Added at runtime to the UINormal child in Start, not assigned in the Inspector; any
    /// Inspector value is replaced.
    /// </summary>
    public ItemNormal itemNormal;
    public UIThief uiThief;

	private UIUserInfo uiUserInfo;
    private UINextLevelTipLogic uiNextLevelTip;

    /// <summary>
    /// Three player skill slots built from children whose names start with "ItemSkill". They are
    /// read by position id in checkAutoSkillRelease.
    /// </summary>
    private old.FixedList<ItemSkill, UserModel.SysSkillPosition> playerSkillItemList;
    /// <summary>
    /// NPC skill slots built from children whose names start with "ItemNpcSkill_". setNpcSkillList
    /// indexes itemList 0 to 2 directly, so at least three such children must exist.
    /// </summary>
    private old.FixedList<ItemNpcSkill, SysArenaSkill> npcskillItemList;


    private BattleLogic battleLogic;

    /// <summary>
    /// When true, the player auto-release timer only fires skills if the user's isAutoSkill flag is
    /// on; startUserSkillAutoRelease clears it so skills fire regardless of that flag.
    /// </summary>
    private bool needCheckVip = true;
    /// <summary>
    /// Round-robin cursor over player skill positions. It can run one past THREE and is wrapped
    /// back to ONE at the next check.
    /// </summary>
    private int curSkillPositionId = 1;
    /// <summary>
    /// Round-robin cursor over NPC skill positions 1 to 3, wrapped the same way as
    /// curSkillPositionId.
    /// </summary>
    private int curNpcSkillPositionId = 1;

    private Button ButtonAds;

	private Button ButtonShare;

	/// <summary>
	/// Looping background music source, reused if one is already on this GameObject.
	/// </summary>
	private AudioSource bgm;

	/// <summary>
	/// Activity panel, shown or hidden by refreshActivity; its button reference is bound lazily.
	/// </summary>
	private Transform SubActivityUI;
	private Button ButtonActivity;

    /// <summary>
    /// Order matters here: the battle actors must be registered with BattleLogic before
    /// BattleLogic.init receives their counts, and initBattleData must come after init. The final
    /// refresh calls then read the user model into the freshly bound widgets.
    /// </summary>
    void Start()
    {
        TextLv = transform.Find("TextLv").GetComponent<Text>();
        TextName = transform.Find("TextName").GetComponent<Text>();

        ButtonRole = transform.Find("ButtonRole").GetComponent<Button>();
        ButtonSetting = transform.Find("ButtonSetting").GetComponent<Button>();
        ButtonSkill = transform.Find("ButtonSkill").GetComponent<Button>();
        ButtonTeam = transform.Find("ButtonTeam").GetComponent<Button>();
        ButtonScene = transform.Find("ButtonScene").GetComponent<Button>();
        ButtonDifficult = transform.Find("ButtonDifficult").GetComponent<Button>();
        ButtonShop = transform.Find("ButtonShop").GetComponent<Button>();
        ButtonRank = transform.Find("ButtonRank").GetComponent<Button>();

        ButtonFree = transform.Find("ButtonFree").GetComponent<Button>();
        ButtonBook = transform.Find("ButtonBook").GetComponent<Button>();
        ButtonBuff = transform.Find("ButtonBuff").GetComponent<Button>();
        ButtonGift = transform.Find("ButtonGift").GetComponent<Button>();
        ButtonPartner = transform.Find("ButtonPartner").GetComponent<Button>();

        ButtonAds = transform.Find("ButtonAds").GetComponent<Button>();

        ButtonShare = transform.Find("ButtonShare").GetComponent<Button>();

        ButtonAutoSkill = transform.Find("ButtonAutoSkill").GetComponent<Button>();
        

        ImageHead = transform.Find("ImageHead").GetComponent<Image>();

        ImageVip = transform.Find("ImageVip").GetComponent<Image>();
        TextVip = transform.Find("TextVip").GetComponent<Text>();

		TextServerTime = transform.Find("TextServerTime").GetComponent<Text>();
        TextOfflineExp = transform.Find("TextOfflineExp").GetComponent<Text>();
        TextOfflineGold = transform.Find("TextOfflineGold").GetComponent<Text>();

		SubActivityUI = transform.Find("SubActivityUI");

		ButtonRole.onClick.AddListener(() => { onButtonRoleClick(); });
		ButtonSetting.onClick.AddListener(()=> { onButtonSettingClick(); });
        ButtonSkill.onClick.AddListener(() => { onButtonSkillClick(); });
        ButtonTeam.onClick.AddListener(() => { onButtonTeamClick();});
        ButtonScene.onClick.AddListener(()=> { onButtonSceneClick(); });
        ButtonDifficult.onClick.AddListener(()=> { onButtonDifficultClick(); });
		ButtonShop.onClick.AddListener(()=> { onButtonShopClick(); });
		ButtonRank.onClick.AddListener(()=> { onButtonRankClick(); });


        ButtonFree.onClick.AddListener(() => { onButtonFreeClick(); });
        ButtonBook.onClick.AddListener(() => { onButtonBookClick(); });
        ButtonBuff.onClick.AddListener(() => { onButtonBuffClick(); });
        ButtonGift.onClick.AddListener(() => { onButtonGiftClick(); });
        ButtonPartner.onClick.AddListener(() => { onButtonPartnerClick(); });

        ButtonShare.onClick.AddListener(()=> { onButtonShareClick(); });

        ButtonAutoSkill.onClick.AddListener(()=> { onButtonAutoSkillClick(); });

		// These are images and text rather than Buttons, so click handlers are attached through
		// EventTriggerListener. Both VIP widgets open the same VIP view.
		EventTriggerListener.Get(ImageVip.gameObject).onClick = this.OnVipClick;
		EventTriggerListener.Get(TextVip.gameObject).onClick = this.OnVipClick;
		EventTriggerListener.Get(ImageHead.gameObject).onClick = this.onHeadClick;

        EventsMgr.instance.AttachEvent(GameEvents.USER_INFO_CHANGE, onUserInfoChange);
        EventsMgr.instance.AttachEvent(GameEvents.HERO_RELEASE_SKILL_CHAGNE, onHeroReleaseSkillChange);

        EventsMgr.instance.AttachEvent(GameEvents.TEST_ALL_DIE, onTestAllDie);
        EventsMgr.instance.AttachEvent(GameEvents.TEST_NPC_DIE, onTestNpcDie);
        EventsMgr.instance.AttachEvent(GameEvents.TEST_PLAYER_DIE, onTestPlayerDie);

        EventsMgr.instance.AttachEvent(GameEvents.BMG_STATE_CHANGE, onBGMStateChange);
		EventsMgr.instance.AttachEvent(GameEvents.AUDIO_STATE_CHAGNE, onAudioStateChange);
        EventsMgr.instance.AttachEvent(GameEvents.BUY_VIP, onVipStateChagne);
        EventsMgr.instance.AttachEvent(GameEvents.VIP_END, onVipStateChagne);
        EventsMgr.instance.AttachEvent(GameEvents.DATE_CHANGE, onDateChange);
        EventsMgr.instance.AttachEvent(GameEvents.NEXT_LEVEL_START, onNextLevelStart);
        EventsMgr.instance.AttachEvent(GameEvents.SERVER_TIME_EVENT, onServerTimeEvent);
        EventsMgr.instance.AttachEvent(GameEvents.BATTLE_ROUND_FINISH, onBattleRoundFinish);

        EventsMgr.instance.AttachEvent(GameEvents.GAME_LEVEL_CHANGE, onGameLevelChange);
        EventsMgr.instance.AttachEvent(GameEvents.HERO_ATTRI_CHANGE, onHeroAttriChange);

		EventsMgr.instance.AttachEvent(GameEvents.ACTIVITY_END, onActivityEnd);
		EventsMgr.instance.AttachEvent(GameEvents.ACTIVITY_START, onActivityStart);
		EventsMgr.instance.AttachEvent(GameEvents.ACTIVITY_FORENOTICE, onActivityForenotice);

        // The ads button starts non-interactable and gets a UnityAdsButton component attached.
        ButtonAds.interactable = false;
        ButtonAds.gameObject.AddComponent<UnityAdsButton>();

		itemNormal = transform.Find("UINormal").gameObject.AddComponent<ItemNormal>();
        itemNormal.initComponent();

        uiThief = transform.Find("UIThief").gameObject.AddComponent<UIThief>();
        uiThief.initComponent();

		uiUserInfo = transform.Find("UIUserInfo").gameObject.AddComponent<UIUserInfo>();
		uiUserInfo.initComponent();

        uiNextLevelTip = transform.Find("UINextLvTip").gameObject.AddComponent<UINextLevelTipLogic>();
        uiNextLevelTip.initComponent();

		int pos = 0;
		Transform attriTrans = null;
		AttriLogic attriLogic = null;
		// Attribute rows are discovered as Attri1, Attri2 and so on, and discovery stops at the
		// first missing index, so the rows must be numbered contiguously from 1. Each row gets its
		// own index.
		for (pos = 1; pos <= int.MaxValue; pos++)
		{
			attriTrans = transform.Find("Attri" + pos);
			if (null == attriTrans)
			{
				break;
			}
			attriLogic = attriTrans.gameObject.AddComponent<AttriLogic>();
			attriLogic.initComponent(pos);
		}

        RectTransform NpcPoint = transform.Find("npcAllEffectPoint").GetComponent<RectTransform>();
        RectTransform playerPoint = transform.Find("playerAllEffectPoint").GetComponent<RectTransform>();

        TextLv.text = "Lv." + GameManager.instance.userModel.gameLv;


        battleLogic = BattleLogic.instance;

        // Boss, NPCs, the thief and AnotherPlayer receive the two effect points as (playerPoint,
        // NpcPoint), while the player and friends receive them in the opposite order, (NpcPoint,
        // playerPoint).
        BattleItemLogic bossLogic = transform.Find("Boss").gameObject.AddComponent<BattleItemLogic>();
        bossLogic.initComponent(playerPoint, NpcPoint);
        battleLogic.setBoss(bossLogic);
        
        BattleItemLogic npcLogic = null;
        int NpcCount = 0;
        // Same contiguous discovery as the attribute rows. For example, if Npc1 to Npc3 exist and
        // Npc4 does not, the loop breaks with pos = 4 and NpcCount becomes 3.
        for (pos = 1; pos <= int.MaxValue; pos++)
        {
            Transform trans = transform.Find("Npc" + pos);
            if (null == trans) { break; }

            npcLogic = trans.gameObject.AddComponent<BattleItemLogic>();
            npcLogic.initComponent(playerPoint, NpcPoint);
            battleLogic.setNpc(pos, npcLogic);
        }
        NpcCount = pos - 1;

        ThiefBattleItemLogic thiefLogic = transform.Find("Thief").gameObject.AddComponent<ThiefBattleItemLogic>();
        thiefLogic.initComponent(playerPoint, NpcPoint);
        battleLogic.setThief(thiefLogic);

        BattleItemLogic playerLogic = transform.Find("Player").gameObject.AddComponent<BattleItemLogic>();
        playerLogic.initComponent(NpcPoint, playerPoint);
        battleLogic.setPlayer(playerLogic);

        BattleItemLogic friendLogic = null;
        int friendCount = 0;
        for (pos = 1; pos <= int.MaxValue; pos++)
        {
            Transform trans = transform.Find("Friend" + pos);
            if (null == trans) { break; }
            
            friendLogic = trans.gameObject.AddComponent<BattleItemLogic>();
            friendLogic.initComponent(NpcPoint, playerPoint);
            battleLogic.setFriend(pos, friendLogic);
        }
        friendCount = pos - 1;


        BattlePetLogic petLogic = null;
        int petCount = 0;
        for (pos = 1; pos <= int.MaxValue; pos++)
        {
            Transform trans = transform.Find("Pet" + pos);
            if (null == trans) { break; }

            petLogic = trans.gameObject.AddComponent<BattlePetLogic>();
            petLogic.initComponent();
            battleLogic.setPet(pos, petLogic);
        }
        petCount = pos - 1;

        // 高级竞技的玩家
        BattleItemLogic anotherPlayerLogic = transform.Find("AnotherPlayer").gameObject.AddComponent<BattleItemLogic>();
        anotherPlayerLogic.initComponent(playerPoint, NpcPoint);
        battleLogic.setAnotherPlayer(anotherPlayerLogic);

        // 高级竞技玩家的宠物
        BattlePetLogic otherPetLogic = null;
        int otherPetCount = 0;
        for (pos = 1; pos <= int.MaxValue; pos++)
        {
            Transform trans = transform.Find("OtherPet" + pos);
            if (null == trans) { break; }

            otherPetLogic = trans.gameObject.AddComponent<BattlePetLogic>();
            otherPetLogic.initComponent();
            battleLogic.setOtherPet(pos, otherPetLogic);
        }
        otherPetCount = pos - 1;

        // createList is called with a name prefix, and the slots are then addressed by position id
        // through getItem.
        playerSkillItemList = new old.FixedList<ItemSkill, UserModel.SysSkillPosition>();
        playerSkillItemList.createList(this.transform, "ItemSkill", false);

        npcskillItemList = new old.FixedList<ItemNpcSkill, SysArenaSkill>();
        npcskillItemList.createList(this.transform, "ItemNpcSkill_", false);

		bgm = gameObject.GetComponent<AudioSource>();
		// Adds an AudioSource only when the prefab has none, so an existing one is reused.
		if (null == bgm)
		{
			bgm = gameObject.AddComponent<AudioSource>();
		}
        bgm.clip = AudioPlayer.instance.bgmNormal;
		bgm.loop = true;
		// Respects the saved music setting at startup. onBGMStateChange handles later toggles.
		if (GameManager.instance.userModel.isBGMOn)
		{
			bgm.Play();
		}
		else
		{
			bgm.Stop();
		}

        

        // BattleLogic keeps onBattleEndHandle and onBattleStart as callbacks, which is how battle
        // flow reaches this screen's timers.
        BattleLogic.instance.init(friendCount, NpcCount, petCount, otherPetCount, onBattleEndHandle, onBattleStart);
        // The first battle is a NORMAL battle built from the user's current game level.
        BattleLogic.instance.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(GameManager.instance.userModel.gameLv, false));

		refresh();
        refreshAutoSkillButton();
		refreshActivity();
        refreshMainUI();
    }

    private void refreshMainUI()
    {
        var bgBg = this.transform.Find("ImageBg").gameObject.GetComponent<Image>();
        bgBg.sprite = AssetsManager.instance.getSprite("mainui.bundle", "assets/images/mainui/bg_main.jpg");
    }

    /// <summary>
    /// Public entry point for when the screen actually begins; it shows the hang-up (offline)
    /// reward through GameManager.
    /// </summary>
    public void realStart()
    {
        GameManager.instance.showHangUpReward();
    }

    public void realStop()
    {
        BattleLogic.instance.stopBattle();
    }

    /// <summary>
    /// Runs each frame after all Update calls, so the battle result is checked once that frame's
    /// battle updates have run.
    /// </summary>
    void LateUpdate()
    {
        BattleLogic.instance.checkBattleResult();
    }

    private void onGameLevelChange(object data)
    {
        this.refreshOfflineExpAndGold();
    }

    private void onHeroAttriChange(object data)
    {
        this.refreshOfflineExpAndGold();
    }

	private void onActivityEnd(object data)
	{
		this.refreshActivity();

        // Each activity event first re-evaluates the activity panel's visibility, then shows its
        // own tip text.
        GameManager.instance.viewManager.showTips("活动已经结束");
	}
	
	private void onActivityStart(object data)
	{
		this.refreshActivity();

        GameManager.instance.viewManager.showTips("活动已经开启");
	}
	
	private void onActivityForenotice(object data)
	{
		this.refreshActivity();

        GameManager.instance.viewManager.showTips("活动即将开启");
	}

    /// <summary>
    /// Shows per-minute offline exp and gold from the user model. It is re-run on level, hero
    /// attribute, user info, VIP and date changes, because each of these feeds the rates.
    /// </summary>
    private void refreshOfflineExpAndGold()
    {
        TextOfflineExp.text = "离线经验:" + GameManager.instance.userModel.getOfflineExpPerMinu() + "/m";
        TextOfflineGold.text = "离线金币:" + GameManager.instance.userModel.getOfflineGoldPerMinu() + "/m";
    }

    /// <summary>
    /// Called by BattleLogic when a battle begins. It switches the music to the new battle type's
    /// clip and hides the countdown tip. It also drops any pending startNextBattle so a stale
    /// transition can't fire. Then it restarts the player auto-skill check one second later with
    /// the cursor back at ONE.
    /// </summary>
    private void onBattleStart()
    {
        refreshBgm();
        this.uiNextLevelTip.hide();
        CancelInvoke(METHED_START_NEXT_BATTLE);
        CancelInvoke(METHED_CHECK_AUTO_SKILL_RELEASE);
        Invoke(METHED_CHECK_AUTO_SKILL_RELEASE, 1.0f);
        this.curSkillPositionId = (int)UserModel.SysSkillPosition.ONE;
    }

    /// <summary>
    /// A finished round stops NPC auto-release. startNpcSkillAutoRelease re-arms it.
    /// </summary>
    private void onBattleRoundFinish(object data)
    {
        stopNpcSkillAutoRelease();
    }

    private void refreshTime()
    {
		this.TextServerTime.text = TimeUtils.instance.getTimeformat();
    }

	/// <summary>
	/// Invoke and CancelInvoke look methods up by these strings, so they must match the method
	/// names exactly. A rename of startNextBattle or checkAutoSkillRelease would silently stop the
	/// timers.
	/// </summary>
	private const string METHED_START_NEXT_BATTLE = "startNextBattle";
	private const string METHED_CHECK_AUTO_SKILL_RELEASE = "checkAutoSkillRelease";
    /// <summary>
    /// Holds the continuation passed to onBattleEndHandle until startNextBattle runs it after the
    /// delay.
    /// </summary>
    private BattleLogic.ToNextBattleHandle tmpHandle;

	/// <summary>
	/// Called by BattleLogic when a battle ends. Player auto-skill checks are stopped either way. A
	/// delay of zero or less runs the continuation at once; otherwise it is stored and run by
	/// startNextBattle after delaySec seconds while the countdown tip is shown. For example,
	/// delaySec = 3 shows a 3-second countdown and then starts the next battle.
	/// </summary>
	public void onBattleEndHandle(int delaySec, BattleLogic.ToNextBattleHandle handle)
	{
        CancelInvoke(METHED_CHECK_AUTO_SKILL_RELEASE);
		if (delaySec <= 0)
		{
			handle();
			this.uiNextLevelTip.hide();
			return ;
		}
        tmpHandle = handle;
		Invoke(METHED_START_NEXT_BATTLE, delaySec);
        this.uiNextLevelTip.start(delaySec);
	}

	/// <summary>
	/// Invoked by name after the delay set in onBattleEndHandle. It relies on tmpHandle having been
	/// stored there.
	/// </summary>
	private void startNextBattle()
	{
        tmpHandle();
		this.uiNextLevelTip.hide();
	}

    public void startUserSkillAutoRelease()
    {
        needCheckVip = false;
    }

    public void stopUserSkillAutoRelease()
    {
        needCheckVip = true;
    }

    /// <summary>
    /// While gated (needCheckVip set and isAutoSkill off), it only re-polls every second. Otherwise
    /// it tries up to three slots from the cursor, fires the first one that has a skill and is not
    /// cooling, and advances past it. For example, with the cursor at 2, slot 2 cooling and slot 3
    /// ready, slot 3 fires and the cursor becomes 4, which wraps to ONE on the next tick. It always
    /// re-arms itself, so only CancelInvoke stops it.
    /// </summary>
    private void checkAutoSkillRelease()
    {
        if (needCheckVip && !GameManager.instance.userModel.isAutoSkill)
        {
            Invoke(METHED_CHECK_AUTO_SKILL_RELEASE, 1.0f);
            return ;
        }
        for (int loop = 0; loop < 3; loop++)
        {            
            if (curSkillPositionId > (int)UserModel.SysSkillPosition.THREE)
            {
                curSkillPositionId = (int)UserModel.SysSkillPosition.ONE;
            }
            // Assumes getItem returns an ItemSkill for every position from ONE to THREE; the
            // as-cast would yield null otherwise.
            ItemSkill itemSkill = playerSkillItemList.getItem(curSkillPositionId) as ItemSkill;
            if (itemSkill.hasSkill && !itemSkill.isCooling)
            {
                itemSkill.releaseSkill();
                curSkillPositionId++;
                break;
            }
            else
            {
                curSkillPositionId++;
            }
        }
        Invoke(METHED_CHECK_AUTO_SKILL_RELEASE, 1.0f);
    }


    void OnVipClick(GameObject go)
    {
		GameManager.instance.viewManager.showVip();
    }

    private void onBGMStateChange(object data)
    {
        if (GameManager.instance.userModel.isBGMOn)
        {
			refreshBgm();
        }
        else
        {
			// Clearing the clip when turning music off means refreshBgm later sees a different
			// clip and calls Play again.
			if (bgm.isPlaying)
			{
				bgm.Stop();
				bgm.clip = null;
			}
        }

    }

    private void onAudioStateChange(object data)
    {
    }

    /// <summary>
    /// Picks the clip for the current battle type. It restarts playback only when the clip changes
    /// or playback has stopped, so the same track keeps playing instead of jumping back to its
    /// start.
    /// </summary>
    private void refreshBgm()
    {
        if (!GameManager.instance.userModel.isBGMOn)
        {
            return;
        }
        AudioClip clip = battleLogic.curBattleTypeLogic.getBgm();
        if (bgm.clip != clip)
        {
            bgm.clip = clip;
            bgm.Play();
        }
        else {
			if (!bgm.isPlaying)
			{
				bgm.Play ();
			}
		}
    }

    /// <summary>
    /// A null dictionary hides all three NPC slots. Otherwise every slot is shown and gets the
    /// skill stored under its 1-based position, or null when that key is missing. For example, {1:
    /// a, 3: b} gives slot 0 a, slot 1 null and slot 2 b.
    /// </summary>
    public void setNpcSkillList(Dictionary<int, SysArenaSkill> npcSkillDic)
    {
        for (int loop = 0; loop < 3; loop++)
        {
            if (null == npcSkillDic)
            {
                npcskillItemList.itemList[loop].gameObject.SetActive(false);
            }
            else
            {
                npcskillItemList.itemList[loop].gameObject.SetActive(true);
                int pos = loop + 1;//postion是从1开始
                if (npcSkillDic.ContainsKey(pos))
                {
                    npcskillItemList.itemList[loop].setData(npcSkillDic[pos]);
                }
                else
                {
                    npcskillItemList.itemList[loop].setData(null);
                }
            }
        }
    }

    /// <summary>
    /// Restarts NPC auto-release from position 1, with the first check one second later. The
    /// CancelInvoke first keeps repeated calls from stacking timers.
    /// </summary>
    public void startNpcSkillAutoRelease()
    {
        CancelInvoke(METHED_CHECK_NPC_AUTO_SKILL_RELEASE);
        curNpcSkillPositionId = 1;
        Invoke(METHED_CHECK_NPC_AUTO_SKILL_RELEASE, 1.0f);

    }

    public void stopNpcSkillAutoRelease()
    {
        CancelInvoke(METHED_CHECK_NPC_AUTO_SKILL_RELEASE);
    }

    private const string METHED_CHECK_NPC_AUTO_SKILL_RELEASE = "checkNpcAutoSkillRelease";

    /// <summary>
    /// Works the same way as checkAutoSkillRelease but has no VIP or setting gate. It re-arms every
    /// second until stopNpcSkillAutoRelease cancels it.
    /// </summary>
    private void checkNpcAutoSkillRelease()
    {
        for (int loop = 0; loop < 3; loop++)
        {
            if (curNpcSkillPositionId > 3)
            {
                curNpcSkillPositionId = 1;
            }
            ItemNpcSkill itemSkill = npcskillItemList.getItem(curNpcSkillPositionId) as ItemNpcSkill;
            if (itemSkill.hasSkill && !itemSkill.isCooling)
            {
                itemSkill.releaseSkill();
                curNpcSkillPositionId++;
                break;
            }
            else
            {
                curNpcSkillPositionId++;
            }
        }
        Invoke(METHED_CHECK_NPC_AUTO_SKILL_RELEASE, 1.0f);
    }



    private void onUserInfoChange(object data)
    {
        refreshUserLv();
        refreshOfflineExpAndGold();
    }

    private void refreshUserLv()
    {
        // Shows the reincarnation level and the user level joined by the two suffix characters,
        // for example "2转35级" for reincarnationLv 2 and userLv 35.
        TextLv.text = GameManager.instance.userModel.reincarnationLv + "转" + GameManager.instance.userModel.userLv + "级";
    }

    /// <summary>
    /// A VIP gets the coloured badge, and any ShiningEffect is removed. A non-VIP gets the normal
    /// badge drawn with the gray material, and a single ShiningEffect is ensured. If isVip is true
    /// but neither isSuperVip nor isNormalVip is, the sprite and text keep whatever they showed
    /// before.
    /// </summary>
    private void refreshVip()
    {
        TextVip.gameObject.SetActive(GameManager.instance.userModel.isVip);
        if (GameManager.instance.userModel.isVip)
        {
            ImageVip.material = null;
            if (GameManager.instance.userModel.isSuperVip)
            {
                ImageVip.sprite = Main.instance.superVipSprite;
            }
            else if(GameManager.instance.userModel.isNormalVip)
            {
                ImageVip.sprite = Main.instance.normalVipSprite;
            }
            ShiningEffect shiningEff = ImageVip.gameObject.GetComponent<ShiningEffect>();
            if (null != shiningEff)
            {
                GameObject.Destroy(shiningEff);
            }
        }
        else
        {
            ImageVip.sprite = Main.instance.normalVipSprite;
            ImageVip.material = Main.instance.spriteGrayMaterial;
            ShiningEffect shiningEff = ImageVip.gameObject.GetComponent<ShiningEffect>();
            if (null == shiningEff)
            {
                shiningEff = ImageVip.gameObject.AddComponent<ShiningEffect>();
            }
        }

        if (TextVip.gameObject.activeSelf)
        {
            if (GameManager.instance.userModel.isSuperVip)
            {
                TextVip.text = "SVIP";
            }
            else if (GameManager.instance.userModel.isNormalVip)
            {
                TextVip.text = "VIP";
            }
        }
    }

	/// <summary>
	/// The ButtonActivity null check binds the click listener once, so repeated refreshes don't
	/// stack handlers. The sprites are reloaded from the activitys bundle on every call while the
	/// panel is visible.
	/// </summary>
	private void refreshActivity()
	{
		this.SubActivityUI.gameObject.SetActive(GameManager.instance.activityModel.isActivityShow);
		if (this.SubActivityUI.gameObject.activeSelf)
		{
			if (null == this.ButtonActivity)
			{
				this.ButtonActivity = this.SubActivityUI.Find("ButtonActivity").GetComponent<Button>();
				this.ButtonActivity.onClick.AddListener(onButtonActivityClick);
			}
			var itemActivity = this.SubActivityUI.Find("ButtonActivity").gameObject.GetComponent<Image>();
			itemActivity.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/btn_activity.png");
			
			var imageDianSng1 = this.SubActivityUI.Find("ImageIcon1").gameObject.GetComponent<Image>();
			imageDianSng1.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_icon_2.png");
			
			var imageDianSng2 = this.SubActivityUI.Find("ImageIcon2").gameObject.GetComponent<Image>();
			imageDianSng2.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_icon_3.png");
			
			var imageIcon3 = this.SubActivityUI.Find("ImageIcon3").gameObject.GetComponent<Image>();
			imageIcon3.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_icon_3.png");
			
			var imageIcon4 = this.SubActivityUI.Find("ImageIcon4").gameObject.GetComponent<Image>();
			imageIcon4.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_icon_2.png");
			
			var imageIcon5 = this.SubActivityUI.Find("ImageIcon5").gameObject.GetComponent<Image>();
			imageIcon5.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_icon_2.png");
			
			var imageIcon6 = this.SubActivityUI.Find("ImageIcon6").gameObject.GetComponent<Image>();
			imageIcon6.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_icon_2.png");
			
			var imageIcon7 = this.SubActivityUI.Find("ImageIcon7").gameObject.GetComponent<Image>();
			imageIcon7.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_icon_4.png");
			
			var imageIcon8 = this.SubActivityUI.Find("ImageIcon8").gameObject.GetComponent<Image>();
			imageIcon8.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_icon_1.png");
			
			var imageIcon9 = this.SubActivityUI.Find("ImageIcon9").gameObject.GetComponent<Image>();
			imageIcon9.sprite = AssetsManager.instance.getSprite("activitys.bundle", "assets/images/activitys/activity_icon_1.png");
		}
	}

    /// <summary>
    /// Full repaint from the user model, run once at the end of Start. The event handlers each call
    /// only the parts they affect.
    /// </summary>
    private void refresh()
    {
        TextName.text = GameManager.instance.userModel.name;
        refreshUserLv();
        refreshReleaseSkills();
        refreshVip();
        refreshTime();
        refreshOfflineExpAndGold();
    }

    private void onVipStateChagne(object data)
    {
        refreshVip();
        refreshOfflineExpAndGold();
    }

    private void onDateChange(object data)
    {
        refreshVip();
        refreshOfflineExpAndGold();
    }

    private void onNextLevelStart(object data)
    {
	}

    private void onServerTimeEvent(object data)
    {
        refreshTime();
    }

    private void onTestAllDie(object data)
    {
        battleLogic.TestAllDie();
    }

    private void onTestNpcDie(object data)
    {
        // A null payload uses the default of 10000; any other payload must be a boxed int, or the
        // cast throws InvalidCastException.
        battleLogic.TestNpcDie(null == data ? 10000 : (int)data);
    }

    private void onTestPlayerDie(object data)
    {
        battleLogic.TestPlayerDie(null == data ? 10000 : (int)data);
    }

    private void onHeroReleaseSkillChange(object data)
    {
        refreshReleaseSkills();
    }

    /// <summary>
    /// Runs at startup and whenever the hero's release skills change event fires, re-filling the
    /// player skill slots.
    /// </summary>
    private void refreshReleaseSkills()
    {
        playerSkillItemList.setData(null, null);
    }

    private void onHeadClick(GameObject go)
    {
		GameManager.instance.viewManager.showRole();
    }

	private void onButtonRoleClick()
	{
		GameManager.instance.viewManager.showRole();
	}

	private void onButtonSettingClick()
	{
		GameManager.instance.viewManager.showSetting();
	}

	private void onButtonSkillClick()
	{
        GameManager.instance.viewManager.showHeroSkill();
	}

    private void onButtonTeamClick()
    {
        GameManager.instance.viewManager.showPanel<PanelSign>(null);
    }

    private void onButtonSceneClick()
    {
        NewViewReg.instance.showPanel("PanelSecretSelect", null);
    }

	/// <summary>
	/// Does nothing while the activity model has no sysActivity. Otherwise it opens the activity
	/// panel with that activity as its data.
	/// </summary>
	private void onButtonActivityClick()
	{
		if (null == GameManager.instance.activityModel.sysActivity)
		{
			return;
		}
        NewViewReg.instance.showPanel("PanelActivity", GameManager.instance.activityModel.sysActivity);
	}

    private void onButtonDifficultClick()
    {
        GameManager.instance.viewManager.showArmorForged();
    }

	private void onButtonShopClick()
	{
        GameManager.instance.viewManager.showShop(0);
	}

	/// <summary>
	/// The arena opens only if the config allows entry, which shows its own tip otherwise, and the
	/// user level is at least arenaUserLvLimit. The config check runs first.
	/// </summary>
	private void onButtonRankClick()
	{

		if (!GameManager.instance.cfgManager.canEnterArena)
		{
			GameManager.instance.viewManager.showWarning(GameManager.instance.cfgManager.arenaTips);
			return ;
		}
		if (GameManager.instance.userModel.userLv < GameManager.instance.cfgManager.arenaUserLvLimit)
		{
			GameManager.instance.viewManager.showWarning("您的玩家等级不足" + GameManager.instance.cfgManager.arenaUserLvLimit + "级,请提高后再来挑战");
			return ;
		}

		GameManager.instance.viewManager.showPanel<PanelArenaPlayerSpace.PanelArenaPlayer>(null);
	}

    private void onButtonFreeClick()
    {
        GameManager.instance.viewManager.showTips("敬请期待");
    }

    private void onButtonBookClick()
    {
        GameManager.instance.viewManager.showTips("敬请期待");
    }

    private void onButtonBuffClick()
    {
        GameManager.instance.viewManager.showTips("敬请期待");
    }

    private void onButtonGiftClick()
    {
        GameManager.instance.viewManager.showTips("敬请期待");
    }

    private void onButtonPartnerClick()
    {
        GameManager.instance.viewManager.showPet();
    }

	private void onButtonShareClick()
	{
        GameManager.instance.viewManager.showPanel<PanelShare>(null);
	}

    /// <summary>
    /// Toggling is refused during an arena battle and for non-VIP users. Otherwise it flips the
    /// saved isAutoSkill flag, which checkAutoSkillRelease reads on its next tick.
    /// </summary>
    private void onButtonAutoSkillClick()
    {
        if (BattleLogic.instance.battleType == BattleLogic.BATTLE_TYPE.ARENA)
        {
            GameManager.instance.viewManager.showWarning("竞技场比赛中无法设置");
            return ;
        }
        if (!GameManager.instance.userModel.isVip)
        {
            GameManager.instance.viewManager.showWarning("需要开通vip");
            return ;
        }
        GameManager.instance.userModel.isAutoSkill = !GameManager.instance.userModel.isAutoSkill;
        refreshAutoSkillButton();
    }

    private void refreshAutoSkillButton()
    {
        // The button is drawn white when auto-skill is on and with a dim gray-brown tint (RGB 113,
        // 102, 102 out of 255) when it is off.
        if (GameManager.instance.userModel.isAutoSkill)
        {
            ButtonAutoSkill.GetComponent<Image>().color = Color.white;
        }
        else
        {
            ButtonAutoSkill.GetComponent<Image>().color = new Color(113f / 255f, 102f / 255f, 102f / 255f, 1.0f);
        }
    }
}
