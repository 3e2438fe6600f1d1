/*
 * Holds the player's whole saved state and most of the actions that change it. It covers
 * XOR-masked currencies and levels, dictionaries of goods, armors, pets and pet fragments, the
 * shop, charge and VIP records, and the role, whose attributes are rebuilt from level, armor,
 * gems, pets, VIP, runes and talents. loadFromJson (local stores) and setServerData (an uploaded
 * object) load the stores, call loadUserRole and then resetLevel, and only after that subscribe to
 * the server-time event that drives the daily resets. Most actions check a cost or free bag space,
 * change the dictionaries, recompute the affected hero with resetHeroAttri where stats move, and
 * raise EventsMgr events so views refresh. saveData and addUploadData write the same eleven stores
 * back under the KEY_ constants.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using LitJson;
using Assets.Scripts.model.itemobjs;

//角色的数据模型
public class UserModel:BaseModel {
	
	/// <summary>
	/// Per-launch random masks for the numbers kept below: a masked property stores value^key and
	/// reads stored^key, so with a key of 5 a pack size of 50 is held as 55 and read back as 50.
	/// Because the key is drawn again when the class is first used, masked values are saved through
	/// their properties (see getUserProfileJsonString), never as raw fields.
	/// </summary>
	public static int DATA_INT_KEY=UnityEngine.Random.Range(0,65535);
	/// <summary>
	/// Mask for exp only; it draws from the same 0 to 65534 range as the int key, because
	/// Random.Range with ints excludes its upper bound.
	/// </summary>
	public static long DATA_LONG_KEY=UnityEngine.Random.Range(0,65535);
	/// <summary>
	/// Read by refreshShopMoney to price the next paid refresh and raised by
	/// refreshShopListUseMoney; checkShopRefreshByMoneyDailyNum and onServerTime put it back to 0
	/// on a new day.
	/// </summary>
	public int shopRefreshByMoneyDailyNum=0;	//通过钻石刷新商店物品当日次数

	//加密数据，勿读写
	private long _exp;
	/// <summary>
	/// _gold and _money hold masked values; use gold and money, which apply DATA_INT_KEY on every
	/// read and write.
	/// </summary>
	private int _gold;
	private int _money;

	/// <summary>
	/// Running sum of the amounts passed to payNumAdd; totalPayChange and onFirstCharge compare it
	/// with each pet's totalPay and firstPay thresholds to grant pets.
	/// </summary>
	public int totalPay=0;
	/// <summary>
	/// Positive once gainFirstChargeReward has run; hasGainFirstChargeReward tests it to refuse a
	/// second claim.
	/// </summary>
	public int firstChargeRewardNum=0;
	public bool canChallengeBoss=false;
	/// <summary>
	/// Unclaimed purchase bonuses: buySVip and buyVip each add one, and gainSVipBonus and
	/// gainVipBonus each spend one for a fixed diamond amount.
	/// </summary>
	public int sVipBonusNum=0;
	public int vipBonusNum =0;
	/// <summary>
	/// Server time of the last daily VIP diamond claim; the claim opens again once this is earlier
	/// than today's start time, curDateTime.
	/// </summary>
	public long lastSVipDailyMoney=0;
	public long lastVipDailyMoney=0;
	/// <summary>
	/// VIP windows in server seconds, inclusive at both ends (see isNormalVip and isSuperVip).
	/// Buying either kind can move the normal VIP window so it starts where the super VIP window
	/// ends.
	/// </summary>
	public long sVipStartTime = 0;
	public long sVipEndTime = 0;
	public long vipStartTime = 0;
	public long vipEndTime = 0;
	/// <summary>
	/// Also serves as the day marker: checkDailyDataWhenLoginOrFromPauseOrPassedNewDay resets daily
	/// data when this is earlier than curDateTime, and showHangUpReward pays for the time from it
	/// to now.
	/// </summary>
	public long lastHangupStartTime=0;	//最后一次挂机开始时间
	/// <summary>
	/// Stamped by autoRefreshShopList; checkAutoRefreshShop refreshes again once more than
	/// shopAutoRefreshDuration seconds have passed since.
	/// </summary>
	public long lastAutoRefreshShopTime =0;
	/// <summary>
	/// Raised by payNumAdd after its first-charge test; isFirstCharge stays true only while this is
	/// zero or less.
	/// </summary>
	public int chargeTimes =0;
	public string deviceUniqueIdentifier ;
	public string createRoleVersion;
	/// <summary>
	/// Created by createRandomUid in createRole, or when a loaded profile has no userId.
	/// </summary>
	public string userId;
	public bool hasShared=false;//当天是否已经分享
	public bool isAutoSkill=false;//是否自动释放技能
	public int reincarnationLv=0;		//转生次数
	/// <summary>
	/// Set by addUnityAdsMoney; getAdLeftTime counts the ad cooldown from it.
	/// </summary>
	public long lastAdTime=0;
	/// <summary>
	/// Raised by addUnityAdsMoney and put back to 0 by dailyDataHandle.
	/// </summary>
	public int todayAdNums=0;	//今日观看广告的次数
	private const int DEFALUT_PACK_NUM =50;
	/// <summary>
	/// Set by createRole so that loadFromJson skips the saved profile and keeps the starting values
	/// just assigned.
	/// </summary>
	private bool isNewPlayer=false;
	/// <summary>
	/// Starting value of autoArmorId; autoSysArmorId increments before returning, so the first
	/// armor created gets this value plus one.
	/// </summary>
	private const int SYS_ARMOR_ID_START=10000000;
	//创建角色版本
	public const string CREATE_ROLE_KEY="CREATE_ROLE_KEY_2";
	/// <summary>
	/// Store keys: each names one JSON string written by saveData and addUploadData and read back
	/// by loadFromJson and setServerData.
	/// </summary>
	public const string KEY_USER_PROFILE="UserProfile";
	public const string KEY_GOODS="goods";
	public const string KEY_ARMORS="armors";
	public const string KEY_PETFRAGMENT="petFragments";
	public const string KEY_PETS="pets";
	public const string KEY_SHOPS="shops";
	public const string KEY_CHARGES="charges";
	public const string KEY_MONEY_UNLOCK_STONE_HOLE="unlockhole";
	public const string KEY_DAILY_FLAG="dailyFlag";
	public const string KEY_HANGUP_GOOD_USE="hangUpGoodUse";
	public const string KEY_ROLE="Role";
	/// <summary>
	/// Serves both as the daily-flag key that isTodayNeedShowNotice tests and as the value
	/// setDailyFlag stores under any key.
	/// </summary>
	public const int DAILY_FLAG_SHOW_NOTICE=1;
	public enum ATTRI { ATTACK = CfgManager.CfgHeroAttri.ATTRI_ATK_NORMAL, DEFENCE = CfgManager.CfgHeroAttri.ATTRI_DEF_NORMAL, HP = CfgManager.CfgHeroAttri.ATTRI_HP, CRIT = CfgManager.CfgHeroAttri.ATTRI_CRIT_RATE }//每日是否显示加速help面板

	public const int GOOD_IDENTIFY_LOW =90900;
	public const int GOOD_IDENTIFY_HIGH =90901;

	/// <summary>
	/// Built once from cfgManager.adsDrops by the adsResouece property and reused for every ad
	/// reward after that.
	/// </summary>
	private CfgManager.CfgRandomResource _adsResouece;

	//钻石消费生成实时战报的类型 begin
	public const int MONEY_USE_TYPE_MIX_RUNE =100;
	/// <summary>
	/// Type codes passed to useMoney, which forwards them with the amount to
	/// viewManager.addMoneyUseData. MONEY_USE_TYPE_MIX_RUNE (100) is also used below as the draw
	/// cap in the attribute loops, in the strengthening gold formula and in the derived skill
	/// attribute ids, so changing its value changes those too.
	/// </summary>
	public const int MONEY_USE_TYPE_UNLOCK_RUNE_POS =99;
	public const int MONEY_USE_TYPE_FILLUP_SIGN=98;
	public const int MONEY_USE_TYPE_RESET_ARMOR_ATTRI=97;
	public const int MONEY_USE_TYPE_BUY_SECRET_BATTLE_NUM=96;
	public const int MONEY_USE_TYPE_SECRET_SAODANG=95;
	public const int MONEY_USE_TYPE_UNLOCK_BAG=94;
	//钻石消费生成实时战报的类型 end

	public class SysSkillPosition:IMetaData{
		/// <summary>
		/// One equipped skill slot. Slots live in skillPositionDic keyed by pos, the same value
		/// getIntKey returns, so each slot holds at most one skill.
		/// </summary>
		public const int ONE = 1, THREE = 3;
		public int cfgSkillId;
		public int pos=1;	//4个技能位置，1-4

		public SysSkillPosition(){}

		/// <summary>
		/// Reads the same two keys that toJsonData writes.
		/// </summary>
		public void fromJson(LitJson.JsonData data){
			pos=(int)data["pos"];
			cfgSkillId=(int)data["cfgSkillId"];
		}

		/// <summary>
		/// Looked up from cfgManager on every access; nothing is cached here.
		/// </summary>
		public CfgManager.CfgSkill cfgSkill{
			get {
				return GameManager.instance.cfgManager.getSkill(cfgSkillId);
			}
		}

		public LitJson.JsonData toJsonData()
		{
			LitJson.JsonData jd=new LitJson.JsonData();
			jd["pos"]=pos;
			jd["cfgSkillId"]=cfgSkillId;
			return jd;
		}

		public int getIntKey(){
			return pos;
		}
	}


	/// <summary>
	/// An unlocked skill and its level, keyed by cfgSkillId in unlockedSkillDic, so each skill can
	/// be unlocked only once per hero.
	/// </summary>
	public class SysHeroSkill:IMetaData
	{
		public int cfgSkillId;
		public int level=1;	//技能等级，注意只有角色的技能才有

		public SysHeroSkill(){}

		public CfgManager.CfgSkill cfgSkill{
			get {
				return GameManager.instance.cfgManager.getSkill(cfgSkillId);
			}
		}

		/// <summary>
		/// Goes through cfgSkill, so the config lookup runs on every read.
		/// </summary>
		public Sprite imageSprite
		{
			get{ return cfgSkill.imageSprite;}
		}

		public void fromJson(LitJson.JsonData data)
		{
			cfgSkillId=(int)data["cfgSkillId"];
			level=(int)data["level"];
		}

		public LitJson.JsonData toJsonData()
		{
			LitJson.JsonData jd=new LitJson.JsonData();
			jd["cfgSkillId"]=cfgSkillId;
			jd["level"]=level;
			return jd;
		}

		public int getIntKey(){
			return cfgSkillId;
		}
	}

	/// <summary>
	/// A hero with fixed base attributes: AP 100, DP 50, HP 5000 and SP 3000. It does not override
	/// resetHeroAttri, so SysHero.resetHeroAttri copies these values into attriDic and then adds
	/// its equipment and bonuses.
	/// </summary>
	public class SysFriend:SysHero{
		public SysFriend(){
			baseAttriDic.Add(BattleHero.KEY_ATTRI_AP,100);
			baseAttriDic.Add(BattleHero.KEY_ATTRI_DP,50);
			baseAttriDic.Add(BattleHero.KEY_ATTRI_HP,5000);
			baseAttriDic.Add(BattleHero.KEY_ATTRI_SP,3000);
		}
	}

	/// <summary>
	/// The player's own hero. Its level picks base attributes and skill unlocks from the current
	/// reincarnation rule, it saves parts, buffs, skills and skill positions as one JSON string,
	/// and it shares the user's pet dictionary for pet bonuses.
	/// </summary>
	public class SysRole:UserModel.SysHero
	{
		public bool hasResetHeroAttri=false;
		/// <summary>
		/// Starts at -1 so that the first assignment of any real level differs and runs the
		/// recompute and the unlock steps.
		/// </summary>
		private int _level=-1;
		public string KEY_PARTS="parts";
		public string KEY_SKILLS="skills";
		public string KEY_SKILL_POS="skillPos";
		public string KEY_BUFFS="buffs";

		public SysRole()
		{
			
		}
		/// <summary>
		/// Assigning the current value does nothing, so a caller that needs a recompute without a
		/// level change calls resetHeroAttri itself, as loadUserRole does. A new value rebuilds the
		/// attributes first and then unlocks every skill due at or below the new level.
		/// </summary>
		public override int level {
			get {
				return _level;
			}
			set{
				if(value==_level){
					return;
				}
				_level=value;
				resetHeroAttri();	//基础属性重置

				unlockSkill();
			}
		}

		/// <summary>
		/// Adds a level-1 skill outside the level rules; an id that is already unlocked is left as
		/// it is. Unlike unlockSkill, it raises no event.
		/// </summary>
		public void TestUnlockSkill(int cfgSkillId){
			if(unlockedSkillDic.ContainsKey(cfgSkillId))
			{
				return;
			}

			SysHeroSkill sysSkill=new SysHeroSkill();
			sysSkill.cfgSkillId=cfgSkillId;
			sysSkill.level=1;
			unlockedSkillDic.Add(sysSkill.cfgSkillId,sysSkill);
		}

		/// <summary>
		/// Copies the computed attributes into dic with Add, so dic must not already hold any of
		/// these ids, or Add throws.
		/// </summary>
		public void setBattleAttri(Dictionary<int ,int> dic){
			foreach(KeyValuePair<int,int> kvp in attriDic){
				dic.Add(kvp.Key,kvp.Value);
			}
		}

		/// <summary>
		/// Returns the global skill list from cfgManager, not a list kept per hero.
		/// </summary>
		public override List<CfgManager.CfgSkillRelease> allSkillList{
			get {
				return GameManager.instance.cfgManager.allSkillList;
			}
		}

		public override List<CfgManager.CfgSkillRelease> autoSkillList{
			get {
				return null;
			}
		}

		/// <summary>
		/// Saves only parts, buffs, unlocked skills and skill positions. The level is not stored;
		/// loadUserRole sets it again from userLv.
		/// </summary>
		public string getJsonString(){
			LitJson.JsonData jd=new JsonData();
			jd[KEY_PARTS]= MyJsonUtils.getJsonDataByDictionary<SysHeroPart>(partDic);
			jd[KEY_BUFFS]=MyJsonUtils.getIntKeyIntValueJsonData(buffAttriDic);
			jd[KEY_SKILLS]=MyJsonUtils.getJsonDataByDictionary<SysHeroSkill>(unlockedSkillDic);
			jd[KEY_SKILL_POS]=MyJsonUtils.getJsonDataByDictionary<SysSkillPosition>(skillPositionDic);
			return jd.ToJson();
		}

		/// <summary>
		/// Replaces the saved collections. Parts are read without a Contains check, while skills,
		/// positions and buffs are optional keys that stay empty when absent. A null argument
		/// clears only the parts.
		/// </summary>
		public void loadFromJson(LitJson.JsonData roleJsonData){
			if(roleJsonData!=null)
			{
				partDic.Clear();
				MyJsonUtils.loadIntKeyDictionaryFromJsonArray<SysHeroPart>(roleJsonData[KEY_PARTS],partDic);
				unlockedSkillDic.Clear();
				if(roleJsonData.Contains(KEY_SKILLS))
				{
					MyJsonUtils.loadIntKeyDictionaryFromJsonArray<SysHeroSkill>(roleJsonData[KEY_SKILLS],unlockedSkillDic);
				}
				skillPositionDic.Clear();
				if(roleJsonData.Contains(KEY_SKILL_POS))
				{
					MyJsonUtils.loadIntKeyDictionaryFromJsonArray<SysSkillPosition>(roleJsonData[KEY_SKILL_POS],skillPositionDic);
				}
				buffAttriDic.Clear();
				if(roleJsonData.Contains(KEY_BUFFS))
				{
					MyJsonUtils.loadIntKeyIntValueFromJsonArray(roleJsonData[KEY_BUFFS],buffAttriDic);
				}

				// Links each part's armor back to this hero. An id missing from armorDic is logged
				// and cleared so the part reads as empty. This needs armorDic loaded first, which
				// both UserModel loaders do by loading armors before the role.
				SysArmor armor=null;
				foreach(KeyValuePair<int,SysHeroPart> kvp in partDic)
				{
					if(kvp.Value.sysArmorId>0){
						armor=GameManager.instance.userModel.getArmor(kvp.Value.sysArmorId);
						if(armor==null){
							LogManager.instance.postMsg("部位sysArmorId："+kvp.Value.sysArmorId+" 装备丢失");
							kvp.Value.sysArmorId=0;
						}
						else{
							armor.hero=this;
						}
					}
				}

				// Keeps a reference to the user's pet dictionary, so pets added or changed later
				// are seen by the next resetHeroAttri without calling this again.
				setPets(GameManager.instance.userModel.petDic);
			}
			else{
				partDic.Clear();
			}
			
		}

		/// <summary>
		/// Walks levels 1 through _level in the current reincarnation rule and unlocks each level's
		/// unlockSkillId that is not held yet, raising HERO_UNLOCK_SKILL_CHANGE once per new skill.
		/// Skills already held keep their level. Example: going from level 9 to 12 rescans levels 1
		/// to 12 but adds only skills that are still missing.
		/// </summary>
		private void unlockSkill(){
			int reincarnationLv=GameManager.instance.userModel.reincarnationLv;//转生等级
			CfgReincarnation reincarnationRule=GameManager.instance.cfgManager.getPlayerReincarnation(reincarnationLv);
			for(int i=1;i<=_level;i++){
				CfgManager.CfgPlayerLevel levelItem=reincarnationRule.getPlayerLevel(i);
				if(levelItem.unlockSkillId>0&&!unlockedSkillDic.ContainsKey(levelItem.unlockSkillId))	//检查是否有升级技能并未解锁
				{
					SysHeroSkill sysSkill=new SysHeroSkill();
					sysSkill.cfgSkillId=levelItem.unlockSkillId;
					sysSkill.level=1;
					unlockedSkillDic.Add(sysSkill.cfgSkillId,sysSkill);
					EventsMgr.instance.TriggerEvent(GameEvents.HERO_UNLOCK_SKILL_CHANGE,null);
				}
			}
		}


		/// <summary>
		/// Rebuilds baseAttriDic from the level row of the current reincarnation rule, folds in
		/// buffAttriDic, then lets SysHero.resetHeroAttri add equipment, pets, VIP, runes and
		/// talents. An SP buff is subtracted from an existing SP value, so a row SP of 3000 with an
		/// SP buff of 200 gives 2800; other ids are added, and ids missing from the row are
		/// inserted as they are.
		/// </summary>
		public override void resetHeroAttri()
		{
			int reincarnationLv=GameManager.instance.userModel.reincarnationLv;//转生等级
			CfgReincarnation reincarnationRule=GameManager.instance.cfgManager.getPlayerReincarnation(reincarnationLv);
			CfgManager.CfgPlayerLevel cfgLevel=reincarnationRule.getPlayerLevel(level);
			baseAttriDic.Clear();
			baseAttriDic.Add(BattleHero.KEY_ATTRI_AP,cfgLevel.ap);
			baseAttriDic.Add(BattleHero.KEY_ATTRI_DP,cfgLevel.dp);
			baseAttriDic.Add(BattleHero.KEY_ATTRI_HP,cfgLevel.hp);
			baseAttriDic.Add(BattleHero.KEY_ATTRI_SP,cfgLevel.sp);
			baseAttriDic.Add(BattleHero.KEY_ATTRI_CRIT_RATE,cfgLevel.crit_rate);
			baseAttriDic.Add(BattleHero.KEY_ATTRI_CRIT_FACTOR,cfgLevel.crit_factor);

			foreach(KeyValuePair<int,int> kvp in buffAttriDic)
			{
				if(baseAttriDic.ContainsKey(kvp.Key))
				{
					if(kvp.Key==BattleHero.KEY_ATTRI_SP){
						baseAttriDic[kvp.Key]-=kvp.Value;
					}
					else{
						baseAttriDic[kvp.Key]+=kvp.Value;
					}
				}
				else{
					baseAttriDic.Add(kvp.Key,kvp.Value);
				}
			}
			base.resetHeroAttri();
			// Set after every full recompute; it is never set back to false here.
			hasResetHeroAttri=true;
		}

		/// <summary>
		/// Shows the player's name from userModel rather than a per-hero name.
		/// </summary>
		public override string name {
			get {
				return GameManager.instance.userModel.name;
			}
		}
		
		public override bool canConfigSkills {
			get {
				return true;
			}
		}
	}

	/// <summary>
	/// Base hero: holds unlocked skills, slot assignments, parts, permanent buffs and the computed
	/// attribute table. Every instance subscribes to BUY_VIP and VIP_END in its constructor and
	/// recomputes its attributes when either event fires.
	/// </summary>
	public class SysHero{
		protected Dictionary<int, SysHeroSkill> unlockedSkillDic=new Dictionary<int, SysHeroSkill>();	//解锁的技能
		protected Dictionary<int, SysSkillPosition> skillPositionDic=new Dictionary<int, SysSkillPosition>();	//技能对应的位置  
		protected Dictionary<int, SysHeroPart> partDic=new Dictionary<int, SysHeroPart>();	//各部位数据
		private Dictionary<int, SysPet> _petDic;
		private Dictionary<int, SysArmor> _partArmorDic=new Dictionary<int, SysArmor>();	//部位装备的字典
		/// <summary>
		/// Attribute tables keyed by attribute id. Subclasses fill baseAttriDic, addAttriBuff adds
		/// to buffAttriDic, and attriDic is the final result read by getAttriValue and
		/// getAttriList; resetHeroAttri rebuilds attriDic from scratch each time.
		/// </summary>
		protected Dictionary<int, int> baseAttriDic = new Dictionary<int, int>();
		protected Dictionary<int, int> buffAttriDic = new Dictionary<int, int>();
		protected Dictionary<int, int> attriDic = new Dictionary<int, int>();
		/// <summary>
		/// Reused by getAttriList, which clears and refills it on each call.
		/// </summary>
		private List<SysHeroAttri> _attriList = new List<SysHeroAttri>();
		public SysHero(){
			EventsMgr.instance.AttachEvent(GameEvents.BUY_VIP,onVipStateChange);
			EventsMgr.instance.AttachEvent(GameEvents.VIP_END,onVipStateChange);
		}

		protected void onVipStateChange(object data){
			resetHeroAttri();
		}
		/// <summary>
		/// Plain heroes report level 1 and ignore assignments; SysRole overrides both.
		/// </summary>
		public virtual int level{
			get{return 1;}
			set{}
		}

		public virtual string name{
			get{return "名字";}
		}
		public SysHeroSkill getUnlockedSkill(int cfgSkillId){
			if(unlockedSkillDic.ContainsKey(cfgSkillId)){
				return unlockedSkillDic[cfgSkillId];
			}
			return null;
		}

		/// <summary>
		/// Raises HERO_RELEASE_SKILL_CHAGNE even when pos held nothing.
		/// </summary>
		public void removeReleaseSkill(int pos){
			if(skillPositionDic.ContainsKey(pos)){
				skillPositionDic.Remove(pos);
			}
			EventsMgr.instance.TriggerEvent(GameEvents.HERO_RELEASE_SKILL_CHAGNE,null);
		}

		/// <summary>
		/// Puts a skill into slot pos. First it removes at most one other slot: the first one met
		/// that holds either this skill or a skill of the same skillType. Choosing a skill for the
		/// slot it already occupies returns with no event. The loop breaks right after Remove
		/// because a dictionary cannot change while it is being enumerated.
		/// </summary>
		public void setReleaseSkill(int pos, int cfgSkillId){
			CfgManager.CfgSkill curSkill=GameManager.instance.cfgManager.getSkill(cfgSkillId);
			foreach(KeyValuePair<int ,SysSkillPosition> kvp in skillPositionDic){
				if(kvp.Value.cfgSkillId==cfgSkillId){
					if(kvp.Value.pos==pos){
						return;
					}
					else{
						skillPositionDic.Remove(kvp.Value.pos);
						break;
					}
				}
				CfgManager.CfgSkill cmpSkill=GameManager.instance.cfgManager.getSkill(kvp.Value.cfgSkillId);
				if(curSkill.skillType==cmpSkill.skillType){
					skillPositionDic.Remove(kvp.Value.pos);
					break;
				}
			}
			// Reuses the slot object when pos is occupied, overwriting its skill; otherwise
			// creates a new slot and adds it.
			SysSkillPosition sysSkillPosition=null;
			if(skillPositionDic.ContainsKey(pos)){
				sysSkillPosition=skillPositionDic[pos];
				sysSkillPosition.cfgSkillId=cfgSkillId;
			}
			else{
				sysSkillPosition=new SysSkillPosition();
				sysSkillPosition.pos=pos;
				sysSkillPosition.cfgSkillId=cfgSkillId;
				skillPositionDic.Add(sysSkillPosition.pos,sysSkillPosition);
			}
			EventsMgr.instance.TriggerEvent(GameEvents.HERO_RELEASE_SKILL_CHAGNE,null);
		}

		public virtual bool canConfigSkills{
			get {
				return false;
			}
		}

		public virtual List<CfgManager.CfgSkillRelease> allSkillList{
			get {
				return null;
			}
		}

		public virtual List<CfgManager.CfgSkillRelease> autoSkillList{
			get {
				return null;
			}
		}

		/// <summary>
		/// Returns null for an empty slot.
		/// </summary>
		public SysSkillPosition getSkillByPos(int pos){
			if(skillPositionDic.ContainsKey(pos)){
				return skillPositionDic[pos];
			}
			return null;
		}

		/// <summary>
		/// Never returns null: an unknown part is created at level 0 and stored, so merely reading
		/// a part adds it to the next save.
		/// </summary>
		public SysHeroPart getHeroPart(int part){
			if(partDic.ContainsKey(part)){
				return partDic[part];
			}
			SysHeroPart sysHeroPart=new SysHeroPart();
			sysHeroPart.part=part;
			sysHeroPart.level=0;
			partDic.Add(sysHeroPart.part,sysHeroPart);
			return sysHeroPart;
		}
		/// <summary>
		/// Accumulates a permanent buff. It takes effect only on the next resetHeroAttri, which
		/// useGoodBuff calls right after this.
		/// </summary>
		public void addAttriBuff(int attriId,int attriValue){
			if(buffAttriDic.ContainsKey(attriId)){
				buffAttriDic[attriId]+=attriValue;
			}
			else{
				buffAttriDic.Add(attriId,attriValue);
			}
		}

		/// <summary>
		/// Stores the reference as given; resetHeroAttri skips pets while it is null.
		/// </summary>
		public void setPets(Dictionary<int,SysPet> pets){
			_petDic=pets;
		}

		/// <summary>
		/// Rebuilds attriDic in a fixed order: base values, each equipped armor (which also adds
		/// part strengthening and gems), armor suit bonuses, pets, VIP bonuses, equipped runes and
		/// talents, then HERO_ATTRI_CHANGE. Later steps add to what earlier ones left, so an
		/// armor's gem scaling reads KEY_ATTRI_STONE_STRONG_ADD only from the base values and the
		/// armors handled before it.
		/// </summary>
		public virtual void resetHeroAttri()
		{
			attriDic.Clear();
			foreach(KeyValuePair<int ,int> kvp in baseAttriDic)
			{
				attriDic.Add(kvp.Key,kvp.Value);
			}
			SysHeroPart part=null;
			// Counts equipped pieces per suit id for addArmorSuitAttri; for example, three parts
			// wearing suit 7 give {7: 3}.
			Dictionary<int,int> suitIdDic=new Dictionary<int, int>();
			foreach(KeyValuePair<int,SysHeroPart> kvp in partDic)
			{
				part=kvp.Value;
				if(part.sysArmor==null){
					continue;
				}
				part.sysArmor.addArmorBuff(attriDic);
				int suitId=part.sysArmor.cfgArmor.cfg_armor_suit_id;
				if(suitId>0){
					if(suitIdDic.ContainsKey(suitId)){
						suitIdDic[suitId]++;
					}
					else{
						suitIdDic[suitId]=1;
					}
					
				}
			}

			GameManager.instance.armorModel.addArmorSuitAttri(attriDic,suitIdDic);

//			添加宠物属性
			if(_petDic!=null){
				SysPet pet=null;
				foreach(KeyValuePair<int,SysPet> kvp in _petDic){
					pet=kvp.Value;
					if(pet.isFighting){
						pet.addAdditionBuff(attriDic);
					}
					pet.addSpecailBuff(attriDic);
				}
			}

//			添加VIP增加属性
			if(GameManager.instance.userModel.isVip){
				addAttri(attriDic,BattleHero.KEY_ATTRI_ONLINE_GOLD_ADDED,GameManager.instance.vipMode.onlineGoldAdd);
				addAttri(attriDic,BattleHero.KEY_ATTRI_ONLINE_EXP_ADDED,GameManager.instance.vipMode.onlineExpAdd);
				addAttri(attriDic,BattleHero.KEY_ATTRI_OFFLINE_GOLD_ADDED,GameManager.instance.vipMode.offlineGoldAdd);
				addAttri(attriDic,BattleHero.KEY_ATTRI_OFFLINE_EXP_ADDED,GameManager.instance.vipMode.offlineExpAdd);
			}

			// These two use the adder that subtracts SP; a null source dictionary is skipped.
			addAttriBuffToRole(GameManager.instance.runeModel.putOnRuneAttriDic,attriDic);
			addAttriBuffToRole(GameManager.instance.talentModel.talentAttriDic,attriDic);
			EventsMgr.instance.TriggerEvent(GameEvents.HERO_ATTRI_CHANGE,null);
		}

		/// <summary>
		/// Counts the equipped armors whose config belongs to suitId; empty parts are skipped.
		/// </summary>
		public int getSuitArmorNum(int suitId){
			int num=0;
			SysHeroPart part=null;
			foreach(KeyValuePair<int,SysHeroPart> kvp in partDic)
			{
				part=kvp.Value;
				if(part.sysArmor==null){
					continue;
				}
				if(part.sysArmor.cfgArmor.cfg_armor_suit_id==suitId){
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Rebuilt on every read into one shared dictionary keyed by cfgArmorId, so two equipped
		/// armors with the same config id keep only the last one met, and a result held by a caller
		/// changes on the next read.
		/// </summary>
		public Dictionary<int,SysArmor> partArmorDic{
			get {
				_partArmorDic.Clear();
				SysHeroPart part=null;
				foreach(KeyValuePair<int,SysHeroPart> kvp in partDic)
				{
					part=kvp.Value;
					if(part.sysArmor==null){
						continue;
					}
					_partArmorDic[part.sysArmor.cfgArmorId]=part.sysArmor;
				}
				return _partArmorDic;
			}
		}

		/// <summary>
		/// Adds each entry to attriDic; when the id already exists and is KEY_ATTRI_SP, the value
		/// is subtracted instead. New ids, SP included, are inserted with the value as given.
		/// </summary>
		public void addAttriBuffToRole(Dictionary<int,int> tmpBuffDic,Dictionary<int ,int> attriDic){
			if(tmpBuffDic==null) return;
			foreach(KeyValuePair<int,int> kvp in tmpBuffDic){
				int attriId=kvp.Key;
				int attriValue=kvp.Value;
				if(attriDic.ContainsKey(attriId))
				{
					if(attriId==BattleHero.KEY_ATTRI_SP){
						attriDic[attriId]-=attriValue;
					}
					else{
						attriDic[attriId]+=attriValue;
					}
				}
				else{
					attriDic.Add(attriId,attriValue);
				}
			}
		}

		//获取指定属性的数值
		public int getAttriValue(int attriId){
			// Missing ids read as 0, so an absent bonus never needs a guard.
			if(attriDic.ContainsKey(attriId))
			{
				return attriDic[attriId];
			}
			return 0;
		}

		/// <summary>
		/// Plain sum or insert, with no SP case.
		/// </summary>
		public void addAttri(Dictionary<int,int> dictionary,int attriId,int attriValue){
			if(dictionary.ContainsKey(attriId))
			{
				dictionary[attriId]+=attriValue;
			}
			else{
				dictionary.Add(attriId,attriValue);
			}
		}

		/// <summary>
		/// Creates fresh SysHeroAttri objects in the reused list on each call, so a list returned
		/// earlier is overwritten by the next call.
		/// </summary>
		public List<SysHeroAttri> getAttriList(){
			_attriList.Clear();
			SysHeroAttri attri=null;
			foreach(KeyValuePair<int ,int> kvp in attriDic)
			{
				attri=new SysHeroAttri();//临时对象
				attri.id=kvp.Key;
				attri.value=kvp.Value;
				_attriList.Add(attri);
			}
			return _attriList;
		}
	}

	/// <summary>
	/// Display pair of an attribute id and its value.
	/// </summary>
	public class SysHeroAttri{
		public int id;	//对应HeroAttri的id
		public int value;	

		public SysHeroAttri(){}

		/// <summary>
		/// Joins name and desc with ':' and replaces '{0}' in desc with the value; for example, a
		/// desc of 'attack +{0}' with value 30 gives the name, then ':attack +30'.
		/// </summary>
		public string desc{
			get {
				CfgManager.CfgHeroAttri cfgHeroAttri=GameManager.instance.cfgManager.getCfgHeroAttri(id);
				return cfgHeroAttri.name+":"+cfgHeroAttri.desc.Replace("{0}",""+value);
			}
		}
	}


	/// <summary>
	/// An owned pet keyed by cfgPetId. pos above zero means it is fighting, and star counts up from
	/// 1.
	/// </summary>
	public class SysPet:IMetaData{
		public int cfgPetId;
		public int pos=0;
		public int star=1;
		public SysPet(){}

		public string name{
			get {
				return cfgPet.name;
			}
		}

		/// <summary>
		/// Applies the first star-1 entries of additionDicList, so star 1 adds nothing and star 3
		/// adds entries 0 and 1.
		/// </summary>
		public void addAdditionBuff(Dictionary<int,int> attriDic){
			List<Dictionary<int,int>> additionDicList=cfgPet.additionDicList;
			for(int i=0;i<star-1;i++){
				addAttriBuff(additionDicList[i],attriDic);
			}
		}
		
		/// <summary>
		/// Special buffs apply to every owned pet, whether or not it is fighting.
		/// </summary>
		public void addSpecailBuff(Dictionary<int,int> attriDic){
			addAttriBuff(cfgPet.specail1Dic,attriDic);
			addAttriBuff(cfgPet.specail2Dic,attriDic);
			addAttriBuff(cfgPet.specail3Dic,attriDic);
			addAttriBuff(cfgPet.specail4Dic,attriDic);
		}
		
		/// <summary>
		/// Same rule as SysHero.addAttriBuffToRole: an existing SP value is reduced and other ids
		/// are raised.
		/// </summary>
		public void addAttriBuff(Dictionary<int,int> tmpBuffDic,Dictionary<int ,int> attriDic){
			if(tmpBuffDic==null) return;
			foreach(KeyValuePair<int,int> kvp in tmpBuffDic){
				int attriId=kvp.Key;
				int attriValue=kvp.Value;
				if(attriDic.ContainsKey(attriId))
				{
					if(attriId==BattleHero.KEY_ATTRI_SP){
						attriDic[attriId]-=attriValue;
					}
					else{
						attriDic[attriId]+=attriValue;
					}
				}
				else{
					attriDic.Add(attriId,attriValue);
				}
			}
		}

		public bool isFighting{
			get {
				return pos>0;
			}
		}

		/// <summary>
		/// True when starDic has no entry for the next star.
		/// </summary>
		public bool isStarFull{
			get {
				return !cfgPet.starDic.ContainsKey(star+1);
			}
		}

		/// <summary>
		/// Fragments held over fragments needed for the next star; for example, 30 of 50 gives 0.6.
		/// Read it only while isStarFull is false, because starDic has no entry for star+1 after
		/// that.
		/// </summary>
		public float starPercent{
			get {
				return GameManager.instance.userModel.getPetFragmentNum(cfgPetId)*1f/cfgPet.starDic[star+1];
			}
		}

		public List<string> addtionList{
			get {
				return cfgPet.addtionList;
			}
		}

		

		public List<string> specailList{
			get {
				return cfgPet.specailList;
			}
		}

		public CfgManager.CfgPet cfgPet{
			get {
				return GameManager.instance.cfgManager.getPet(this.cfgPetId);
			}
		}

		public int percent{
			get {
				return cfgPet.percent;
			}
		}


		/// <summary>
		/// star is stored under the key 'start', and toJsonData writes the same key, so saved files
		/// must keep that spelling.
		/// </summary>
		public void fromJson(LitJson.JsonData data)
		{
			cfgPetId=(int)data["cfgPetId"];
			star=(int)data["start"];
			pos=(int)data["pos"];
		}
		
		public LitJson.JsonData toJsonData()
		{
			LitJson.JsonData jd=new LitJson.JsonData();
			jd["cfgPetId"]=cfgPetId;
			jd["start"]=star;
			jd["pos"]=pos;
			return jd;
		}

		public int getIntKey()
		{
			return cfgPetId;
		}
		
	}

	/// <summary>
	/// A stack of fragments for one pet, listed in the bag alongside goods and armors.
	/// </summary>
	public class SysPetFragment:UserModel.SysPackItem,IMetaData{
		public int  cfgPetId;
		public int count=0;
		public SysPetFragment(){}

		private CfgManager.CfgPet cfgPet{
			get {
				return GameManager.instance.cfgManager.getPet(cfgPetId);
			}
		}

		/// <summary>
		/// 20000000 is higher than any armor value (at most 900000 plus part for an unidentified
		/// one), so fragments come before armors in the descending sort of getPackPageList.
		/// </summary>
		public override int sortValue {
			get {
				return 20000000;
			}
		}
		
		public override int itemCount {
			get {
				return count;
			}
		}
		
		public override string name {
			get {
				return cfgPet.name+"碎片";
			}
		}
		
		public override string image {
			get {
				return cfgPet.image_fragment;

			}
		}
		
		public override string desc {
			get {
				return cfgPet.desc;
			}
		}

		/// <summary>
		/// Gold for each fragment; sellPetFragment multiplies it by the count sold.
		/// </summary>
		public int sellGold{
			get {
				return cfgPet.fragmentGold;
			}
		}
		
		public override Sprite imageSprite {
			get {
				return AssetsManager.instance.getSprite("goods.bundle",cfgPet.image_fragment);
			}
		}
		
		public void fromJson(LitJson.JsonData data)
		{
			cfgPetId=(int)data["cfgPetId"];
			count=(int)data["count"];
		}
		
		public LitJson.JsonData toJsonData()
		{
			LitJson.JsonData jd=new LitJson.JsonData();
			jd["cfgPetId"]=cfgPetId;
			jd["count"]=count;
			return jd;
		}
		
		public int getIntKey()
		{
			return cfgPetId;
		}
	}
	//道具
	public class SysGood:UserModel.SysPackItem,IMetaData
	{
		/// <summary>
		/// These defaults are overwritten by fromJson or by addGood before an instance is stored in
		/// goodDic.
		/// </summary>
		public int  cfgGoodId=1;
		public int count=200;

		public SysGood(){}
		public void fromJson(LitJson.JsonData data)
		{
			cfgGoodId=(int)data["cfgGoodId"];
			count=(int)data["count"];
		}
		public LitJson.JsonData toJsonData()
		{
			LitJson.JsonData jd=new LitJson.JsonData();
			jd["cfgGoodId"]=cfgGoodId;
			jd["count"]=count;
			return jd;
		}

		/// <summary>
		/// Gemstones get type*1000000 + attriId*100000 + id, so they group by type, then attribute,
		/// then id; other goods tie with everything of their type. Example: type 3, attriId 2 and
		/// id 50 give 3200050.
		/// </summary>
		public override int sortValue {
			get {
				if(cfgGood.type==CfgManager.CfgGood.TYPE_GEMSTONE){
					return cfgGood.type*1000000+((CfgManager.CfgGemStone)cfgGood).attriId*100000+cfgGood.id;
				}
				else{
					return cfgGood.type*1000000;

				}
			}
		}

		public override int itemCount{
			get{return count;}
		}

		public int getIntKey(){
			return cfgGoodId;
		}

		public CfgManager.CfgGood composeGood{
			get {
				return cfgGood.composeGood;
			}
		}

		public string cfgstr{
			get {
				return cfgGood.cfgstr;
			}
		}

		public int sellGold{
			get {
				return cfgGood.sellGold;
			}
		}

		public int composeNum{
			get{return cfgGood.composeNum;}
		}

		public int goodType{
			get {
				return cfgGood.type;
			}
		}

		public override string name
		{
			get{return cfgGood.name;}
		}

		public override string image
		{
			get{return cfgGood.image;}
		}

		public override string desc
		{
			get{return cfgGood.desc;}
		}

		public bool isGemStone{
			get {
				return CfgManager.CfgGood.TYPE_GEMSTONE==cfgGood.type;
			}
		}

		public override Sprite imageSprite {
			get {
				return AssetsManager.instance.getSprite("goods.bundle",cfgGood.image);
			}
		}

		/// <summary>
		/// Looked up on every read; every other config-backed property here goes through it.
		/// </summary>
		public CfgManager.CfgGood cfgGood{
			get {
				return GameManager.instance.cfgManager.getGood(cfgGoodId);
			}
		}
	}



	/// <summary>
	/// Per-part upgrade state of a hero: strengthening level, three gem slots and the equipped
	/// armor id, stored keyed by part.
	/// </summary>
	public class SysHeroPart:IMetaData
	{
		public int part=0;
		public int level=0;
		public int cfgStone1Id=0;
		public int cfgStone2Id=0;
		public int cfgStone3Id=0;
		public int sysArmorId=0;

		private List<CfgManager.CfgGemStone> _stoneList=new List<CfgManager.CfgGemStone>();

		public SysHeroPart(){}


		/// <summary>
		/// sysArmorId is optional in saved data and stays 0 (no armor) when absent.
		/// </summary>
		public void fromJson(LitJson.JsonData data)
		{

			part=(int)data["part"];
			level=(int)data["level"];
			cfgStone1Id=(int)data["cfgStone1Id"];
			cfgStone2Id=(int)data["cfgStone2Id"];
			cfgStone3Id=(int)data["cfgStone3Id"];
			if(data.Contains("sysArmorId")){
				sysArmorId=(int)data["sysArmorId"];
			}
		}
		public LitJson.JsonData toJsonData()
		{
			LitJson.JsonData jd=new LitJson.JsonData();
			jd["part"]=part;
			jd["level"]=level;
			jd["cfgStone1Id"]=cfgStone1Id;
			jd["cfgStone2Id"]=cfgStone2Id;
			jd["cfgStone3Id"]=cfgStone3Id;
			jd["sysArmorId"]=sysArmorId;
			return jd;
		}

		public int getIntKey(){
			return this.part;
		}

		/// <summary>
		/// Always three entries in slot order, with null for an empty slot, rebuilt into one reused
		/// list on each read.
		/// </summary>
		public List<CfgManager.CfgGemStone> stoneList{
			get {
				_stoneList.Clear();
				if(cfgStone1Id>0){
					_stoneList.Add(GameManager.instance.cfgManager.getGemstone(cfgStone1Id));
				}
				else{
					_stoneList.Add(null);
				}
				if(cfgStone2Id>0){
					_stoneList.Add(GameManager.instance.cfgManager.getGemstone(cfgStone2Id));
				}
				else{
					_stoneList.Add(null);
				}
				if(cfgStone3Id>0){
					_stoneList.Add(GameManager.instance.cfgManager.getGemstone(cfgStone3Id));
				}
				else{
					_stoneList.Add(null);
				}
				return _stoneList;
			}
		}

		/// <summary>
		/// Resolved through userModel.getArmor on each read: 0 means empty, and an id no longer in
		/// armorDic also gives null.
		/// </summary>
		public SysArmor sysArmor{
			get {
				if(sysArmorId==0){
					return null;
				}
				return GameManager.instance.userModel.getArmor(sysArmorId);
			}
		}

		/// <summary>
		/// Levels left until the next multiple of STRONG_LV_ONE_O5; with a step of 10, level 23
		/// gives 7 and level 20 gives 10.
		/// </summary>
		public int leftLevelToNextUpgrade{
			get {
				return CfgManager.STRONG_LV_ONE_O5-level%CfgManager.STRONG_LV_ONE_O5;
			}
		}

		/// <summary>
		/// True at each positive multiple of the step (with a step of 10: at 10, 20 and so on) and
		/// false at level 0.
		/// </summary>
		public bool needUpgrade{
			get {
				return level>0&&0==level%CfgManager.STRONG_LV_ONE_O5;
			}
		}
	}


	/// <summary>
	/// One armor instance. Grade 0 means not yet identified; createArmorGradeAttri rolls the base
	/// value, up to four additional and up to two special id/value pairs. hero is the back link
	/// while equipped, and a null hero means the armor lies in the bag and counts in packUsedNum.
	/// </summary>
	public class SysArmor:UserModel.SysPackItem,IMetaData{
		public int grade=0;
		public int sysArmorId=0;
		public int cfgArmorId=0;
		public int baseAttriId=0;
		public int baseAttriValue=0;
		public int additionalAttri1Id=0;
		public int additionalAttri1Value=0;
		public int additionalAttri2Id=0;
		public int additionalAttri2Value=0;
		public int additionalAttri3Id=0;
		public int additionalAttri3Value=0;
		public int additionalAttri4Id=0;
		public int additionalAttri4Value=0;
		public int specailAttri1Id=0;
		public int specailAttri1Value=0;
		public int specailAttri2Id=0;
		public int specailAttri2Value=0;
		/// <summary>
		/// 1 means locked; locked armors are left out of getIdleArmorsNumByGrade and
		/// sellIdleArmorsByGrade.
		/// </summary>
		public int lockState=0;


		/// <summary>
		/// Slot numbers used as keys in lockAttriDic; reset keeps any additional slot whose number
		/// is locked.
		/// </summary>
		public const int AdditionalAttri1Pos=1;
		public const int AdditionalAttri2Pos=2;
		public const int AdditionalAttri3Pos=3;
		public const int AdditionalAttri4Pos=4;
		public const int SpecailAttri1Pos=5;
		public const int SpecailAttri2Pos=6;
		/// <summary>
		/// Compared with getArmorAttriResetNum in reset and put back to 0 for every armor by
		/// dailyDataHandle.
		/// </summary>
		public int attriResetNumToday=0;
		/// <summary>
		/// Keys are locked slot numbers; the stored value 1 is never read, only presence is.
		/// </summary>
		private Dictionary<int, int> lockAttriDic=new Dictionary<int, int>();

		/// <summary>
		/// Set by putOnArmor and SysRole.loadFromJson and cleared on removal; heroPart,
		/// addArmorBuff and the bag counts all depend on it.
		/// </summary>
		public UserModel.SysHero hero=null;
		public SysArmor(){}

		/// <summary>
		/// Armors do not stack, so they report no count.
		/// </summary>
		public override int itemCount {
			get {
				return 0;
			}
		}

		public bool isAttriPosLock(int pos){
			return lockAttriDic.ContainsKey(pos);
		}


		/// <summary>
		/// Unidentified armor gets 900000 plus part, so it sorts above graded armor below grade 90.
		/// Graded armor gets 10000*grade + putOnLv*10 + part; grade 3, putOnLv 40 and part 2 give
		/// 30402.
		/// </summary>
		public override int sortValue {
			get {
				if(grade==0)
				{
					return 900000+cfgArmor.part;
				}else{
					return 10000*grade+putOnLv*10+cfgArmor.part;//装备先根据品质从大到小排序，再根据装备等级从大到小排序，最后根据部位从小到大排序
				}
			}
		}

		public bool needIdentified{
			get{return 0==grade;}
		}

		public bool isLocked{
			get {
				return 1==lockState;
			}
		}

		public void setLockState(bool isLock){
			lockState=isLock?1:0;
		}

		/// <summary>
		/// Older records load with defaults: no grade means grade 1, no lockState means unlocked,
		/// no lockAttriDic means no locks, and no attriResetNumToday means 0.
		/// </summary>
		public void fromJson(LitJson.JsonData data)
		{
			sysArmorId=(int)data["sysArmorId"];
			cfgArmorId=(int)data["cfgArmorId"];
			if(data.Contains("grade")){
				grade=(int)data["grade"];
			}
			else{
				grade=1;
			}
			baseAttriId=(int)data["baseAttriId"];
			baseAttriValue=(int)data["baseAttriValue"];
			additionalAttri1Id=(int)data["additionalAttri1Id"];
			additionalAttri1Value=(int)data["additionalAttri1Value"];
			additionalAttri2Id=(int)data["additionalAttri2Id"];
			additionalAttri2Value=(int)data["additionalAttri2Value"];
			additionalAttri3Id=(int)data["additionalAttri3Id"];
			additionalAttri3Value=(int)data["additionalAttri3Value"];
			additionalAttri4Id=(int)data["additionalAttri4Id"];
			additionalAttri4Value=(int)data["additionalAttri4Value"];
			specailAttri1Id=(int)data["specailAttri1Id"];
			specailAttri1Value=(int)data["specailAttri1Value"];
			specailAttri2Id=(int)data["specailAttri2Id"];
			specailAttri2Value=(int)data["specailAttri2Value"];
			if(data.Contains("lockState")){
				lockState=(int)data["lockState"];
			}
			else{
				lockState=0;
			}
			if(data.Contains("lockAttriDic"))
			{
				MyJsonUtils.loadIntKeyIntValueFromJsonData(data,"lockAttriDic",lockAttriDic);
			}
			else{
				lockAttriDic=new Dictionary<int, int>();
			}

			if(data.Contains("attriResetNumToday")){
				attriResetNumToday=(int)data["attriResetNumToday"];
			}
			else{
				attriResetNumToday=0;
			}
		}

		public LitJson.JsonData toJsonData()
		{
			LitJson.JsonData jd=new LitJson.JsonData();
			jd["sysArmorId"]=sysArmorId;
			jd["cfgArmorId"]=cfgArmorId;
			jd["grade"]=grade;
			jd["baseAttriId"]=baseAttriId;
			jd["baseAttriValue"]=baseAttriValue;
			jd["additionalAttri1Id"]=additionalAttri1Id;
			jd["additionalAttri1Value"]=additionalAttri1Value;
			jd["additionalAttri2Id"]=additionalAttri2Id;
			jd["additionalAttri2Value"]=additionalAttri2Value;
			jd["additionalAttri3Id"]=additionalAttri3Id;
			jd["additionalAttri3Value"]=additionalAttri3Value;
			jd["additionalAttri4Id"]=additionalAttri4Id;
			jd["additionalAttri4Value"]=additionalAttri4Value;
			jd["specailAttri1Id"]=specailAttri1Id;
			jd["specailAttri1Value"]=specailAttri1Value;
			jd["specailAttri2Id"]=specailAttri2Id;
			jd["specailAttri2Value"]=specailAttri2Value;
			jd["lockState"]=lockState;
			jd["attriResetNumToday"]=attriResetNumToday;
			jd["lockAttriDic"]=MyJsonUtils.getIntKeyIntValueJsonString(lockAttriDic);

			return jd;
		}

		public int getIntKey()
		{
			return this.sysArmorId;
		}

		/***
		 * 还原baseAttriValue数值
		 * 
		 * return 是否有改变
		 */ 
		public bool repair()
		{
			// Checks the stored base value against the range its grade allows and, if it falls
			// outside, rerolls every stat through createArmorGradeAttri.
			if(0<grade)
			{
				CfgManager.CfgArmorGrade cfgArmorGrade=GameManager.instance.cfgManager.getArmorGrade(grade);
				if(cfgArmor!=null && cfgArmorGrade!=null)
				{
					// Allowed base range: the config value times each factor over 10000, rounded
					// up. The top uses maxFactor-1 because Random.Range with ints never returns
					// its upper bound. Example: config 100 with factors 8000 and 12000 allows
					// roughly 80 to 120, so a stored 130 is out of range.
					int minFactor=int.Parse(cfgArmorGrade.baseAttriFactorAry[0]);
					int maxFactor=int.Parse(cfgArmorGrade.baseAttriFactorAry[1]);
					
					HeroAttri heroAttri=GameManager.instance.cfgManager.getHeroAttri(cfgArmor.baseAttriId);
					int newBaseAttriValue=0;
					if(heroAttri!=null && heroAttri.canRandomValue)
					{
						int lowValue=(int)Mathf.Ceil(cfgArmor.baseAttriValue*(minFactor*0.0001f));
						int highValue=(int)Mathf.Ceil(cfgArmor.baseAttriValue*(Mathf.Max(minFactor,maxFactor-1)*0.0001f));
						if(this.baseAttriValue>=Mathf.Min(lowValue,highValue) && this.baseAttriValue<=Mathf.Max(lowValue,highValue))
						{
							newBaseAttriValue=this.baseAttriValue;
						}
						else
						{
							// An out-of-range value draws a fresh candidate; only when it differs
							// from the stored value is the whole armor rolled again by
							// createArmorGradeAttri, which also redraws the additional and special
							// attributes.
							newBaseAttriValue=(int)Mathf.Ceil(cfgArmor.baseAttriValue*(UnityEngine.Random.Range(minFactor,maxFactor)*0.0001f));
						}
					}
					else
					{
						// An attribute that cannot vary must equal the config value exactly.
						newBaseAttriValue=cfgArmor.baseAttriValue;
					}

					if(newBaseAttriValue!=this.baseAttriValue)
					{
						GameManager.instance.userModel.createArmorGradeAttri(this,grade);
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Both costs come from cfgManager by the number of locked slots, so each lock changes the
		/// price.
		/// </summary>
		public int getResetArmorAttriGold(){
			return GameManager.instance.cfgManager.getResetArmorAttriGold(lockAttriDic.Count);
		}

		public int getResetArmorAttriMoney(){
			return GameManager.instance.cfgManager.getResetArmorAttriMoney(lockAttriDic.Count);
		}

		/***
		 * type==0,金币
		 * type=1,钻石
		 */ 
		public void reset(int type){
			// Checks in order: at least one additional attribute, today's reset count below the
			// limit, then the chosen currency. The cost is paid before any reroll. type 0 spends
			// gold; any other value spends diamonds through useMoney, tagged
			// MONEY_USE_TYPE_RESET_ARMOR_ATTRI.
			if(getTotalAdditionAttriNum()<=0)
			{
				GameManager.instance.viewManager.showWarning("装备没有附加属性，无需重铸");
				return;
			}
			if(attriResetNumToday>= GameManager.instance.userModel.getArmorAttriResetNum()){
				GameManager.instance.viewManager.showWarning("今日重铸次数已满,获得佣兵可提升次数");
				return;
			}

			if(type==0)
			{
				int gold=getResetArmorAttriGold();
				if(GameManager.instance.userModel.gold<gold){
					GameManager.instance.viewManager.showWarning("金币不足");
					return;
				}
				GameManager.instance.userModel.reduceGold(gold);
			}else{
				int money=getResetArmorAttriMoney();
				if(GameManager.instance.userModel.money<money){
					GameManager.instance.viewManager.showWarning("钻石不足");
					return;
				}
				GameManager.instance.userModel.useMoney(money,UserModel.MONEY_USE_TYPE_RESET_ARMOR_ATTRI);
			}
			

			CfgManager.CfgArmorGrade cfgArmorGrade=GameManager.instance.cfgManager.getArmorGrade(grade);

			// Holds every additional attribute id now on the armor, locked or not; it keeps all of
			// those ids out of the new draws.
			Dictionary<int,int> lockedAttriDic=new Dictionary<int, int>();
			int addionalAttriNum=0;
			if(additionalAttri1Id>0)
			{
				addionalAttriNum++;
				lockedAttriDic.Add(additionalAttri1Id,1);
			}
			if(additionalAttri2Id>0)
			{
				addionalAttriNum++;
				lockedAttriDic.Add(additionalAttri2Id,1);
			}
			if(additionalAttri3Id>0)
			{
				addionalAttriNum++;
				lockedAttriDic.Add(additionalAttri3Id,1);
			}
			if(additionalAttri4Id>0)
			{
				addionalAttriNum++;
				lockedAttriDic.Add(additionalAttri4Id,1);
			}

			if(addionalAttriNum>0)
			{
				int attriNum=cfgArmor.addionalAttriIdAry.Length;
				// Redraws as many entries as the armor has now, capped by the pool size; for
				// example, 3 current attributes and a pool of 8 ids draw 3 distinct indexes whose
				// ids are not among the current ones.
				int realNum=Mathf.Min(addionalAttriNum,attriNum);
				
				Dictionary<int,int> randomDic=new Dictionary<int, int>();
				int i=0;
				while(randomDic.Count<realNum)
				{
					int randomIndex=UnityEngine.Random.Range(0,attriNum);
					if(!randomDic.ContainsKey(randomIndex) && !lockedAttriDic.ContainsKey(int.Parse(cfgArmor.addionalAttriIdAry[randomIndex])))
					{
						randomDic.Add(randomIndex,1);
					}
					i++;
					// Gives up after 100 draws, which ends the loop when fewer than realNum pool
					// entries lie outside the current ids; randomDic is then smaller than realNum.
					if(i>=UserModel.MONEY_USE_TYPE_MIX_RUNE)
					{
						LogManager.instance.Log("an 死循环了? randomDic.Count:"+randomDic.Count+",realNum:"+realNum+",attriNum:"+attriNum);
						break;
					}
				}
				
				HeroAttri heroAttri=null;
				int j=0;
				// Values roll between the grade's additional factors over 10000, with the upper
				// bound excluded; config value 50 with a roll of 10500 gives ceil(52.5) = 53.
				int minFactor=int.Parse(cfgArmorGrade.additionalAttriFactorAry[0]);
				int maxFactor=int.Parse(cfgArmorGrade.additionalAttriFactorAry[1]);
				foreach (KeyValuePair<int,int> kvp in randomDic)
				{
					j++;
					int attriIdTmp=int.Parse(cfgArmor.addionalAttriIdAry[kvp.Key]);
					int attriValueTmp=int.Parse(cfgArmor.additionalAttriValueAry[kvp.Key]);
					heroAttri=GameManager.instance.cfgManager.getHeroAttri(attriIdTmp);
					int newAttriValueTmp=0;
					if(heroAttri!=null && heroAttri.canRandomValue)
					{
						newAttriValueTmp=(int)Mathf.Ceil(attriValueTmp*(UnityEngine.Random.Range(minFactor,maxFactor)*0.0001f));
					}
					else
					{
						newAttriValueTmp=attriValueTmp;
					}
					
					// The j-th draw fills slot j unless that slot is locked; a draw aimed at a
					// locked slot is dropped, so locked slots keep both id and value.
					if(j==1 && !lockAttriDic.ContainsKey(AdditionalAttri1Pos)){
						additionalAttri1Id=attriIdTmp;
						additionalAttri1Value=newAttriValueTmp;
					}
					else if(j==2 && !lockAttriDic.ContainsKey(AdditionalAttri2Pos))
					{
						additionalAttri2Id=attriIdTmp;
						additionalAttri2Value=newAttriValueTmp;
					}
					else if(j==3 && !lockAttriDic.ContainsKey(AdditionalAttri3Pos))
					{
						additionalAttri3Id=attriIdTmp;
						additionalAttri3Value=newAttriValueTmp;
					}
					else if(j==4 && !lockAttriDic.ContainsKey(AdditionalAttri4Pos))
					{
						additionalAttri4Id=attriIdTmp;
						additionalAttri4Value=newAttriValueTmp;
					}
				}
			}

			// Counts the reset and recomputes the wearer, if there is one, before notifying views.
			attriResetNumToday++;
			if(hero!=null){
				hero.resetHeroAttri();
			}
			
			EventsMgr.instance.TriggerEvent(GameEvents.ARMOR_ATTRI_CHANGE,null);
			GameManager.instance.viewManager.showTips("装备重铸成功");
		}

		private int getTotalAdditionAttriNum(){
			int totalNum=0;
			if(additionalAttri1Id>0)
			{
				totalNum++;
			}
			if(additionalAttri2Id>0)
			{
				totalNum++;
			}
			if(additionalAttri3Id>0)
			{
				totalNum++;
			}
			if(additionalAttri4Id>0)
			{
				totalNum++;
			}
			return totalNum;
		}


		/// <summary>
		/// At least one additional attribute must stay unlocked: with 3 attributes, a third lock is
		/// refused once 2 are locked. Locking a slot that is already locked does nothing.
		/// </summary>
		public void lockAttri(int value){
			if(lockAttriDic.ContainsKey(value)){
				return;
			}
			if(lockAttriDic.Count>=getTotalAdditionAttriNum()-1){
				GameManager.instance.viewManager.showWarning("重铸至少保留一个词缀");
				return ;
			}
			lockAttriDic.Add(value,1);
			EventsMgr.instance.TriggerEvent(GameEvents.ARMOR_ATTRI_CHANGE,null);
		}

		/// <summary>
		/// 5 times 2 to the power of the lock count: 0 locks give 5 and 2 locks give 20.
		/// </summary>
		private int getCurLockMoney(){
			return (int)Mathf.Pow(2,lockAttriDic.Count)*5;
		}
		/// <summary>
		/// Raises ARMOR_ATTRI_CHANGE even when the slot was not locked.
		/// </summary>
		public void unlockAttri(int value){
			if(lockAttriDic.ContainsKey(value)){
				lockAttriDic.Remove(value);
			}
			EventsMgr.instance.TriggerEvent(GameEvents.ARMOR_ATTRI_CHANGE,null);
		}

		/// <summary>
		/// 5% of the base value per strengthening level, rounded up; level 3 on a base of 50 gives
		/// ceil(7.5) = 8.
		/// </summary>
		public int getStrongBaseAttriValueAdded(int strongLv){
			return (int)Mathf.Ceil(strongLv*0.05f*baseAttriValue);
		}

		/// <summary>
		/// Adds this armor's share to a hero's table. Base and additional pairs are summed (an
		/// existing SP value is reduced instead). Special pairs are merged first, so a repeated id
		/// counts once at its highest value. When the armor is equipped, part strengthening and the
		/// part's gems follow.
		/// </summary>
		public void addArmorBuff(Dictionary<int ,int> attriDic)
		{			
			int[] attriIdAry=new int[]{baseAttriId,additionalAttri1Id,additionalAttri2Id,additionalAttri3Id,additionalAttri4Id};
			int[] attriValueAry=new int[]{baseAttriValue,additionalAttri1Value,additionalAttri2Value,additionalAttri3Value,additionalAttri4Value};
			int attriCount=attriIdAry.Length;
			int attriId=0;
			int attriValue=0;
			for(int i=0;i<attriCount;i++)
			{
				attriId=attriIdAry[i];
				if(attriId==0)
				{
					continue;
				}
				attriValue=attriValueAry[i];

				LogManager.instance.Log("attriId:"+attriId+",attriValue:"+attriValue);
				if(attriDic.ContainsKey(attriId))
				{
					if(attriId==BattleHero.KEY_ATTRI_SP){
						attriDic[attriId]-=attriValue;
					}
					else{
						attriDic[attriId]+=attriValue;
					}
				}
				else{
					attriDic.Add(attriId,attriValue);
				}
			}

			// Two special slots that both grant id 12, with 30 and 50, add 50 rather than 80.
			attriIdAry=new int[]{specailAttri1Id,specailAttri2Id};
			attriValueAry=new int[]{specailAttri1Value,specailAttri2Value};
			Dictionary<int,int> specailAttriDic=new Dictionary<int,int>();
			attriCount=attriIdAry.Length;
			for(int i=0;i<attriCount;i++)
			{
				attriId=attriIdAry[i];//属性ID
				LogManager.instance.Log("specail attriId:"+attriId);
				if(attriId==0)
				{
					continue;
				}
				attriValue=attriValueAry[i];
				LogManager.instance.Log("specail attriId:"+attriId+",attriValue:"+attriValue);
				//把同属性的Add合起来，值不累加，取max
				if(specailAttriDic.ContainsKey(attriId)){
					specailAttriDic[attriId]=Mathf.Max(specailAttriDic[attriId],attriValue);
				}
				else{
					specailAttriDic.Add(attriId,attriValue);
				}
			}

			foreach(KeyValuePair<int,int> kvp in specailAttriDic)
			{
				attriId=kvp.Key;
				attriValue=kvp.Value;
				if(attriDic.ContainsKey(attriId))
				{
					if(attriId==BattleHero.KEY_ATTRI_SP){
						attriDic[attriId]-=attriValue;
					}
					else{
						attriDic[attriId]+=attriValue;
					}
				}
				else{
					attriDic.Add(attriId,attriValue);
				}
			}



//			加上强化的基础属性的值
			if(heroPart!=null)
			{
				// Relies on the base id having been put into attriDic by the first loop above.
				attriDic[baseAttriId] += getStrongBaseAttriValueAdded(heroPart.level);

//				加上宝石属性值
				int addAttriFactor=0;
				// Gem values are scaled by KEY_ATTRI_STONE_STRONG_ADD as accumulated so far, in
				// units of 1/10000; a gem worth 45 with a factor of 1000 gives ceil(49.5) = 50.
				if(attriDic.ContainsKey(BattleHero.KEY_ATTRI_STONE_STRONG_ADD)){
					addAttriFactor=attriDic[BattleHero.KEY_ATTRI_STONE_STRONG_ADD];
				}
				
				int[] gemStoneIdAry=new int[]{heroPart.cfgStone1Id,heroPart.cfgStone2Id,heroPart.cfgStone3Id};
				int gemStoneCount=gemStoneIdAry.Length;
				for(int i=0;i<gemStoneCount;i++){
					int gemStoneId=gemStoneIdAry[i];
					if(gemStoneId==0){
						continue;
					}
					CfgManager.CfgGemStone gemStoneMo=GameManager.instance.cfgManager.getGemstone(gemStoneId);
					int finalStoneAttriValue=gemStoneMo.attriAddedValue;

					if(addAttriFactor>0){
						finalStoneAttriValue=(int)Mathf.Ceil(finalStoneAttriValue*(10000+addAttriFactor)*0.0001f);
					}
					if(attriDic.ContainsKey(gemStoneMo.attriId))
					{
						attriDic[gemStoneMo.attriId]+=finalStoneAttriValue;
					}
					else{
						attriDic.Add(gemStoneMo.attriId,finalStoneAttriValue);
					}
				}
			}

		}
		/// <summary>
		/// Null while unequipped; otherwise the wearer's part for this armor's config part, which
		/// getHeroPart creates when missing.
		/// </summary>
		public SysHeroPart heroPart{
			get {
				if(hero==null){
					return null;
				}
				return hero.getHeroPart(part);
			}
		}

		public string baseAttriDesc{
			get{return GameManager.instance.cfgManager.getAttriDesc(baseAttriId,baseAttriValue);}
		}

		public string getAttriDesc(int attriId,int attriValue){
			return GameManager.instance.cfgManager.getAttriDesc(attriId,attriValue);
		}

		/// <summary>
		/// The slot comes from config, so putOnArmor always places an armor on its config part.
		/// </summary>
		public int part{
			get{return cfgArmor.part;}
		}

		public override string name
		{
			get{return cfgArmor.name;}
		}

		public override string image
		{
			get{return cfgArmor.image;}
		}

		public override string desc
		{
			get{return cfgArmor.desc;}
		}

		/// <summary>
		/// Depends on grade as well as config, through armorModel.getArmorSellGold.
		/// </summary>
		public int sellGold{
			get {
				return GameManager.instance.armorModel.getArmorSellGold(grade,cfgArmor);
			}
		}
		public int putOnLv{
			get{return cfgArmor.putOnLv;}
		}

		/// <summary>
		/// Grade background image; unidentified armor has none.
		/// </summary>
		public Sprite imageGradeSprite{
			get {
				if(grade==0){
					return null;
				}
				return AssetsManager.instance.getSprite("armors.bundle","assets/images/armors/zhuangbeibeijing_0"+grade+".png");
			}
		}

		/// <summary>
		/// Unidentified armor shows a generic image per part; identified armor shows its own image.
		/// </summary>
		public override Sprite imageSprite {
			get {
				if(grade==0){
					return AssetsManager.instance.getSprite("armors.bundle","assets/images/armors/part_"+cfgArmor.part+".png");
				}
				else{
					return AssetsManager.instance.getSprite("armors.bundle","assets/images/armors/"+cfgArmor.image+".png");
				}
			}
		}

		/// <summary>
		/// Looked up on every read; the part, name, image and suit properties all go through it.
		/// </summary>
		public CfgManager.CfgArmor cfgArmor{
			get {
				return GameManager.instance.cfgManager.getArmor(cfgArmorId);
			}
		}

		public CfgArmorSuit cfgArmorSuit{
			get {
				return cfgArmor.cfgArmorSuit;
			}
		}

		public List<CfgManager.CfgArmor> suitArmorList{
			get {
				return cfgArmor.suitArmorList;
			}
		}

		public List<CfgArmorSuitEffect> suitEffetList{
			get {
				return cfgArmor.suitEffetList;
			}
		}
	}

	/// <summary>
	/// Common bag-item surface used by getPackPageList, where a higher sortValue comes first.
	/// Subclasses that do not override get neutral defaults.
	/// </summary>
	public class SysPackItem{
		public SysPackItem()
		{

		}

		public virtual int sortValue{
			get {
				return 0;
			}
		}

		public virtual int itemCount{
			get { return 0;}
		}

		public virtual string name
		{
			get{return string.Empty;}
		}
		
		public virtual string image
		{
			get {
				return string.Empty;
			}
		}

		public virtual string desc
		{
			get {
				return string.Empty;
			}
		}

		/// <summary>
		/// Lets bag views tell armors apart without a cast.
		/// </summary>
		public bool isArmor{
			get{
				return this is SysArmor;
			}
		}

		public virtual Sprite imageSprite
		{
			get{return null;}
		}
	}


	
	public string name=string.Empty;
	/// <summary>
	/// Masked like gold; read and write it through gameLv.
	/// </summary>
	private int _gameLv = 1;	//游戏主线关卡

	private int _userLv = 1;
	private int _packNum =DEFALUT_PACK_NUM;

	public bool isBGMOn=true;
	public bool isAudioOn=true;


	/// <summary>
	/// The single role instance: loadUserRole loads into it and puts it in heroList, and saveData
	/// writes it under KEY_ROLE.
	/// </summary>
	private SysRole _role=new SysRole();

	/// <summary>
	/// Goods keyed by cfgGoodId, one stack per id; each stack takes one bag slot in packUsedNum.
	/// </summary>
	private Dictionary<int ,SysGood> goodDic=new Dictionary<int, SysGood>();
	/// <summary>
	/// Keyed by sysArmorId and holds equipped and bag armors alike; hero tells them apart.
	/// </summary>
	public Dictionary<int, SysArmor> armorDic=new Dictionary<int, SysArmor>();	//装备列表
	private Dictionary<int, SysHeroAttri> heroAttriDic=new Dictionary<int, SysHeroAttri>();
	private Dictionary<int,SysPet> petDic=new Dictionary<int, SysPet>();//宠物字典，Key为CfgPetId
	/// <summary>
	/// Fragment stacks keyed by cfgPetId.
	/// </summary>
	private Dictionary<int,SysPetFragment> petFragmentDic=new Dictionary<int, SysPetFragment>();
	/// <summary>
	/// Filled by resetShopList with at most six entries; bought entries are removed.
	/// </summary>
	private List<SysShop> shopList=new List<SysShop>();		//可购买的商品列表，包括道具，宝石，装备
	private Dictionary<int ,int> chargeShopItemDic=new Dictionary<int, int>();//key为CfgShopCharge.id，value为nums
	/// <summary>
	/// For example, position 2 on part 5 gives the key 2005.
	/// </summary>
	private Dictionary<int ,int> moneyUnlcokStoneHoleDic=new Dictionary<int, int>();//Key为position*1000+part
	private Dictionary<int ,int> dailyFlagDic=new Dictionary<int, int>();//Key为每日标记的类型
	/// <summary>
	/// Both page lists are rebuilt by every getPackPageList call.
	/// </summary>
	private List<SysPackItem> packList=new List<SysPackItem>();	//背包内所有的物品信息
	private List<SysPackItem> tmpPageList=new List<SysPackItem>();	//背包page的tMP列表
	/// <summary>
	/// loadUserRole appends the role here.
	/// </summary>
	private List<SysHero> _heroList=new List<SysHero>();	//角色的队伍列表
	private Dictionary<int,int> hangUpGoodUseDic=new Dictionary<int, int>();//挂机道具使用情况 key=物品类型，value=当日使用次数

	#region interface

	//背包数量
	public int packNum{
		// Bag capacity; unlockBag raises it by 25 per purchase.
		get{return _packNum^DATA_INT_KEY;}
		set{_packNum=value^DATA_INT_KEY;}
	}
	
	/// <summary>
	/// Based on chargeTimes, which payNumAdd raises only after testing this.
	/// </summary>
	public bool isFirstCharge{
		get{return chargeTimes<=0;}
	}

	public SysRole role{
		get {
			return _role;
		}
	}
	
	public List<SysShop> myShopList{
		get {
			return shopList;
		}
	}
	
	
	//游戏级别
	public int gameLv{
		// Current main stage; gainHangUpReward and the per-minute estimates read its battle-level
		// row for rewards.
		get{return _gameLv^DATA_INT_KEY;}
		set{_gameLv=value^DATA_INT_KEY;}
	}
	public long exp{
		// Total experience within the current reincarnation. resetLevel derives userLv from it,
		// and upgradeReincarnationLevel subtracts the threshold when reincarnating.
		get{return _exp^DATA_LONG_KEY;}
		set{_exp=value^DATA_LONG_KEY;}
	}
	
	public int gold{
		get{return _gold^DATA_INT_KEY;}
		set{_gold=value^DATA_INT_KEY;}
	}
	public int money{ 
		get{return _money^DATA_INT_KEY;}
		set{_money=value^DATA_INT_KEY;}
	}
	
	public int userLv{
		// Assigned only by resetLevel (derived from exp) and by createRole.
		get {return _userLv^DATA_INT_KEY;}
		set{_userLv=value^DATA_INT_KEY;}
	}
	
	/***
	 * 包含已转生等级在内的玩家总等级
	 */ 
	public int checkedUserLv{
		// Adds each completed reincarnation's upgradeMiniUserLv to userLv; reincarnationLv 2 with
		// rules 0 and 1 needing 100 and 120, plus userLv 30, gives 250. Shop ranges, part level
		// caps, level-gated pets and gem holes all use this total.
		get{
			
			//玩家等级等于各次转生所需的等级之和加上当前等级
			if(GameManager.instance.userModel.reincarnationLv<=0){
				return userLv;
			}
			int a=0;
			for(int i=0;i<=GameManager.instance.userModel.reincarnationLv-1;i++){
				CfgReincarnation o=GameManager.instance.userModel.cfgManager.getPlayerReincarnation(i);
				a+=o.upgradeMiniUserLv;
			}
			a+=userLv;
			return a;
		}
	}
	#endregion
	
	/// <summary>
	/// Formats getAdLeftTime, so it shows zero once the cooldown has ended.
	/// </summary>
	public string getAdLeftTimeFormat(){
		return TimeUtils.instance.getLeftTimeFormatBySec(getAdLeftTime());
	}
	
	public int getAdLeftTime()
	{
		// Seconds until the next ad: lastAdTime + adsDuration - now, floored at 0. A last ad at
		// 1000 with a duration of 600 gives 300 at time 1300.
		int leftTime=((int)(lastAdTime+GameManager.instance.cfgManager.adsDuration-TimeUtils.instance.serverTime));
		if(leftTime>0)
		{
			return leftTime;
		}
		else
		{
			return 0;
		}
	}
	
	public void checkShopRefreshByMoneyDailyNum()
	{
		LogManager.instance.Log("上次退出时间:"+TimeUtils.instance.getTimeFormatByTimeStamp(lastHangupStartTime));
		LogManager.instance.Log("今日0点时间:"+TimeUtils.instance.getTimeFormatByTimeStamp(TimeUtils.instance.curDateTime));
		
		// A last hang-up start earlier than today's start time means a new day has begun since, so
		// the paid refresh counter starts again from 0.
		if(lastHangupStartTime<TimeUtils.instance.curDateTime)
		{
			shopRefreshByMoneyDailyNum=0;
			EventsMgr.instance.TriggerEvent(GameEvents.REFRESH_SHOP_REFRESH_NUM,null);
		}
	}
	
	/***
	 * 
	 *	检查每日是否刷新数据，可能性是过了0点，可能性是重新登录，可能性是从后台重返
	 */ 
	public void checkDailyDataWhenLoginOrFromPauseOrPassedNewDay()
	{
		// Resets only when lastHangupStartTime is earlier than today's start. Once
		// logHangupStarttime stamps a time today, later calls on the same day skip the reset.
		if(lastHangupStartTime<TimeUtils.instance.curDateTime)
		{
			dailyDataHandle();
			
			//秘境挑战次数
			GameManager.instance.secretModel.clearLevelChanllengeNum();
			GameManager.instance.secretModel.clearBuyChallengeNum();
			EventsMgr.instance.TriggerEvent(GameEvents.SECRET_CHALLENGE_NUM_CHANGE,null);
			
			//过月清除签到数据
			if(TimeUtils.instance.GetTime(lastHangupStartTime).Month!=TimeUtils.instance.getCurDateTime().Month){
				// Compares only the month number, so a gap of exactly twelve months keeps the sign
				// data.
				GameManager.instance.signModel.clearSignData();
			}
			
			//日常活动数据刷新
			EventsMgr.instance.TriggerEvent(GameEvents.DAY_CHANGE,null);
		}
	}
	
	/***
	 * 每日数据重置
	 */ 
	private void dailyDataHandle()
	{
		// Clears everything counted per day: the share flag, daily flags, hang-up item uses, the
		// ad count and each armor's reset count. Auto skill stays on only for VIPs.
		hasShared=false;
		EventsMgr.instance.TriggerEvent(GameEvents.SHARE_COUNT_CHANGE,null);
		
		dailyFlagDic.Clear();	//将所有的每日标记清空
		
		hangUpGoodUseDic.Clear();		//挂机道具使用数据重置
		
		if(isAutoSkill&&!isVip)
		{
			isAutoSkill=false;
		}
		
		todayAdNums=0;
		
		//所有的装备数据遍历一次
		foreach(KeyValuePair<int,SysArmor> kv in armorDic)
		{
			kv.Value.attriResetNumToday=0;
		}

		//记录排行榜相关数据
		GameManager.instance.arenaModel.onDayChange();
	}
	
	
	/// <summary>
	/// Handler for SERVER_TIME_EVENT, attached after loading. On a new day it zeroes paid shop
	/// refreshes and runs the daily check. VIP_END fires only when serverTime equals vipEndTime
	/// exactly, so a tick that passes that second without landing on it raises no event.
	/// </summary>
	void onServerTime (object data)
	{
		if(TimeUtils.instance.isNewDay)
		{
			shopRefreshByMoneyDailyNum=0;
			EventsMgr.instance.TriggerEvent(GameEvents.DATE_CHANGE,null);
			
			//检查每日是否刷新数据
			checkDailyDataWhenLoginOrFromPauseOrPassedNewDay();
		}
		
		if(TimeUtils.instance.serverTime==vipEndTime)
		{
			EventsMgr.instance.TriggerEvent(GameEvents.VIP_END,null);
		}
	}

	/// <summary>
	/// Sets every profile field to its starting value through the masking properties, marks the
	/// player as new so that loadFromJson keeps these values, and raises ROLE_CREATED.
	/// </summary>
	public void createRole(string name){
		this.name=name;
		gameLv=1;
		exp=0;
		gold=0;
		userLv=1;
		packNum=DEFALUT_PACK_NUM;
		money=0;
		totalPay=0;
		firstChargeRewardNum=0;
		canChallengeBoss=false;
		
		isBGMOn=true;
		isAudioOn=true;
		
		sVipBonusNum=0;
		vipBonusNum=0;
		lastVipDailyMoney=0;
		lastSVipDailyMoney=0;
		sVipStartTime=0;
		sVipEndTime=0;
		vipStartTime=0;
		vipEndTime=0;
		lastHangupStartTime=0;
		lastAutoRefreshShopTime=0;
		chargeTimes=0;
		shopRefreshByMoneyDailyNum=0;
		deviceUniqueIdentifier=SystemInfo.deviceUniqueIdentifier;
		createRoleVersion=Application.version;
		userId=createRandomUid();
		hasShared=false;
		isAutoSkill=false;
		autoArmorId=SYS_ARMOR_ID_START;
		reincarnationLv=0;
		lastAdTime=0;
		todayAdNums=0;

		isNewPlayer=true;

		EventsMgr.instance.TriggerEvent(GameEvents.ROLE_CREATED,null);
	}

	/// <summary>
	/// Writes unmasked values read through the properties, and booleans as 1 or 0; loadUserProfile
	/// reads the same keys back.
	/// </summary>
	public string getUserProfileJsonString()
	{
		LitJson.JsonData jd=new LitJson.JsonData();
		jd["name"]=name;
		jd["gameLv"]=gameLv;
		jd["exp"]=exp;
		jd["gold"]=gold;
		jd["userLv"]=userLv;
		jd["packNum"]=packNum;
		jd["money"]=money;
		jd["totalPay"]=totalPay;
		jd["firstChargeRewardNum"]=firstChargeRewardNum;
		jd["canChallengeBoss"]=canChallengeBoss?1:0;
		jd["isBGMOn"]=isBGMOn?1:0;
		jd["isAudioOn"]=isAudioOn?1:0;
		jd["sVipBonusNum"]=sVipBonusNum;
		jd["vipBonusNum"]=vipBonusNum;
		jd["lastVipDailyMoney"]=lastVipDailyMoney;
		jd["lastSVipDailyMoney"]=lastSVipDailyMoney;
		jd["sVipStartTime"]=sVipStartTime;
		jd["sVipEndTime"]=sVipEndTime;
		jd["vipStartTime"]=vipStartTime;
		jd["vipEndTime"]=vipEndTime;
		jd["lastHangupStartTime"]=lastHangupStartTime;
		jd["lastAutoRefreshShopTime"]=lastAutoRefreshShopTime;
		jd["chargeTimes"]=chargeTimes;
		jd["shopRefreshByMoneyDailyNum"]=shopRefreshByMoneyDailyNum;
		jd["deviceUniqueIdentifier"]=deviceUniqueIdentifier;
		jd["createRoleVersion"]=createRoleVersion;
		jd["userId"]=userId;
		jd["hasShared"]=hasShared?1:0;
		jd["isAutoSkill"]=isAutoSkill?1:0;
		jd["autoArmorId"]=autoArmorId;
		jd["reincarnationLv"]=reincarnationLv;
		jd["lastAdTime"]=lastAdTime;
		jd["todayAdNums"]=todayAdNums;
		
		return jd.ToJson();
	}

	/// <summary>
	/// The store helpers below each serialize one dictionary or list; saveData and addUploadData
	/// call all of them.
	/// </summary>
	public string getGoodsJsonString()
	{
		return MyJsonUtils.getJsonStringByDictionary<SysGood>(goodDic);
	}

	public string getArmorsJsonString()
	{
		return MyJsonUtils.getJsonStringByDictionary<SysArmor>(armorDic);
	}

	public string getPetFragmentsJsonString()
	{
		return MyJsonUtils.getJsonStringByDictionary<SysPetFragment>(petFragmentDic);
	}

	public string getPetsJsonString()
	{
		return MyJsonUtils.getJsonStringByDictionary<SysPet>(petDic);
	}

	public string getShopJsonString()
	{
		return MyJsonUtils.getJsonStringByList<SysShop>(shopList);
	}

	public string getChargesJsonString()
	{
		return MyJsonUtils.getIntKeyIntValueJsonString(chargeShopItemDic);
	}

	public string getUnlockHoleJsonString()
	{
		return MyJsonUtils.getIntKeyIntValueJsonString(moneyUnlcokStoneHoleDic);
	}

	public string getDailyFlagJsonString()
	{
		return MyJsonUtils.getIntKeyIntValueJsonString(dailyFlagDic);
	}

	public string getHangUpGoodUseJsonString()
	{
		return MyJsonUtils.getIntKeyIntValueJsonString(hangUpGoodUseDic);
	}

	public string getRoleJsonString()
	{
		return role.getJsonString();
	}

	/// <summary>
	/// Writes eleven stores, each as its own JSON string under a KEY_ constant; addUploadData
	/// writes the same set into one object.
	/// </summary>
	public void saveData(){
		saveToLocalJsonData(KEY_USER_PROFILE,getUserProfileJsonString());
		saveToLocalJsonData(KEY_GOODS,getGoodsJsonString());
		saveToLocalJsonData(KEY_ARMORS,getArmorsJsonString());
		saveToLocalJsonData(KEY_PETFRAGMENT,getPetFragmentsJsonString());
		saveToLocalJsonData(KEY_PETS,getPetsJsonString());
		saveToLocalJsonData(KEY_SHOPS,getShopJsonString());
		saveToLocalJsonData(KEY_CHARGES,getChargesJsonString());
		saveToLocalJsonData(KEY_MONEY_UNLOCK_STONE_HOLE,getUnlockHoleJsonString());
		saveToLocalJsonData(KEY_DAILY_FLAG,getDailyFlagJsonString());
		saveToLocalJsonData(KEY_ROLE,role.getJsonString());
		saveToLocalJsonData(KEY_HANGUP_GOOD_USE,getHangUpGoodUseJsonString());
	}

	public override void addUploadData(LitJson.JsonData jsonData)
	{
		saveToServerJsonData(jsonData,KEY_USER_PROFILE,getUserProfileJsonString());
		saveToServerJsonData(jsonData,KEY_GOODS,getGoodsJsonString());
		saveToServerJsonData(jsonData,KEY_ARMORS,getArmorsJsonString());
		saveToServerJsonData(jsonData,KEY_PETFRAGMENT,getPetFragmentsJsonString());
		saveToServerJsonData(jsonData,KEY_PETS,getPetsJsonString());
		saveToServerJsonData(jsonData,KEY_SHOPS,getShopJsonString());
		saveToServerJsonData(jsonData,KEY_CHARGES,getChargesJsonString());
		saveToServerJsonData(jsonData,KEY_MONEY_UNLOCK_STONE_HOLE,getUnlockHoleJsonString());
		saveToServerJsonData(jsonData,KEY_DAILY_FLAG,getDailyFlagJsonString());
		saveToServerJsonData(jsonData,KEY_ROLE,role.getJsonString());
		saveToServerJsonData(jsonData,KEY_HANGUP_GOOD_USE,getHangUpGoodUseJsonString());
	}

	/// <summary>
	/// Loads the stores in the order the role needs: goods, armors and pets before loadUserRole, so
	/// parts can link their armor and pets, then resetLevel to derive userLv from exp. The profile
	/// is skipped for a new player because createRole has just set it.
	/// </summary>
	public void loadFromJson()
	{
		if(!isNewPlayer)
		{
			loadUserProfile(getJsonDataFromLocalJsonData(KEY_USER_PROFILE));
		}
		loadIntKeyDictionaryFromLocalJsonArray<SysGood>(KEY_GOODS,goodDic);
		loadIntKeyDictionaryFromLocalJsonArray<SysArmor>(KEY_ARMORS,armorDic);
		loadIntKeyDictionaryFromLocalJsonArray<SysPetFragment>(KEY_PETFRAGMENT,petFragmentDic);
		loadIntKeyDictionaryFromLocalJsonArray<SysPet>(KEY_PETS,petDic);
		
		loadIntKeyIntValueFromLocalJsonData(KEY_CHARGES,chargeShopItemDic);
		
		loadIntKeyIntValueFromLocalJsonData(KEY_MONEY_UNLOCK_STONE_HOLE,moneyUnlcokStoneHoleDic);
		
		loadIntKeyIntValueFromLocalJsonData(KEY_DAILY_FLAG,dailyFlagDic);
		
		loadListFromLocalJsonArray<SysShop>(KEY_SHOPS,shopList);
		
		loadIntKeyIntValueFromLocalJsonData(KEY_HANGUP_GOOD_USE,hangUpGoodUseDic);

		loadUserRole(getJsonDataFromLocalJsonData(KEY_ROLE));
		
		resetLevel();
		
		// Subscribes to server-time ticks only after all state is loaded, so the daily checks see
		// loaded data.
		EventsMgr.instance.AttachEvent(GameEvents.SERVER_TIME_EVENT, onServerTime);
	}
	
	/// <summary>
	/// Same order as loadFromJson, except that the profile is always read from the server object.
	/// </summary>
	public override void setServerData(LitJson.JsonData jsonData)
	{
		loadUserProfile(getJsonDataFromServerJsonData(jsonData,KEY_USER_PROFILE));
		loadIntKeyDictionaryFromServerJsonArray<SysGood>(jsonData,KEY_GOODS,goodDic);
		loadIntKeyDictionaryFromServerJsonArray<SysArmor>(jsonData,KEY_ARMORS,armorDic);
		loadIntKeyDictionaryFromServerJsonArray<SysPetFragment>(jsonData,KEY_PETFRAGMENT,petFragmentDic);
		loadIntKeyDictionaryFromServerJsonArray<SysPet>(jsonData,KEY_PETS,petDic);
		
		loadIntKeyIntValueFromServerJsonData(jsonData,KEY_CHARGES,chargeShopItemDic);
		
		loadIntKeyIntValueFromServerJsonData(jsonData,KEY_MONEY_UNLOCK_STONE_HOLE,moneyUnlcokStoneHoleDic);
		
		loadIntKeyIntValueFromServerJsonData(jsonData,KEY_DAILY_FLAG,dailyFlagDic);
		
		loadListFromServerJsonArray<SysShop>(jsonData,KEY_SHOPS,shopList);
		
		loadIntKeyIntValueFromServerJsonData(jsonData,KEY_HANGUP_GOOD_USE,hangUpGoodUseDic);
		
		loadUserRole(getJsonDataFromServerJsonData(jsonData,KEY_ROLE));

		resetLevel();
		
		EventsMgr.instance.AttachEvent(GameEvents.SERVER_TIME_EVENT, onServerTime);
	}

	private void loadUserProfile(LitJson.JsonData profileJsonData)
	{
		// With no profile data, every profile field keeps its current value.
		if(profileJsonData==null)
		{
			return;
		}
		
		name = (string)profileJsonData["name"];

		getDefalutIntValue(profileJsonData,"gameLv",1,true);
		getDefalutLongValue(profileJsonData,"exp",0,true);
		getDefalutIntValue(profileJsonData,"gold",0,true);
		getDefalutIntValue(profileJsonData,"userLv",1,true);
		getDefalutIntValue(profileJsonData,"packNum",DEFALUT_PACK_NUM,true);
		getDefalutIntValue(profileJsonData,"money",0,true);
		getDefalutIntValue(profileJsonData,"totalPay",0,false);
		getDefalutIntValue(profileJsonData,"firstChargeRewardNum",0,false);
		getDefaultBoolValue(profileJsonData,"canChallengeBoss",false);
		getDefaultBoolValue(profileJsonData,"isBGMOn",true);
		getDefaultBoolValue(profileJsonData,"isAudioOn",true);
		getDefalutIntValue(profileJsonData,"vipBonusNum",0,false);
		getDefalutIntValue(profileJsonData,"sVipBonusNum",0,false);
		getDefalutLongValue(profileJsonData,"lastVipDailyMoney",0,false);
		getDefalutLongValue(profileJsonData,"lastSVipDailyMoney",0,false);
		getDefalutLongValue(profileJsonData,"vipEndTime",0,false);
		getDefalutLongValue(profileJsonData,"vipStartTime",0,false);
		getDefalutLongValue(profileJsonData,"sVipStartTime",0,false);
		getDefalutLongValue(profileJsonData,"sVipEndTime",0,false);
		getDefalutLongValue(profileJsonData,"lastHangupStartTime",0,false);
		getDefalutLongValue(profileJsonData,"lastAutoRefreshShopTime",0,false);
		getDefalutIntValue(profileJsonData,"chargeTimes",0,false);
		getDefalutIntValue(profileJsonData,"shopRefreshByMoneyDailyNum",0,false);
		getDefalutStringValue(profileJsonData,"deviceUniqueIdentifier",SystemInfo.deviceUniqueIdentifier,false);
		getDefalutStringValue(profileJsonData,"createRoleVersion",Application.version,false);
		
		// An old profile without userId gets a new one, which is saved with the next profile
		// write.
		if(profileJsonData.Contains("userId"))
		{
			userId=(string)profileJsonData["userId"];
		}
		else
		{
			userId=createRandomUid();
		}
		
		getDefaultBoolValue(profileJsonData,"hasShared",false);
		getDefaultBoolValue(profileJsonData,"isAutoSkill",false);
		getDefalutIntValue(profileJsonData,"autoArmorId",SYS_ARMOR_ID_START,false);
		getDefalutIntValue(profileJsonData,"reincarnationLv",0,false);
		getDefalutIntValue(profileJsonData,"todayAdNums",0,false);
		getDefalutLongValue(profileJsonData,"lastAdTime",0,false);
	}
	
	
	
	/// <summary>
	/// Refreshes only when more than shopAutoRefreshDuration seconds have passed since
	/// lastAutoRefreshShopTime; exactly that many seconds is not enough.
	/// </summary>
	public void checkAutoRefreshShop(){
		LogManager.instance.Log("TimeUtils.instance.serverTime:"+TimeUtils.instance.serverTime);
		LogManager.instance.Log("lastAutoRefreshShopTime:"+lastAutoRefreshShopTime);
		LogManager.instance.Log("GameManager.instance.cfgManager.shopAutoRefreshDuration:"+GameManager.instance.cfgManager.shopAutoRefreshDuration);
		LogManager.instance.Log("(TimeUtils.instance.serverTime - lastAutoRefreshShopTime):"+(TimeUtils.instance.serverTime-lastAutoRefreshShopTime));
		if(TimeUtils.instance.serverTime-lastAutoRefreshShopTime>GameManager.instance.cfgManager.shopAutoRefreshDuration)
		{
			LogManager.instance.Log("autoRefreshShopList");
			autoRefreshShopList();
			EventsMgr.instance.TriggerEvent(GameEvents.REFRSH_SHOP,null);
		}
	}

	/// <summary>
	/// Stays true until chargeMoney records the id in chargeShopItemDic.
	/// </summary>
	public bool isFirstChargeOfId(int id){
		return !chargeShopItemDic.ContainsKey(id);
	}

	/// <summary>
	/// Needs an active normal VIP and no claim since today's start time.
	/// </summary>
	public bool canGainVipDaily{
		get {
			LogManager.instance.Log("上次领取时间:"+TimeUtils.instance.getTimeFormatByTimeStamp(lastVipDailyMoney));
			LogManager.instance.Log("今日0点时间:"+TimeUtils.instance.getTimeFormatByTimeStamp(TimeUtils.instance.curDateTime));
			return isNormalVip && lastVipDailyMoney<TimeUtils.instance.curDateTime;
		}
	}
	
	public bool canGainSVipDaily{
		get {
			LogManager.instance.Log("上次领取时间:"+TimeUtils.instance.getTimeFormatByTimeStamp(lastSVipDailyMoney));
			LogManager.instance.Log("今日0点时间:"+TimeUtils.instance.getTimeFormatByTimeStamp(TimeUtils.instance.curDateTime));
			return isSuperVip && lastSVipDailyMoney<TimeUtils.instance.curDateTime;
		}
	}

	/// <summary>
	/// Rounds remaining seconds up to whole days: 90000 seconds give 2, 1 second gives 1 and 0
	/// gives 0.
	/// </summary>
	public int sVipLeftDays{
		get {
			return (int)Mathf.Ceil(sVipLeftTimes*1f/86400);
		}
	}

	/// <summary>
	/// 0 once expired; the whole window length if it has not started yet; otherwise the end minus
	/// now.
	/// </summary>
	public long sVipLeftTimes{
		get {
			if(sVipEndTime<=TimeUtils.instance.serverTime){
				return 0;
			}
			if(sVipStartTime>TimeUtils.instance.serverTime){
				return sVipEndTime-sVipStartTime;
			}
			return sVipEndTime-TimeUtils.instance.serverTime;
		}
	}

	public int vipLeftDays{
		get {
			return (int)Mathf.Ceil(vipLeftTimes*1f/86400);
		}
	}

	/// <summary>
	/// Same rules for the normal window; a window pushed behind super VIP reports its full length.
	/// </summary>
	public long vipLeftTimes{
		get {
			if(vipEndTime<=TimeUtils.instance.serverTime){
				return 0;
			}
			if(vipStartTime>TimeUtils.instance.serverTime){
				return vipEndTime-vipStartTime;
			}
			return vipEndTime-TimeUtils.instance.serverTime;
		}
	}

	public bool isVip{
		get{
			return isNormalVip||isSuperVip;
		}
	}

	/// <summary>
	/// Inclusive at both ends, and a window whose start lies in the future reads as inactive.
	/// </summary>
	public bool isNormalVip{
		get {
			return TimeUtils.instance.serverTime>=vipStartTime && TimeUtils.instance.serverTime<=vipEndTime;
		}
	}

	public bool isSuperVip{
		get{
			return TimeUtils.instance.serverTime>=sVipStartTime && TimeUtils.instance.serverTime<=sVipEndTime;
		}
	}

	public bool canGainSVipBonus{
		get {
			return sVipBonusNum>0;
		}
	}
	
	public bool canGainVipBonus{
		get {
			return vipBonusNum>0;
		}
	}

	/// <summary>
	/// Stamps the claim time, which makes canGainSVipDaily false until the next day, then adds
	/// sVipDailyMoney.
	/// </summary>
	public void gainSVipDailyMoney(){
		lastSVipDailyMoney=TimeUtils.instance.serverTime;
		addMoney(GameManager.instance.cfgManager.sVipDailyMoney);
		GameManager.instance.viewManager.showTips("svip每日奖励领取成功，获得"+GameManager.instance.cfgManager.sVipDailyMoney+"钻石");
	}

	public void gainVipDailyMoney(){
		lastVipDailyMoney=TimeUtils.instance.serverTime;
		addMoney(GameManager.instance.cfgManager.vipDailyMoney);
		GameManager.instance.viewManager.showTips("vip每日奖励领取成功，获得"+GameManager.instance.cfgManager.vipDailyMoney+"钻石");
	}
	
	/// <summary>
	/// Spends one stored bonus for sVipMoneyBonus diamonds; with none left it does nothing.
	/// </summary>
	public void gainSVipBonus(){
		if(sVipBonusNum<=0){
			return;
		}
		sVipBonusNum--;
		addMoney(GameManager.instance.cfgManager.sVipMoneyBonus);
		GameManager.instance.viewManager.showTips("svip购买奖励领取成功，获得"+GameManager.instance.cfgManager.sVipMoneyBonus+"钻石");
	}
	
	public void gainVipBonus(){
		if(vipBonusNum<=0){
			return;
		}
		vipBonusNum--;
		addMoney(GameManager.instance.cfgManager.vipMoneyBonus);
		GameManager.instance.viewManager.showTips("vip购买奖励领取成功，获得"+GameManager.instance.cfgManager.vipMoneyBonus+"钻石");
	}

	/// <summary>
	/// Grants one of three fixed packs by id; other ids do nothing. 900001 buys normal VIP plus 680
	/// diamonds, doubled to 1360 the first time this id is charged. 900002 and 900003 give 3280 and
	/// 6480 diamonds plus the configured pack content when it is set.
	/// </summary>
	public void addChargePack(int packId){
		int id=packId;
		if(packId==900001)
		{
			GameManager.instance.userModel.buyVip();
			GameManager.instance.viewManager.showTips("获得vip成功,剩余"+GameManager.instance.userModel.vipLeftDays+"天");
			
			
			int val=680;
			// isFirstChargeOfId is read before chargeMoney records the id, so the doubling applies
			// to the first purchase only.
			if(GameManager.instance.userModel.isFirstChargeOfId(id))
			{
				val*=2;
			}
			if(val>0)
			{
				GameManager.instance.userModel.chargeMoney(val,68,id);
				GameManager.instance.viewManager.showTips("充值成功，获得"+val+"钻石");
			}
		}
		else if(packId==900002)
		{
			int val=3280;

			if(val>0)
			{
				GameManager.instance.userModel.chargeMoney(val,328,id);
				GameManager.instance.viewManager.showTips("充值成功，获得"+val+"钻石");
			}
			
			
			string pack=GameManager.instance.cfgManager.PACK2_CONTENT;
			if(string.Empty!=pack)
			{
				bool isAddSuccess;
				GameManager.instance.userModel.addPackContent(pack,out isAddSuccess);
			}
		}
		else if(packId==900003)
		{
			int val=6480;
			
			if(val>0)
			{
				GameManager.instance.userModel.chargeMoney(val,648,id);
				GameManager.instance.viewManager.showTips("充值成功，获得"+val+"钻石");
			}
			string pack=GameManager.instance.cfgManager.PACK3_CONTENT;
			
			if(string.Empty!=pack)
			{
				bool isAddSuccess;
				GameManager.instance.userModel.addPackContent(pack,out isAddSuccess);
			}
		}
	}
	
	/// <summary>
	/// Starts a new window from now if the old one has ended, otherwise extends its end. Remaining
	/// normal VIP time then moves to start at the new super VIP end, keeping its length: with 3
	/// days of VIP left and 30 days of SVIP bought, VIP runs from day 30 to day 33.
	/// </summary>
	public void buySVip(){
		payNumAdd(GameManager.instance.cfgManager.sVipPrice);
		if(sVipEndTime<TimeUtils.instance.serverTime){
			sVipStartTime=TimeUtils.instance.serverTime;
			sVipEndTime=TimeUtils.instance.serverTime+GameManager.instance.cfgManager.sVipDays*86400;
		}
		else{
			sVipEndTime=sVipEndTime+GameManager.instance.cfgManager.sVipDays*86400;
		}

		// Read while the normal window is still in its old place, so its remaining length is
		// measured from now.
		long latestTime=vipLeftTimes;
		if(latestTime>0){
			vipStartTime=sVipEndTime;
			vipEndTime=vipStartTime+latestTime;
		}

		sVipBonusNum+=1;
		EventsMgr.instance.TriggerEvent(GameEvents.BUY_VIP,null);
	}

	/// <summary>
	/// Extends or restarts the normal window; then, while super VIP time remains, the whole
	/// remaining normal time is moved to begin when super VIP ends, so the two never overlap.
	/// </summary>
	public void buyVip(){
		payNumAdd(GameManager.instance.cfgManager.vipPrice);
		if(vipEndTime<TimeUtils.instance.serverTime){
			vipStartTime=TimeUtils.instance.serverTime;
			vipEndTime=TimeUtils.instance.serverTime+GameManager.instance.cfgManager.vipDays*86400;
		}
		else{
			vipEndTime=vipEndTime+GameManager.instance.cfgManager.vipDays*86400;
		}
		long latestTime=sVipLeftTimes;
		
		if(latestTime>0){

			// Measured before vipStartTime moves, so the length carried over is the one just
			// computed.
			long vipLeftTime=vipLeftTimes;
			vipStartTime=sVipEndTime;
			vipEndTime=vipStartTime+vipLeftTime;
		}
		
		vipBonusNum+=1;
		EventsMgr.instance.TriggerEvent(GameEvents.BUY_VIP,null);
	}



	private int getUnlockGemstoneHoleKey(int position,int part)
	{
		return position*1000+part;
	}

	/// <summary>
	/// The price is checked before anything changes. Dictionary.Add throws on a repeated key, so
	/// this expects a hole that has not been bought yet.
	/// </summary>
	public bool unlockGemstoneHole(int position,int part){
		int money=getUnlockGemstoneHolePrice(position);
		if(this.money < money){
			GameManager.instance.viewManager.showTips("钻石不足"+money);
			return false;
		}
		moneyUnlcokStoneHoleDic.Add(getUnlockGemstoneHoleKey(position,part),1);
		reduceMoney(money);
		GameManager.instance.viewManager.showTips("解锁成功!");
		EventsMgr.instance.TriggerEvent(GameEvents.UNLOCK_GEMSTONE_HOLE,null);
		return true;
	}

	/// <summary>
	/// Each purchase adds 25 slots, which moves curUnlockPrice to the next price entry.
	/// </summary>
	public bool unlockBag(){
		int money=curUnlockPrice;
		if(this.money < money){
			GameManager.instance.viewManager.showTips("钻石不足"+money);
			return false;
		}
		packNum+=25;
		reduceMoney(money);
		GameManager.instance.viewManager.showTips("解锁成功!");
		EventsMgr.instance.TriggerEvent(GameEvents.UNLOCK_BAG,null);
		return true;
	}

	/// <summary>
	/// The price index is packNum/25 - 2: the default 50 slots use entry 0 and 75 slots use entry
	/// 1. packNum must be at least 50 and within the price array's range.
	/// </summary>
	public int curUnlockPrice{
		get {
			int times = packNum/25;
			int addValue=GameManager.instance.cfgManager.unlockBagPriceAry[times-2];
			return addValue;
		}
	}

	/// <summary>
	/// Position 1 is free; position 2 uses price entry 0 and position 3 uses entry 1.
	/// </summary>
	public int getUnlockGemstoneHolePrice(int position){
		if(position==1){
			return 0;
		}
		return GameManager.instance.cfgManager.unlockGemstoneHolePriceAry[position-2];
	}
	
	/***
	 *  挂机道具使用次数统计
	 */ 
	public int getHangUpGoodUseToday(int type)
	{
		// Uses today's count per hang-up type; dailyDataHandle clears them all.
		if(hangUpGoodUseDic.ContainsKey(type))
		{
			return hangUpGoodUseDic[type];
		}
		else{
			return 0;
		}
	}
	
	private void addHangUpGoodUseNum(int type,int num)
	{
		if(hangUpGoodUseDic.ContainsKey(type))
		{
			hangUpGoodUseDic[type]+=num;
		}
		else{
			hangUpGoodUseDic.Add(type,num);
		}
	}
	
	/***
	 * 
	 * 每日红点提示
	 */ 
	public bool isTodayNeedShowNotice
	{
		// Stays true until something sets DAILY_FLAG_SHOW_NOTICE for today.
		get 
		{
			return !dailyFlagDic.ContainsKey(DAILY_FLAG_SHOW_NOTICE);
		}
	}
	
	/***
	 * 设置每日的标记
	 */ 
	public void setDailyFlag(int key){
		if(dailyFlagDic.ContainsKey(key))
		{
			return;
		}
		dailyFlagDic.Add(key,DAILY_FLAG_SHOW_NOTICE);
	}
	


	/// <summary>
	/// Loads the role's data, then syncs role.level to userLv. When the two already match, the
	/// level setter would skip its recompute, so resetHeroAttri runs here instead; either way the
	/// attributes are computed once. The role is then appended to heroList.
	/// </summary>
	private void loadUserRole(LitJson.JsonData roleJsonData)
	{
		role.loadFromJson(roleJsonData);

		if(role.level==userLv)
		{
			role.resetHeroAttri();
		}
		role.level=userLv;
		
		_heroList.Add(role);
	}

	/// <summary>
	/// Returns null for unknown ids; the part loaders rely on this to detect armors that no longer
	/// exist.
	/// </summary>
	public SysArmor getArmor(int sysArmorId){
		if(armorDic.ContainsKey(sysArmorId)){
			return armorDic[sysArmorId];
		}
		return null;
	}

	public SysPet getPet(int cfgPetId){
		if(petDic.ContainsKey(cfgPetId)){
			return petDic[cfgPetId];
		}
		return null;
	}

	public Dictionary<int,SysPet> getUserPetDic(){
		return petDic;
	}

	public int getPetFragmentNum(int cfgPetId){
		if(petFragmentDic.ContainsKey(cfgPetId)){
			return petFragmentDic[cfgPetId].count;
		}
		return 0;
	}

	/// <summary>
	/// Refused when hero.level is below the armor's putOnLv. Any armor already on that part loses
	/// its hero link and goes back to the bag, while the new one is linked both ways. Bag use is
	/// unchanged because one armor leaves the bag as the other returns.
	/// </summary>
	public void putOnArmor(SysHero hero,SysArmor armor){
		if(hero.level<armor.putOnLv){
			GameManager.instance.viewManager.showTips("等级不足"+armor.putOnLv+"级，无法穿戴该装备");
			return;
		}
		SysHeroPart part=hero.getHeroPart(armor.part);
		if(part.sysArmorId>0){
			part.sysArmor.hero=null;
		}
		part.sysArmorId=armor.sysArmorId;
		armor.hero=hero;
		hero.resetHeroAttri();
		EventsMgr.instance.TriggerEvent(GameEvents.USER_ARMOR_CHANGE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.HERO_ARMOR_CHANGE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.ARMOR_STATE_CHANGE,null);
	}

	/// <summary>
	/// Needs a free slot, because an unequipped armor counts in packUsedNum. The part is cleared
	/// first and the hero recomputed while the link still exists; the link is dropped last.
	/// </summary>
	public void putOffArmor(SysArmor armor){
		if(packUsedNum>=packNum){
			GameManager.instance.viewManager.showTips("背包已满，无法卸下");
			return;
		}
		armor.heroPart.sysArmorId=0;
		armor.hero.resetHeroAttri();
		armor.hero=null;
		EventsMgr.instance.TriggerEvent(GameEvents.USER_ARMOR_CHANGE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.HERO_ARMOR_CHANGE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.ARMOR_STATE_CHANGE,null);
	}

	/// <summary>
	/// Rerolls each armor whose base value is outside the range its grade allows, then recomputes
	/// the role once if any changed.
	/// </summary>
	public void repairArmor(){
		int num=0;
		foreach(KeyValuePair<int ,SysArmor> kvp in armorDic){
			if(kvp.Value.repair()){
				num++;
			}
		}
		if(num>0){
			role.resetHeroAttri();
			// One recompute covers all repaired armors, and the count is posted to the log with
			// the userId.
			LogManager.instance.postMsg("异常装备修复 userId:"+userId+",num:"+num);
		}
	}

	public List<SysHero> heroList{
		get {
			return _heroList;
		}
	}
	/***
	 * page从1开始
	 */ 
	public List<SysPackItem> getPackPageList(int page,int pageNum=15){
		tmpPageList.Clear();
		packList.Clear();
		List<int> empTyIdList=new List<int>();
		foreach(KeyValuePair<int,SysGood> kvp in goodDic)
		{
			if(kvp.Value.count<=0)
			{
				empTyIdList.Add(kvp.Key);
			}
			else{
				packList.Add(kvp.Value);
			}
		}

		int emptyCount=empTyIdList.Count;

		for(int i=0;i<emptyCount;i++)
		{
			goodDic.Remove(empTyIdList[i]);
		}

		foreach(KeyValuePair<int,SysPetFragment> kvp in petFragmentDic)
		{
			packList.Add(kvp.Value);
		}

		foreach(KeyValuePair<int,SysArmor> kvp in armorDic){
			if(kvp.Value.hero==null)
			{
				packList.Add(kvp.Value);
			}
		}
		packList.Sort(SortCompare);
		int packSize=packList.Count;
		int beginIndex=(page-1)*pageNum;
		int endIndex=beginIndex+pageNum-1;

		if(beginIndex>packSize-1)
		{
			return tmpPageList;
		}
		
		if(endIndex>packSize-1)
		{
			endIndex=packSize-1;
		}
		for(int i=beginIndex;i<=endIndex;i++)
		{
			tmpPageList.Add(packList[i]);
		}
		return tmpPageList;
	}

	/// <summary>
	/// Descending by sortValue, with ties returning 0; List.Sort is not stable, so tied items may
	/// change order between calls.
	/// </summary>
	private static int SortCompare(UserModel.SysPackItem AF1,UserModel.SysPackItem AF2){
		int rst=0;
		if(AF1.sortValue>AF2.sortValue){
			rst=-1;
		}
		else if(AF1.sortValue<AF2.sortValue){
			rst=1;
		}
		return rst;
	}

	/// <summary>
	/// Counts bag armors of that grade, leaving out equipped and locked ones, the same set
	/// sellIdleArmorsByGrade sells.
	/// </summary>
	public int getIdleArmorsNumByGrade(int grade){
		int num = 0;
		foreach (KeyValuePair<int,SysArmor> kvp in armorDic) {
			if(kvp.Value.hero!=null)
			{
				continue;
			}
			if(kvp.Value.isLocked)
			{
				continue;
			}
			if(grade==kvp.Value.grade){
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Collects matching armors first and removes them afterwards, since armorDic cannot change
	/// during enumeration. Gold is summed from each sellGold and added once with a single tip, even
	/// when nothing matched.
	/// </summary>
	public void sellIdleArmorsByGrade(int grade){

		List<SysArmor> armorList=new List<SysArmor>();
		foreach (KeyValuePair<int,SysArmor> kvp in armorDic) {
			if(kvp.Value.hero!=null)
			{
				continue;
			}
			if(kvp.Value.isLocked)
			{
				continue;
			}
			if(grade==kvp.Value.grade){
				armorList.Add(kvp.Value);
			}
		}

		int goldNum=0;
		int armorGold=0;
		int armorCount=armorList.Count;
		SysArmor armor=null;
		for(int i=0;i<armorCount;i++){
			armor=armorList[i];
			armorGold=armor.sellGold;
			goldNum+=armorGold;
			armorDic.Remove(armor.sysArmorId);
		}

		addGold(goldNum);
		GameManager.instance.viewManager.showTips("金币+"+goldNum);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}

	/// <summary>
	/// Gold to advance a part: level 3 costs 30000.
	/// </summary>
	public int getGoldNumOfUpgrade(int strongLv){
		return strongLv*10000;
	}
	
	/// <summary>
	/// Integer division by the step, times 3: with a step of 10, level 20 needs 6 stones and level
	/// 9 needs none.
	/// </summary>
	public int getUpgradeStoneNumOfUpgrade(int strongLv){
		return strongLv/CfgManager.STRONG_LV_ONE_O5*3;
	}
	
	/// <summary>
	/// 100 + 100*(level+1)^2 gold: level 0 costs 200 and level 2 costs 1000.
	/// </summary>
	public int getGoldNumOfStrong(int strongLv){
		return UserModel.MONEY_USE_TYPE_MIX_RUNE+(strongLv+1)*(strongLv+1)*UserModel.MONEY_USE_TYPE_MIX_RUNE;
	}
	
	/// <summary>
	/// Level 0 needs 2 stones and level 4 needs 10.
	/// </summary>
	public int getStoneNumOfStrong(int strongLv){
		return (strongLv+1)*2;
	}

	/// <summary>
	/// Count of good 90700, the item that strongHeroPart spends.
	/// </summary>
	public int getStoneNum(){
		if(goodDic.ContainsKey(90700))
		{
			return goodDic[90700].count;
		}
		return 0;
	}

	/// <summary>
	/// Count of good 90400, the item that upgradeHeroPart spends.
	/// </summary>
	public int getUpgradeStoneNum()
	{
		if(goodDic.ContainsKey(90400))
		{
			return goodDic[90400].count;
		}
		return 0;
	}

	/// <summary>
	/// The config base plus the role's KEY_ATTRI_ARMOR_RESET_NUM, so equipment and other bonuses
	/// can raise the daily reset limit.
	/// </summary>
	public int getArmorAttriResetNum(){
		return GameManager.instance.cfgManager.armorAttriResetNum+role.getAttriValue(BattleHero.KEY_ATTRI_ARMOR_RESET_NUM);
	}
	
	/***
	 * 
	 * return [exp,gold]
	 * 增值后的exp与gold
	 */ 
	public long[] addBattleReward(long addExp,int addGold,bool isOnline=true){
		long[] rst=new long[2];
		int tmpVip;
		int tmpVipFactor;

		if(isOnline){
			tmpVip=role.getAttriValue(BattleHero.KEY_ATTRI_ONLINE_EXP_ADDED);
			tmpVipFactor=role.getAttriValue(BattleHero.KEY_ATTRI_ONLINE_GOLD_ADDED);
		}else{
			tmpVip=role.getAttriValue(BattleHero.KEY_ATTRI_OFFLINE_EXP_ADDED);
			tmpVipFactor=role.getAttriValue(BattleHero.KEY_ATTRI_OFFLINE_GOLD_ADDED);
		}
		long expAdded=addExp;
		int goldAdded=addGold;

		if(tmpVip>0)
		{
			expAdded+=(long)Mathf.Ceil(tmpVip*0.0001f*expAdded);
		}

		if(tmpVipFactor>0)
		{
			goldAdded+=(int)Mathf.Ceil(tmpVipFactor*0.0001f*goldAdded);
		}

		exp+=expAdded;
		gold+=goldAdded;
		resetLevel();
		GameManager.instance.viewManager.showTips("获得"+expAdded+"经验");

		EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);

		rst[0]=expAdded;
		rst[1]=goldAdded;
		return rst;
	}

	/// <summary>
	/// Last armor id handed out. It is saved in the profile, so new ids keep rising across
	/// sessions; advance it only through autoSysArmorId.
	/// </summary>
	public int autoArmorId=SYS_ARMOR_ID_START;

	/// <summary>
	/// MD5 of the device id followed by two random numbers from 1 to 999999.
	/// </summary>
	private string createRandomUid(){
		StringBuilder md5Str=new StringBuilder();
		md5Str.Append(SystemInfo.deviceUniqueIdentifier);
		md5Str.Append(UnityEngine.Random.Range(1,1000000));
		md5Str.Append(UnityEngine.Random.Range(1,1000000));
		
		return StringUtils.Md5(md5Str.ToString());
	}

	
	/// <summary>
	/// pos 0 benches the pet. For any other pos, the first pet already there is moved to 0, so each
	/// position holds one pet. Setting the pet's current pos returns early with no event.
	/// </summary>
	public void setPetFighting(SysPet pet,int pos){
		if(pet.pos==pos){
			return;
		}
		foreach(KeyValuePair<int,SysPet> kvp in petDic){
			if(kvp.Value.pos==pos){
				kvp.Value.pos=0;
				break;
			}
		}
		pet.pos=pos;

		role.resetHeroAttri();
		EventsMgr.instance.TriggerEvent(GameEvents.USER_PET_CHANGE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.USER_PET_FIGHTING_CHANGE,null);
		if(pos==0)
		{
			GameManager.instance.viewManager.showTips(pet.name+"下阵成功");
		}else{
			GameManager.instance.viewManager.showTips(pet.name+"出战成功");
		}
	}
	
	/***
	 * 
	 * 购买一个宠物
	 */ 
	public void buyPet(CfgManager.CfgPet cfgPet){
		//价格小于等于0的宠物无法购买
		if(cfgPet.money<=0){
			// A price of 0 or less means not for sale; an owned pet or too few diamonds also stop
			// the purchase before any money is taken.
			return;
		}
		if(petDic.ContainsKey(cfgPet.id)){
			return;
		}
		if(this.money<cfgPet.money){
			GameManager.instance.viewManager.showTips("钻石不足"+cfgPet.money);
			return;
		}
		reduceMoney(cfgPet.money);
		if(addPet(cfgPet.id))
		{
			role.resetHeroAttri();
			EventsMgr.instance.TriggerEvent(GameEvents.USER_PET_CHANGE,null);
		}
	}
	
	/// <summary>
	/// New pets start at star 1 on the bench. Returns false for an owned pet, which callers use to
	/// decide whether to recompute.
	/// </summary>
	private bool addPet(int cfgPetId){
		if(petDic.ContainsKey(cfgPetId)){
			return false;
		}
		SysPet sysPet= new SysPet();
		sysPet.cfgPetId=cfgPetId;
		sysPet.star=1;
		sysPet.pos=0;
		petDic.Add(sysPet.cfgPetId,sysPet);
		return true;
	}
	
	/***
	 * 
	 *	宠物升星，消耗宠物碎片
	 */ 
	public void upgradePet(SysPet pet){
		// Needs the next star's fragment count from starDic: at star 2 with starDic[3] = 50 and 60
		// fragments, 10 fragments remain and the pet reaches star 3.
		if(pet.isStarFull){
			return;
		}

		if(getPetFragmentNum(pet.cfgPetId)<pet.cfgPet.starDic[pet.star+1])
		{
			return;
		}

		removePetFragment(pet.cfgPetId,pet.cfgPet.starDic[pet.star+1]);
		pet.star++;

		role.resetHeroAttri();
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}

	/***
	 * 
	 *	部位进阶，消耗金币和进阶石
	 */ 
	public void upgradeHeroPart(SysHeroPart heroPart){
		//玩家的等级校验，玩家低于强化lv，进阶无法进行
		if(heroPart.level>=checkedUserLv){
			GameManager.instance.viewManager.showTips("强化等级超过玩家等级,无法进阶");
			return;
		}
		int goldNum=getGoldNumOfUpgrade(heroPart.level);
		if(goldNum>gold)
		{
			GameManager.instance.viewManager.showTips("金币不足"+goldNum);
			return;
		}
		
		int needUpgradeStoneNum=getUpgradeStoneNumOfUpgrade(heroPart.level);

		int stoneNum=getUpgradeStoneNum();

		if(needUpgradeStoneNum>stoneNum)
		{
			GameManager.instance.viewManager.showTips("进阶石不足"+needUpgradeStoneNum);
			return;
		}

		removeGood(90400,needUpgradeStoneNum);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
		
		reduceGold(goldNum);
		heroPart.level++;
		// Recomputes through the armor's hero link. An empty part changes no stats now, because
		// strengthening applies only through an equipped armor's addArmorBuff.
		if(heroPart.sysArmor!=null){
			heroPart.sysArmor.hero.resetHeroAttri();
		}
		EventsMgr.instance.TriggerEvent(GameEvents.HERO_PART_CHAGNE,null);
		GameManager.instance.viewManager.showTips("部位进阶成功");
	}

	/// <summary>
	/// Cost of the next paid refresh. Without VIP, the first refresh each day is free, and the
	/// price then rises by 10 every three: counts 1 to 3 cost 10 and 4 to 6 cost 20. With VIP and 2
	/// free refreshes, counts 0 and 1 are free, counts 2 to 4 cost 10 and counts 5 to 7 cost 20.
	/// </summary>
	public int refreshShopMoney{
		get {
			if(isVip){
				int freeNum=GameManager.instance.vipMode.blackShopFreeRefreshNum;
				if(freeNum>shopRefreshByMoneyDailyNum)
				{
					return 0;
				}
				else{
					int loopNum=(int)Mathf.Ceil((shopRefreshByMoneyDailyNum-(freeNum-1))/3f);
					int val=loopNum*10;
					return val;
				}
			}else{
				if(shopRefreshByMoneyDailyNum==0)
				{
					return 0;
				}
				else{
					int loopNum=(int)Mathf.Ceil(shopRefreshByMoneyDailyNum/3f);
					int val=loopNum*10;
					return val;
				}
			}
		}
	}

	public void refreshShopListUseMoney(){
		// Both reads of refreshShopMoney happen before the counter rises, so the check and the
		// charge use the same price.
		if(money<refreshShopMoney){
			GameManager.instance.viewManager.showTips("钻石不足"+refreshShopMoney);
			return;
		}
		resetShopList();
		reduceMoney(refreshShopMoney);
		shopRefreshByMoneyDailyNum++;
		EventsMgr.instance.TriggerEvent(GameEvents.REFRESH_SHOP_REFRESH_NUM,null);
		EventsMgr.instance.TriggerEvent(GameEvents.REFRSH_SHOP,null);
	}
	
	/// <summary>
	/// Stamps the time, which restarts the interval that checkAutoRefreshShop measures.
	/// </summary>
	public void autoRefreshShopList(){
		resetShopList();
		lastAutoRefreshShopTime=TimeUtils.instance.serverTime;
	}

	/***
	 * 
	 * 刷新商店列表
	 */ 
	private void resetShopList(){
		// Keeps config rows whose level range contains checkedUserLv (both ends inclusive),
		// shuffles them and takes up to six.
		shopList.Clear();

		List<CfgShop> cfgShopListTmp=new List<CfgShop>();
		
		List<CfgShop> cfgShopList=GameManager.instance.cfgManager.shopList;
		int cfgShopListNum=cfgShopList.Count;
		int  checkedLv=checkedUserLv;
		CfgShop curShopItem=null;
		for(int i=0;i<cfgShopListNum;i++){
			curShopItem=cfgShopList[i];
			if(checkedLv>=curShopItem.min_user_lv && checkedLv<=curShopItem.max_user_lv ){
				cfgShopListTmp.Add(curShopItem);
			}
		}


		List<CfgShop> ramdomList=RandomSortList(cfgShopListTmp);

		cfgShopListNum=ramdomList.Count;
		int resetNum=Mathf.Min(cfgShopListNum,6);
		SysShop shopItem=null;
		for(int i=0;i<resetNum;i++){
			shopItem=new SysShop();
			shopItem.createData(ramdomList[i]);
			shopList.Add(shopItem);
		}
	}

	
	public List<CfgManager.CfgShopCharge> chargeList{
		get {
			return GameManager.instance.cfgManager.chargeList;
		}
	}

	public List<CfgManager.CfgShopGold> goldList{
		get {
			return GameManager.instance.cfgManager.goldList;
		}
	}
	
	/// <summary>
	/// Inserts each item at a random index from 0 to Count, so any position can be chosen.
	/// </summary>
	private List<T> RandomSortList<T>(List<T> ListT)
	{
		List<T> newList = new List<T>();
		foreach (T item in ListT)
		{            
			int index = UnityEngine.Random.Range(0, newList.Count + 1);
			newList.Insert(index, item);
		}
		return newList;
	}

	public void changeBgm(bool value){
		isBGMOn=value;
		
		EventsMgr.instance.TriggerEvent(GameEvents.BMG_STATE_CHANGE,null);
	}
	
	public void changeAudio(bool value){
		isAudioOn=value;
		
		EventsMgr.instance.TriggerEvent(GameEvents.AUDIO_STATE_CHAGNE,null);
	}

	/// <summary>
	/// Adds diamonds only; unlike chargeMoney(int,int,int), it records no payment.
	/// </summary>
	public void chargeMoney(CfgManager.CfgShopCharge chargeItem){ 
		addMoney(chargeItem.num);
		GameManager.instance.viewManager.showTips("获得 "+chargeItem.num+" 钻石");
	}

	/// <summary>
	/// Checks the price before asking. onSureBuyGold pays without checking again; its reduceMoney
	/// raises no event, while addGold raises USER_INFO_CHANGE.
	/// </summary>
	public void buyGold(CfgManager.CfgShopGold shopItem){
		if(shopItem.price>money){
			GameManager.instance.viewManager.showTips("钻石不足"+shopItem.price);
			return;
		}
		GameManager.instance.viewManager.showAlert("是否确认购买?",onSureBuyGold,null,shopItem);
	}

	private void onSureBuyGold(object param){
		CfgManager.CfgShopGold shopItem=param as CfgManager.CfgShopGold;
		reduceMoney(shopItem.price,false);
		addGold(shopItem.realNum);
		GameManager.instance.viewManager.showTips("获得 "+shopItem.numString+" 金币");
	}
	
	/// <summary>
	/// Items that are neither gold nor diamond priced do nothing.
	/// </summary>
	public void buyShop(SysShop shopItem){
		if(shopItem.isGold){
			if(shopItem.price>gold){
				GameManager.instance.viewManager.showTips("金币不足"+shopItem.price);
				return;
			}
			GameManager.instance.viewManager.showAlert("是否确认购买?",onSureBuyGoldShopItem,null,shopItem);
		}else if(shopItem.isMoney){
			if(shopItem.price>money){
				GameManager.instance.viewManager.showTips("钻石不足"+shopItem.price);
				return;
			}
			GameManager.instance.viewManager.showAlert("是否确认购买?",onSureBuyMoneyShopItem,null,shopItem);
		}
	}

	/// <summary>
	/// Checks bag space again at confirm time and takes the item out of the shop before adding it;
	/// gold is charged only when the pack content was added.
	/// </summary>
	void  onSureBuyGoldShopItem (object param)
	{
		SysShop shopItem=param as SysShop;
		if(!canBuyShopItem(shopItem)){
			GameManager.instance.viewManager.showTips("背包已满，无法购买");
			return;
		}

		removeFromShopList(shopItem);
		
		bool isAddSuccess=false;
		addPackContent(shopItem.pack_str,out isAddSuccess);
		if(isAddSuccess)
		{
			reduceGold(shopItem.price);
		}
	}
	
	/// <summary>
	/// Same steps as the gold path, paid in diamonds.
	/// </summary>
	void onSureBuyMoneyShopItem (object param){
		SysShop shopItem=param as SysShop;
		if(!canBuyShopItem(shopItem)){
			GameManager.instance.viewManager.showTips("背包已满，无法购买");
			return;	
		}
		removeFromShopList(shopItem);
		
		
		bool isAddSuccess=false;
		addPackContent(shopItem.pack_str,out isAddSuccess);

		if(isAddSuccess)
		{
			reduceMoney(shopItem.price);
		}
	}

	/// <summary>
	/// Raises REFRSH_SHOP even when the item was not in the list.
	/// </summary>
	private void removeFromShopList(SysShop shopItem){
		if(shopList.Contains(shopItem))
		{
			shopList.Remove(shopItem);
		}
		EventsMgr.instance.TriggerEvent(GameEvents.REFRSH_SHOP,null);
	}
	
	private bool canBuyShopItem(SysShop shopItem){
		return isPackNumEnough(shopItem.pack_str);
	}

	/// <summary>
	/// Compares free slots with needExtraPackNum for the whole string.
	/// </summary>
	public bool isPackNumEnough(string pack_str)
	{
		int packNumLeft=packNum-packUsedNum;
		int extraSpace=needExtraPackNum(pack_str);
		return packNumLeft>=extraSpace;
	}
	
	/// <summary>
	/// Counts the new bag slots that a 'type,id,count|...' string would take. Each armor entry
	/// takes one; a good or a pet fragment takes one only when no stack of that id exists and the
	/// id has not appeared earlier in the string. Two good entries for a new id plus one armor need
	/// 2; other types need none.
	/// </summary>
	public int needExtraPackNum(string pack_str)
	{
		int num=0;
		string[] packItemAry=pack_str.Split('|');
		int packCount=packItemAry.Length;
		Dictionary<int,int> goodAddedDic=null;
		Dictionary<int,int> petFragmentAddedDic=null;
		for(int i=0;i<packCount;i++)
		{
			string[] packItemInnerAry=packItemAry[i].Split(',');
			int type=int.Parse(packItemInnerAry[0]);
			int id=int.Parse(packItemInnerAry[1]);
			int count=int.Parse(packItemInnerAry[2]);
			if(CfgManager.TYPE_GOOD==type)
			{
				if(!goodDic.ContainsKey(id))
				{
					if(null==goodAddedDic)
					{
						goodAddedDic=new Dictionary<int, int>();
						goodAddedDic.Add(id,1);
						num++;
					}
					else if(!goodAddedDic.ContainsKey(id))
					{
						goodAddedDic.Add(id,1);
						num++;
					}
				}
			}
			else if(CfgManager.TYPE_ARMOR==type)
			{
				num++;
			}
			else if(CfgManager.TYPE_PET_FRAGMENT==type)
			{
				if(!petFragmentDic.ContainsKey(id))
				{
					if(null==petFragmentAddedDic)
					{
						petFragmentAddedDic=new Dictionary<int, int>();
						petFragmentAddedDic.Add(id,1);
						num++;
					}
					else if(!petFragmentAddedDic.ContainsKey(id))
					{
						petFragmentAddedDic.Add(id,1);
						num++;
					}
				}
			}
		}
		return num;
		
	}

	/// <summary>
	/// The resulting level may not exceed checkedUserLv. Gold and stones are summed step by step:
	/// going up 2 from level 3 costs 1700 + 2600 = 4300 gold and 8 + 10 = 18 stones. All checks
	/// come before any spending.
	/// </summary>
	public void strongHeroPart(SysHeroPart heroPart,int strongNum){
		if(heroPart.level+strongNum>checkedUserLv){
			GameManager.instance.viewManager.showTips("强化等级超过玩家等级,无法强化");
			return;
		}
		int goldNum=0;
		for(int i=0;i<strongNum;i++)
		{
			goldNum+=getGoldNumOfStrong(heroPart.level+i);
		}
		if(goldNum>gold){
			GameManager.instance.viewManager.showTips("金币不足"+goldNum);
			return;
		}
		int needStoneNum=0;
		for(int i=0;i<strongNum;i++)
		{
			needStoneNum+=getStoneNumOfStrong(heroPart.level+i);
		}
		int stoneNum=getStoneNum();
		if(needStoneNum>stoneNum){
			GameManager.instance.viewManager.showTips("强化石不足"+needStoneNum);
			return;
		}
		removeGood(90700,needStoneNum);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
		reduceGold(goldNum);
		heroPart.level+=strongNum;
		if(heroPart.sysArmor!=null){
			heroPart.sysArmor.hero.resetHeroAttri();
		}
		EventsMgr.instance.TriggerEvent(GameEvents.HERO_PART_CHAGNE,null);
		GameManager.instance.viewManager.showTips("部位强化成功");
	}
	
	/// <summary>
	/// rateAry holds grade and weight pairs after one leading entry: grade at i*2+1 and weight at
	/// i*2+2. A roll from 1 to totalRate-1 picks the first pair whose running weight reaches it;
	/// weights 60 and 40 with a roll of 70 pick the second grade. A grade of 0, or no match, leaves
	/// the armor unidentified, but the scroll is used up either way.
	/// </summary>
	public void identifyArmor(SysArmor armor,CfgManager.CfgGoodIdentifyScroll good)
	{
		int rateSum=good.totalRate;//鉴定卷轴的总概率
		
		int armorIdentifyNum=good.gradeNum;//鉴定数
		
		int rdr=UnityEngine.Random.Range(1,rateSum);	//随机出鉴定数的值
		int totalRate=0;
		for(int i=0;i<armorIdentifyNum;++i)
		{
			totalRate+=int.Parse(good.rateAry[i*2+2]);
			if(rdr<=totalRate)
			{
				int grade=int.Parse(good.rateAry[i*2+1]);
				
				if(grade>0)
				{
					createArmorGradeAttri(armor,grade);
					GameManager.instance.viewManager.showTips("鉴定出"+GameManager.instance.cfgManager.getArmorGrade(grade).name+"品质"+armor.name);
				}
				
				break;
			}
		}
		
		removeGood(good.id,1);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);		//物品列表变化
		GameManager.instance.viewManager.showArmor(armor,PanelRole.instance.curHero);

	}

	/// <summary>
	/// Refuses a gem whose attribute matches a gem in one of the part's other slots; the gem being
	/// replaced is not compared. A free bag slot is needed only when the replaced gem has no stack
	/// to join. The replaced gem goes to the bag before the new gem's count goes down.
	/// </summary>
	public void embedGemStone(SysHero hero, SysHeroPart part,int pos,int cfgGemStoneId){
		LogManager.instance.Log("embedGemStone:"+cfgGemStoneId);
		int replaceId=0;
		int addedId1=0;
		int addedId2=0;
		if(pos==1){
			replaceId=part.cfgStone1Id;
			addedId1=part.cfgStone2Id;
			addedId2=part.cfgStone3Id;
		}else if(pos==2){
			replaceId=part.cfgStone2Id;
			addedId1=part.cfgStone1Id;
			addedId2=part.cfgStone3Id;
		}else if(pos==3){
			replaceId=part.cfgStone3Id;
			addedId1=part.cfgStone1Id;
			addedId2=part.cfgStone2Id;
		}

		//验证是否已嵌入相同类型的宝石
		if(addedId1>0 || addedId2>0){
			List<int> existsIds=new List<int>();
			if(addedId1>0){
				existsIds.Add(addedId1);
			}
			if(addedId2>0){
				existsIds.Add(addedId2);
			}
			CfgManager.CfgGemStone gemStone=GameManager.instance.cfgManager.getGemstone(cfgGemStoneId);
			CfgManager.CfgGemStone existGemStone=null;
			int length=existsIds.Count;
			for(int i=0;i<length;i++){
				existGemStone=GameManager.instance.cfgManager.getGemstone(existsIds[i]);
				if(existGemStone.attriId==gemStone.attriId){
					GameManager.instance.viewManager.showTips("已镶嵌有该类型的宝石，不能重复镶嵌");
					return;
				}
			}
		}

		if(replaceId>0 && !goodDic.ContainsKey(replaceId) && packUsedNum>=packNum)			//判断替换的宝石以及替换的宝石是否是背包里面存在
		{
			GameManager.instance.viewManager.showTips("背包已满，无法存放替换的宝石");
			return;
		}

		
		if(pos==1){
			part.cfgStone1Id=cfgGemStoneId;
		}else if(pos==2){
			part.cfgStone2Id=cfgGemStoneId;
		}else if(pos==3){
			part.cfgStone3Id=cfgGemStoneId;
		}

		if(replaceId>0){
			addGood(replaceId,1);
		}
		removeGood(cfgGemStoneId,1);	//背包宝石减少
		hero.resetHeroAttri();
		EventsMgr.instance.TriggerEvent(GameEvents.HERO_PART_CHAGNE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}

	/***
	 * 替换和卸下宝石就是放到背包
	 */ 
	public void removeGemStoneFromHeroPart(SysHero hero,SysHeroPart part,int pos)
	{
		// Same bag rule as embedGemStone: space is needed only when no stack of the removed gem
		// exists. An empty slot (id 0) still recomputes and raises events.
		int replaceId=0;
		if(pos==1){
			replaceId=part.cfgStone1Id;
		}else if(pos==2){
			replaceId=part.cfgStone2Id;
		}else if(pos==3){
			replaceId=part.cfgStone3Id;
		}

		if(replaceId>0 && !goodDic.ContainsKey(replaceId) && packUsedNum>=packNum)			//判断替换的宝石以及替换的宝石是否是背包里面存在
		{
			GameManager.instance.viewManager.showTips("背包已满，无法卸下");
			return;
		}

		if(pos==1){
			part.cfgStone1Id=0;
		}else if(pos==2){
			part.cfgStone2Id=0;
		}else if(pos==3){
			part.cfgStone3Id=0;
		}
		
		if(replaceId>0)
		{
			addGood(replaceId,1);
		}

		hero.resetHeroAttri();
		EventsMgr.instance.TriggerEvent(GameEvents.HERO_PART_CHAGNE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}

	
	/// <summary>
	/// Limited per hang-up type per day through hangUpGoodUseDic. The reward equals hanging up for
	/// hangupSec seconds: start 0 and end hangupSec give exactly that duration.
	/// </summary>
	public void useHangUp(SysGood item)
	{
		if(item.count<=0)
		{
			GameManager.instance.viewManager.showWarning(item.name+"数量不足");
			return;
		}
		CfgGoodHangingUp cfgGoodHangingUp=item.cfgGood as CfgGoodHangingUp;
		int todayNum=getHangUpGoodUseToday(cfgGoodHangingUp.type);
		if(todayNum>=cfgGoodHangingUp.limitPerDay)
		{
			GameManager.instance.viewManager.showWarning("已达到每日使用上限"+cfgGoodHangingUp.limitPerDay+"次");
			return;
		}
		removeGood(item.cfgGoodId,1);
		addHangUpGoodUseNum(cfgGoodHangingUp.type,1);
		
		gainHangUpReward(0,cfgGoodHangingUp.hangupSec);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}
	
	/// <summary>
	/// Sends the skill id and isClear as an int array with ROLE_USE_GOOD_SKILL; the item is spent
	/// after the event is raised.
	/// </summary>
	public void useGoodSkill(SysGood item)
	{
		if(item.count<=0)
		{
			return;
		}
		CfgManager.CfgGoodSkill cfgGoodSkill=item.cfgGood as CfgManager.CfgGoodSkill;
		int[] datas=new int[]{cfgGoodSkill.skillId,cfgGoodSkill.isClear};
		EventsMgr.instance.TriggerEvent(GameEvents.ROLE_USE_GOOD_SKILL,datas);
		removeGood(item.cfgGoodId,1);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}
	
	/// <summary>
	/// Exp is added directly, and resetLevel then carries any level-ups and pet unlocks.
	/// </summary>
	public void useGoodExp(SysGood item)
	{
		if(item.count<=0)
		{
			return;
		}
		CfgManager.CfgGoodExp cfgGoodExp=item.cfgGood as CfgManager.CfgGoodExp;
		exp+=cfgGoodExp.exp;
		
		resetLevel();
		
		removeGood(item.cfgGoodId,1);
		
		GameManager.instance.viewManager.showTips("增加"+cfgGoodExp.exp+"经验");
		
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
	}
	
	/// <summary>
	/// The buff is permanent: it lands in buffAttriDic, which the role saves under KEY_BUFFS.
	/// </summary>
	public void useGoodBuff(SysHero hero,SysGood item)
	{
		if(item.count<=0)
		{
			return;
		}
		CfgManager.CfgGoodBuff cfgGoodBuff=item.cfgGood as CfgManager.CfgGoodBuff;

		hero.addAttriBuff(cfgGoodBuff.attriId,cfgGoodBuff.attriAddedValue);
		hero.resetHeroAttri();
		
		removeGood(item.cfgGoodId,1);
		
		GameManager.instance.viewManager.showTips(hero.name+" 基础"+GameManager.instance.cfgManager.getCfgHeroAttri(cfgGoodBuff.attriId).name+"+"+cfgGoodBuff.attriAddedValue);

		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}


	/// <summary>
	/// Refuses to sell more than the stack holds; gold is count times sellGold.
	/// </summary>
	public void sellGood(SysGood item,int count){
		if(item.count<count){
			return;
		}

		removeGood(item.cfgGoodId,count);
		int goldNum=count * item.sellGold;
		addGold(goldNum);
		GameManager.instance.viewManager.showTips("金币+"+goldNum);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}
	
	/// <summary>
	/// Same rule for fragments, priced by their pet's fragmentGold.
	/// </summary>
	public void sellPetFragment(SysPetFragment petFragment,int count){
		if(petFragment.count<count){
			return;
		}
		
		removePetFragment(petFragment.cfgPetId,count);
		int goldNum=count * petFragment.sellGold;
		addGold(goldNum);
		GameManager.instance.viewManager.showTips("金币+"+goldNum);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}

	/// <summary>
	/// Pays sellGold, which depends on grade and config, then removes the armor by id.
	/// </summary>
	public void sellArmor(SysArmor armor){
		int goldNum=armor.sellGold;
		addGold(goldNum);
		armorDic.Remove(armor.sysArmorId);
		GameManager.instance.viewManager.showTips("金币+"+goldNum);
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}

	public void setArmorLockState(SysArmor armor,bool isLock){
		armor.setLockState(isLock);
		EventsMgr.instance.TriggerEvent(GameEvents.ARMOR_LOCKSTATE_CHANGE,armor);
	}

	public int getGoodNum(int cfgGoodId)
	{
		if(goodDic.ContainsKey(cfgGoodId))
		{
			return goodDic[cfgGoodId].count;
		}
		else{
			return 0;
		}
	}

	/// <summary>
	/// A bought hole is always open. Otherwise, below the first level threshold only position 1 is
	/// open, below the second positions 1 and 2 are open, and at or above it all are open.
	/// </summary>
	public bool isGemstoneHoleLock(int position,int part)
	{
		if(moneyUnlcokStoneHoleDic.ContainsKey(getUnlockGemstoneHoleKey(position,part))){
			return false;
		}
		if(checkedUserLv<cfgManager.autoUnlockGemstoneHoleUserLevelAry[0])
		{
			return position>1;
		}
		if(checkedUserLv<cfgManager.autoUnlockGemstoneHoleUserLevelAry[1])
		{
			return position>2;
		}
		return false;
	}

	
	/// <summary>
	/// The good is used up only when its content was actually added.
	/// </summary>
	public void usePack(SysGood item)
	{
		bool isAddSuccess=false;
		addPackContent(item.cfgstr,out isAddSuccess);
		if(isAddSuccess)
		{
			removeGood(item.cfgGoodId,1);
			EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
		}
	}
	

	/// <summary>
	/// Applies a 'type,id,value|...' string after one bag-space check for the whole string. The
	/// third field is a count, except that it is the grade for an armor and the target for a skip
	/// entry. isAddSuccess becomes true once the loop ends, whatever the entry types; realGainList,
	/// when given, gets one CfgReward per entry.
	/// </summary>
	public void addPackContent(string cfgStr,out bool isAddSuccess,List<CfgReward> realGainList=null)
	{
		isAddSuccess=false;
		string[] packItemAry=cfgStr.Split('|');
		int packCount=packItemAry.Length;
		if(packCount==0)
		{
			return;
		}
		if(!isPackNumEnough(cfgStr))
		{
			GameManager.instance.viewManager.showWarning("背包空间不足，请及时清理");
			return;
		}

		string prefix=string.Empty;

		bool hasAddRune=false;
		bool hasActivityGood=false;

		for(int i=0;i<packCount;i++)
		{
			string[] packItemInnerAry=packItemAry[i].Split(',');
			int type=int.Parse(packItemInnerAry[0]);
			int id=int.Parse(packItemInnerAry[1]);
			
			if(CfgManager.TYPE_GOOD==type)
			{
				int num=int.Parse(packItemInnerAry[2]);
				addGood(id,num);
				string val=GameManager.instance.cfgManager.getGood(id).name+" *"+num+"\n";
				prefix+=val;
				GameManager.instance.viewManager.showTips(val);
			}
			else if(CfgManager.TYPE_ARMOR==type)
			{
				int grade=int.Parse(packItemInnerAry[2]);
				addArmor(id,grade);
				string val=GameManager.instance.cfgManager.getArmor(id).name+" *1\n";
				prefix+=val;
				GameManager.instance.viewManager.showTips(val);
			}
			else if(CfgManager.TYPE_PET_FRAGMENT==type)
			{
				int num=int.Parse(packItemInnerAry[2]);
				addPetFragment(id,num);
				string val=GameManager.instance.cfgManager.getPet(id).name+"碎片 *"+num+"\n";
				prefix+=val;
				GameManager.instance.viewManager.showTips(val);
			}
			else if(CfgManager.TYPE_CURRENCY==type)
			{
				int num=int.Parse(packItemInnerAry[2]);
				CfgRewardCurrency.addCurrency(id,num);
				string val=CfgRewardCurrency.getCurrencyName(id)+" *"+num+"\n";
				prefix+=val;
				GameManager.instance.viewManager.showTips(val);
			}
			else if(CfgManager.TYPE_RUNE==type)
			{
				int num=int.Parse(packItemInnerAry[2]);
				
				GameManager.instance.runeModel.addRune(id,num,false);
				string val=GameManager.instance.runeModel.getCfgRune(id).name+" *"+num+"\n";
				prefix+=val;
				GameManager.instance.viewManager.showTips(val);
				
				hasAddRune=true;
			}
			else if(CfgManager.TYPE_ACTIVITY_GOOD==type)
			{
				int num=int.Parse(packItemInnerAry[2]);
				
				GameManager.instance.activityModel.addActivityGood(id,num);
				string val="限时活动物品 *"+num+"\n";
				prefix+=val;
				
				hasActivityGood=true;
				
				GameManager.instance.viewManager.showTips(val);
			}
			else if(CfgManager.TYPE_SKIP_LEVEL == type)
			{
				// Skip entries: id 1 jumps to that stage and starts a normal battle there; id 2
				// sets exp to that level's total in the current reincarnation and derives the
				// level again.
				int level = int.Parse(packItemInnerAry[2]);
				if(id == 1)
				{
					int gameLvTmp=level;
					CfgManager.CfgBattleLevel cfgBattleLevel=GameManager.instance.cfgManager.getBattleLevel(gameLvTmp);
					if(cfgBattleLevel==null)
					{
						GameManager.instance.viewManager.showTips("关卡"+gameLvTmp+"不存在");
					}
					else
					{
						GameManager.instance.userModel.gameLv=gameLvTmp;
						EventsMgr.instance.TriggerEvent(GameEvents.GAME_LEVEL_CHANGE,null);
						BattleLogic.instance.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL,new LevelBattleData(gameLvTmp,true));
						GameManager.instance.viewManager.showTips("跳转到"+gameLvTmp+"关");
					}
				}
				else if(id == 2)
				{
					int level_player=level;
					CfgReincarnation reincarnation = GameManager.instance.cfgManager.getPlayerReincarnation(reincarnationLv);
					CfgManager.CfgPlayerLevel cfgPlayerLevel=reincarnation.getPlayerLevel(level_player);
					if(cfgPlayerLevel!=null)
					{
						long expTmp=cfgPlayerLevel.totalExp;
						GameManager.instance.userModel.reincarnationLv=reincarnationLv;
						GameManager.instance.userModel.exp=expTmp;
						
						GameManager.instance.userModel.resetLevel();
						GameManager.instance.viewManager.showTips("角色升级到"+level_player+"级");
					}
					else
					{
						GameManager.instance.viewManager.showTips("角色不存在"+level_player+"级");
					}
				}
			}
			
			if(null!=realGainList)
			{
				realGainList.Add(CfgReward.getReward(packItemAry[i]));
			}
			
		}

		isAddSuccess=true;

		// The summary events fire only when at least one entry produced text.
		if(string.Empty!=prefix)
		{
			prefix="获得 "+prefix;
			if(hasAddRune)
			{
				EventsMgr.instance.TriggerEvent(GameEvents.RUNE_NUM_CHANGE,null);
			}
			
			if(hasActivityGood)
			{
				EventsMgr.instance.TriggerEvent(GameEvents.ACTIVITY_GOOD_NUM_CHANGE,null);
			}
			
			EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
			EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);

			
		}
	}

	/// <summary>
	/// Bag check that counts one slot per '|' entry of cfgstr, even for entries that would stack.
	/// The actual drop comes from randomResource, with no rate bonus.
	/// </summary>
	public void useBox(SysGood item)
	{
		string cfgStr=item.cfgstr;
		
		string[] packItemAry=cfgStr.Split('|');
		int packCount=packItemAry.Length;
		if(packCount==0)
		{
			return;
		}
		if(packUsedNum+packCount>packNum)
		{
			GameManager.instance.viewManager.showWarning("背包空间不足，请及时清理");
			return;
		}

		removeGood(item.cfgGoodId,1);
		addBoxContent(string.Empty,item.cfgGood.randomResource,false);
	}

	/// <summary>
	/// Also marks today as active for the daily check.
	/// </summary>
	public void logHangupStarttime(){
		lastHangupStartTime=TimeUtils.instance.serverTime;
	}
	
	/// <summary>
	/// A start time of 0 or less means nothing is recorded, so nothing is paid.
	/// </summary>
	public void showHangUpReward(){
		LogManager.instance.Log("UserMode showHangUpReward::"+lastHangupStartTime);
		if(lastHangupStartTime<=0)
		{
			return;
		}
		LogManager.instance.Log("showHangUpReward"+TimeUtils.instance.getTimeFormatByTimeStamp(lastHangupStartTime)+",curTime:"+TimeUtils.instance.getTimeformat());
		gainHangUpReward(lastHangupStartTime,TimeUtils.instance.serverTime);
	}

	/// <summary>
	/// Seconds of hang-up per reward draw; VIPs use their own value.
	/// </summary>
	private float getOfflineHangupDuration(){
		if(isVip){
			return GameManager.instance.vipMode.offlineHangupDuration;
		}
		return GameManager.instance.cfgManager.offlineHangupDuration;
	}

	/// <summary>
	/// Turns elapsed seconds into draws: the duration is capped at maxHangupTime and divided by the
	/// seconds per reward, rounding down; 3600 seconds at 60 seconds per reward give 60 draws. Each
	/// draw gives the stage's exp and gold plus one rate-boosted drop per library. Items are placed
	/// while free slots last; the rest is counted as lost, and armor of auto-sell grades becomes
	/// gold.
	/// </summary>
	private void gainHangUpReward(long startTime,long endTime)
	{
		CfgManager.CfgBattleLevel cfgBattleLevel=GameManager.instance.cfgManager.getBattleLevel(gameLv);
		LogManager.instance.Log("gainHangUpReward this.gameLv"+gameLv+",cfgBattleLevel:"+cfgBattleLevel);
		if(cfgBattleLevel==null)
		{
			return;
		}
		long durationTime=endTime-startTime;

		durationTime=durationTime>GameManager.instance.cfgManager.maxHangupTime?GameManager.instance.cfgManager.maxHangupTime:durationTime;

		int rewardNum=(int)Mathf.Floor(durationTime/getOfflineHangupDuration());

		LogManager.instance.Log("gainHangUpReward trewardNum:"+rewardNum);
		LogManager.instance.Log("rewardNum"+rewardNum+",durationTime:"+durationTime);
		if(rewardNum<=0)
			return;
		
		long expTmp=cfgBattleLevel.exp*rewardNum;
		
		int goldTmp=cfgBattleLevel.gold*rewardNum;
		
		List<RewardItem> gainList=new List<RewardItem>();
		
		// Tracked locally: a new stack or an armor takes a slot, while adding to an existing stack
		// takes none.
		int emptyPackNum=packNum-packUsedNum;
		
		for(int i=0;i<rewardNum;i++)
		{
			addRateBoxReward(cfgBattleLevel.randomResource,true,gainList);
		}
		
		int lostNum=0;
		
		Dictionary<int,int> gainArmorDic=new Dictionary<int, int>();
		
		int gainGoodNum=0;
		int gainPetFragmentNum=0;
		int gainRuneNum=0;
		
		int armorSellGold=0;
		
		int gainNum=gainList.Count;
		RewardItem gainItem=null;
		
		for(int i=0;i<gainNum;i++)
		{
			gainItem=gainList[i];
			if(gainItem.type==CfgManager.TYPE_GOOD)
			{
				int num=gainItem.num;
				if(num <=0)
				{
					continue;
				}
				if(goodDic.ContainsKey(gainItem.typeId))
				{
					addGood(gainItem.typeId,num);
					gainGoodNum+=num;
				}
				else if(emptyPackNum<=0)
				{
					lostNum+=num;
				}
				else{
					emptyPackNum--;
					addGood(gainItem.typeId,num);
					gainGoodNum+=num;
				}
			}
			else if(gainItem.type==CfgManager.TYPE_ARMOR)
			{
				int grade=gainItem.grade;
				
				
				if(GameManager.instance.armorModel.isAutoSellArmorGrade(grade))
				{
					armorSellGold+=GameManager.instance.armorModel.getArmorSellGold(grade,GameManager.instance.cfgManager.getArmor(gainItem.typeId));
				}
				else if(emptyPackNum<=0)
				{
					lostNum++;
				}
				else
				{
					emptyPackNum--;
					
					addArmor(gainItem.typeId,grade);
					
					if(gainArmorDic.ContainsKey(grade))
					{
						gainArmorDic[grade]=gainArmorDic[grade]+1;
					}
					else{
						gainArmorDic[grade]=1;
					}
				}
			}
			else if(gainItem.type==CfgManager.TYPE_PET_FRAGMENT)
			{
				int num=gainItem.num;
				if(num <=0)
				{
					continue;
				}
				if(petFragmentDic.ContainsKey(gainItem.typeId))
				{
					addPetFragment(gainItem.typeId,num);
					gainPetFragmentNum+=num;
				}
				else if(emptyPackNum<=0)
				{
					lostNum+=num;
				}
				else{
					emptyPackNum--;
					addPetFragment(gainItem.typeId,num);
					gainPetFragmentNum+=num;
				}
			}
			else if(gainItem.type==CfgManager.TYPE_CURRENCY)
			{
				int num=gainItem.num;
				CfgRewardCurrency.addCurrency(gainItem.typeId,num);
			}
			else if(gainItem.type==CfgManager.TYPE_RUNE)
			{
				int num=gainItem.num;
				GameManager.instance.runeModel.addRune(gainItem.typeId,num,false);
				gainRuneNum+=num;
			}
		}
		
		//组合宝箱消息
		StringBuilder packRst=new StringBuilder();

		if(armorSellGold>0)
		{
			packRst.Append("装备自动出售金币 *"+armorSellGold+"\n");
			GameManager.instance.userModel.addGold(armorSellGold,false);
		}
			
		if(gainGoodNum>0)
		{
			packRst.Append("道具*"+gainGoodNum+"\n");
		}
		
		if(gainPetFragmentNum>0)
		{
			packRst.Append("碎片*"+gainPetFragmentNum+"\n");
		}
		
		if(gainRuneNum>0)
		{
			packRst.Append("符文*"+gainRuneNum+"\n");
		}
		// Lists armor gains per grade from 1 to getArmorGradeNum, each in its grade's color.
		for(int i=GameManager.instance.cfgManager.getArmorGradeNum,index=1;index<=i;++index)
		{
			if(!gainArmorDic.ContainsKey(index))
			{
				continue;
			}
			
			packRst.Append("<color="+GameManager.instance.cfgManager.getArmorGrade(index).colors+">"+GameManager.instance.cfgManager.getArmorGrade(index).name+"*"+gainArmorDic[index]+"</color>\n");
		}

		GameManager.instance.activityModel.hangingUpGoodDrop(rewardNum,packRst,true);

		if(lostNum>0)
		{
			packRst.Append("因为背包空间不足丢弃物品*"+lostNum+"\n");
		}
		

		
		//增益处理
		long[] rst=addBattleReward(expTmp,goldTmp,false);
		
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
		
		
		if(gainRuneNum>0)
		{
			EventsMgr.instance.TriggerEvent(GameEvents.RUNE_NUM_CHANGE,null);
		}
		
		// rst holds the boosted totals, so the view gets the base amounts and, as differences, the
		// bonus parts.
		long tmpExp=rst[0];
		int tmpGold=(int)rst[1];
		
		GameManager.instance.viewManager.showHangUpReward(durationTime,expTmp,goldTmp,tmpExp-expTmp,tmpGold-goldTmp,packRst+string.Empty);
	}

	/// <summary>
	/// Stage exp times 60 over the seconds per reward, truncated, then the offline bonus rounded
	/// up: 10 exp per 30 seconds gives 20, and a 1250 bonus adds ceil(2.5) = 3 for 23.
	/// </summary>
	public long getOfflineExpPerMinu(){
		CfgManager.CfgBattleLevel cfgBattleLevel=GameManager.instance.cfgManager.getBattleLevel(gameLv);
		if(cfgBattleLevel==null)
		{
			return 0;
		}
		long litterreward=(int)(cfgBattleLevel.exp*60/getOfflineHangupDuration());
		long lexp =litterreward;

		long lvip =role.getAttriValue(BattleHero.KEY_ATTRI_OFFLINE_EXP_ADDED);
		if(lvip>0)
		{
			lexp+=(long)Mathf.Ceil(lvip*0.0001f*lexp);
		}
		return lexp;
	}

	/// <summary>
	/// Same formula for gold with the offline gold bonus.
	/// </summary>
	public int getOfflineGoldPerMinu(){
		CfgManager.CfgBattleLevel cfgBattleLevel=GameManager.instance.cfgManager.getBattleLevel(gameLv);
		if(cfgBattleLevel==null)
		{
			return 0;
		}
		int litterreward=(int)(cfgBattleLevel.gold*60/getOfflineHangupDuration());
		int lgold=litterreward;
		
		int lvipfactor = role.getAttriValue(BattleHero.KEY_ATTRI_OFFLINE_GOLD_ADDED);
		if(lvipfactor>0)
		{
			lgold+=(int)Mathf.Ceil(lvipfactor*0.0001f*lgold);
		}
		return lgold;
	}
	
	/// <summary>
	/// Bulk opening without random draws: each item gets floor(weight / boosted total * totalCount)
	/// hits, so weight 300 of 1000 over 50 boxes gives 15. The bonus weight is ceil(totalRate *
	/// factor / 10000), added to each boostable item and rateAddNum times to the total.
	/// </summary>
	public void batchAddBoxContent(string prefix,CfgManager.CfgRandomResource randomResouce,bool isRateAdd,int totalCount)
	{
		int vipFactor=0;
		if(isRateAdd)
		{
			vipFactor=role.getAttriValue(BattleHero.KEY_ATTRI_GOOD_RATE_ADDED);
		}
		
		List<RewardItem> gainList=new List<RewardItem>();		//开宝箱获得的物品ID和数量List，用于显示统计面板的物品列表数据

		List<CfgManager.CfgRandomLib> libList=randomResouce.libList;
		int libCount=libList.Count;
		
		
		
		int totalTimes=0;
		int getTimes=0;
		int totalGetTimes=0;
		
		CfgManager.CfgRandomLib libItem=null;
		for(int i=0;i<libCount;i++)
		{
			libItem=libList[i];
			int aryLength=libItem.itemList.Count;
			totalTimes=aryLength;
			CfgManager.CfgRandomItem randomItem=null;
			
			int vipRate=(int)Mathf.Ceil(libItem.totalRate*0.0001f*vipFactor);
			
			int totalRateAdded=vipRate*libItem.rateAddNum+libItem.totalRate;
			
			for(int j=0;j<aryLength;j++)
			{
				randomItem=libItem.itemList[j];
				int randomRate=randomItem.rate;
				
				if(randomItem.canRateAdd)
				{
					randomRate+=vipRate;
				}
				
				getTimes=(int)Mathf.Floor(randomRate*1f/totalRateAdded*totalCount);
				LogManager.instance.Log("getNum:"+getTimes);
				totalGetTimes+=getTimes;
				if(getTimes>0)
				{
					RewardItem rewardItem=new RewardItem();
					rewardItem.type=randomItem.type;
					rewardItem.typeId=randomItem.typeId;
					if(randomItem.type==CfgManager.TYPE_ARMOR)
					{
						rewardItem.grade=randomItem.numOrGrade;
						rewardItem.num=getTimes;
					}
					else
					{
						rewardItem.grade=0;
						rewardItem.num=randomItem.numOrGrade*getTimes;
					}
					
					gainList.Add(rewardItem);
				}
			}
		}
		
		
		int emptyPackNum=packNum-packUsedNum;
		
		string packRST=prefix;
		
		
		
		int gainNum=gainList.Count;
		RewardItem gainItem=null;
		
		for(int i=0;i<gainNum;i++)
		{
			gainItem=gainList[i];
			int gainNumTmp=0;
			if(gainItem.type==CfgManager.TYPE_GOOD)
			{
				gainNumTmp=gainItem.num;
				if(goodDic.ContainsKey(gainItem.typeId))
				{
					addGood(gainItem.typeId,gainNumTmp);
					
					packRST+=GameManager.instance.cfgManager.getGood(gainItem.typeId).name+" *"+gainNumTmp+"\n";
				}
				else if(emptyPackNum<=0)
				{
					continue;
				}
				else{
					emptyPackNum--;
					addGood(gainItem.typeId,gainNumTmp);
					
					packRST+=GameManager.instance.cfgManager.getGood(gainItem.typeId).name+" *"+gainNumTmp+"\n";
				}
			}
			else if(gainItem.type==CfgManager.TYPE_ARMOR)
			{
				int gradeTmp=gainItem.grade;
				if(emptyPackNum<=0)
				{
					continue;
				}
				else
				{
					emptyPackNum--;
					
					addArmor(gainItem.typeId,gradeTmp);
					
					
					packRST+=GameManager.instance.cfgManager.getArmor(gainItem.typeId).name+" *1\n";
				}
			}
			else if(gainItem.type==CfgManager.TYPE_PET_FRAGMENT)
			{
				int num=gainItem.num;
				if(petFragmentDic.ContainsKey(gainItem.typeId))
				{
					addPetFragment(gainItem.typeId,num);
					
					packRST+=GameManager.instance.cfgManager.getPet(gainItem.typeId).name+"碎片 *"+num+"\n";
				}
				else if(emptyPackNum<=0)
				{
					continue;
				}
				else{
					emptyPackNum--;
					addPetFragment(gainItem.typeId,num);
					
					packRST+=GameManager.instance.cfgManager.getPet(gainItem.typeId).name+"碎片 *"+num+"\n";
				}
			}
			else if(gainItem.type==CfgManager.TYPE_CURRENCY)
			{
				int num=gainItem.num;
				CfgRewardCurrency.addCurrency(gainItem.typeId,num);
				
				packRST+=CfgRewardCurrency.getCurrencyName(gainItem.typeId)+" *"+num+"\n";
			}
			else if(gainItem.type==CfgManager.TYPE_RUNE)
			{
				int num=gainItem.num;
				GameManager.instance.runeModel.addRune(gainItem.typeId,num,false);
				
				packRST+=GameManager.instance.runeModel.getCfgRune(gainItem.typeId).name+" *"+num+"\n";
			}
			else if(gainItem.type==CfgManager.TYPE_ACTIVITY_GOOD)
			{
				
			}
			
			
		}

	}

	/***
	 * 加成掉落不能再产生加成掉落，否则产生递推死循环 ,包括宝箱，包裹等
	 */ 
	public void addRateBoxReward(CfgManager.CfgRandomResource randomResouce,bool isRateAdd,List<RewardItem> gainList)
	{
		// Makes one weighted draw per library and appends it to gainList; nothing goes into the
		// bag here. A boostable item gains ceil(rate * factor / 10000): weight 150 with a 5500
		// factor becomes 150 + 83 = 233. The roll runs from 1 to total-1, and the first item whose
		// running weight reaches it wins.
		int emptyPackNum=packNum-packUsedNum;
		int vipFactor=0;
		if(isRateAdd)
		{
			vipFactor=role.getAttriValue(BattleHero.KEY_ATTRI_GOOD_RATE_ADDED);
		}
		
		List<CfgManager.CfgRandomLib> libList=randomResouce.libList;
		int libCount=libList.Count;
		
		CfgManager.CfgRandomLib libItem=null;
		for(int i=0;i<libCount;i++)
		{
			libItem=libList[i];
			
			int aryLength=libItem.itemList.Count;
			CfgManager.CfgRandomItem randomItem=null;
			
			int canRateAddTotalRateSum=0;
			for(int j=0;j<aryLength;j++)
			{
				randomItem=libItem.itemList[j];
				if(randomItem.canRateAdd)
				{
					canRateAddTotalRateSum+=(int)Mathf.Ceil(randomItem.rate*(0.0001f*vipFactor));
				}
			}
			int totalRateAdded=libItem.totalRate+canRateAddTotalRateSum;
			
			int isGain=UnityEngine.Random.Range(1,totalRateAdded);
			
			
			int curRate=0;
			for(int j=0;j<aryLength;j++)
			{
				randomItem=libItem.itemList[j];
				
				int rate=randomItem.rate;
				if(randomItem.canRateAdd)
				{
					rate+=(int)Mathf.Ceil(randomItem.rate*(0.0001f*vipFactor));
				}
				
				curRate+=rate;
				
				if(isGain<=curRate)
				{
					RewardItem rewardItem=new RewardItem();
					rewardItem.type=randomItem.type;
					rewardItem.typeId=randomItem.typeId;
					if(randomItem.type==CfgManager.TYPE_ARMOR)
					{
						rewardItem.grade=randomItem.numOrGrade;
						rewardItem.num=1;
					}
					else
					{
						rewardItem.grade=0;
						rewardItem.num=randomItem.numOrGrade;
					}
					
					gainList.Add(rewardItem);
					
					break;
				}
			}
		}
	}

	/***
	 * 
	 * 打开宝箱，或包裹，或第三方充值商品 
	 */ 
	public string addBoxContent(string prefix,CfgManager.CfgRandomResource randomResouce,bool isRateAdd = false)
	{
		// Same per-library weighted draw, applied straight to the bag. Goods and fragments that
		// cannot stack and find no free slot are reported as not received, auto-sell armor becomes
		// gold, and currencies, runes and activity goods need no slot. Shows and returns the
		// summary with prefix in front, or an empty string when nothing was drawn.
		int emptyPackNum=packNum-packUsedNum;

		int vipFactor=0;
		if(isRateAdd)
		{
			vipFactor=role.getAttriValue(BattleHero.KEY_ATTRI_GOOD_RATE_ADDED);
		}

		int autoSaleGold=0;
		string packRST=string.Empty;
		
		bool hasAddRune=false;
		bool hasActivityGood=false;
		
		List<CfgManager.CfgRandomLib> libList=randomResouce.libList;
		int libCount=libList.Count;
		CfgManager.CfgRandomLib libItem=null;
		for(int i=0;i<libCount;i++)
		{
			libItem=libList[i];
			int aryLength=libItem.itemList.Count;
			CfgManager.CfgRandomItem randomItem=null;

			int canRateAddTotalRateSum=0;
			for(int j=0;j<aryLength;j++)
			{
				randomItem=libItem.itemList[j];
				
				if(randomItem.canRateAdd)
				{
					canRateAddTotalRateSum+=(int)Mathf.Ceil(randomItem.rate*(0.0001f*vipFactor));
				}
			}
			int totalRateAdded=libItem.totalRate+canRateAddTotalRateSum;
			int	isGain=UnityEngine.Random.Range(1,totalRateAdded);
			
			int curRate=0;
			for(int j=0;j<aryLength;j++)
			{
				randomItem=libItem.itemList[j];
				
				int rate=randomItem.rate;
				if(randomItem.canRateAdd)
				{
					rate+=(int)Mathf.Ceil(randomItem.rate*(0.0001f*vipFactor));
				}
				
				curRate+=rate;
				
				if(isGain<=curRate)
				{
					if(randomItem.type==CfgManager.TYPE_GOOD)
					{
						int num=randomItem.numOrGrade;
						if(num <=0)
						{
							continue;
						}
						if(goodDic.ContainsKey(randomItem.typeId))
						{
							addGood(randomItem.typeId,num);
							packRST+=GameManager.instance.cfgManager.getGood(randomItem.typeId).name+" *"+num+"\n";
						}
						else if(emptyPackNum<=0)
						{
							packRST+="背包已满，无法获得 "+GameManager.instance.cfgManager.getGood(randomItem.typeId).name+" *"+num+"\n";
						}
						else{
							emptyPackNum--;
							addGood(randomItem.typeId,num);
							packRST+=GameManager.instance.cfgManager.getGood(randomItem.typeId).name+" *"+num+"\n";
						}
					}
					else if(randomItem.type==CfgManager.TYPE_ARMOR)
					{
						int grade=randomItem.numOrGrade;
						if(GameManager.instance.armorModel.isAutoSellArmorGrade(grade))
						{
							autoSaleGold+=GameManager.instance.armorModel.getArmorSellGold(grade,GameManager.instance.cfgManager.getArmor(randomItem.typeId));
						}
						else if(emptyPackNum<=0)
						{
							packRST+="背包已满，无法获得 "+GameManager.instance.cfgManager.getArmor(randomItem.typeId).name+" *1\n";
						}
						else{
							emptyPackNum--;
							
							addArmor(randomItem.typeId,grade);
							
							packRST+=GameManager.instance.cfgManager.getArmor(randomItem.typeId).name+" *1\n";
						}
					}
					else if(randomItem.type==CfgManager.TYPE_PET_FRAGMENT)
					{
						int num=randomItem.numOrGrade;
						if(num <=0)
						{
							continue;
						}
						if(petFragmentDic.ContainsKey(randomItem.typeId))
						{
							addPetFragment(randomItem.typeId,num);
							packRST+=GameManager.instance.cfgManager.getPet(randomItem.typeId).name+"碎片 *"+num+"\n";
						}
						else if(emptyPackNum<=0)
						{
							packRST+="背包已满，无法获得 "+GameManager.instance.cfgManager.getPet(randomItem.typeId).name+"碎片 *"+num+"\n";
						}
						else{
							emptyPackNum--;
							addPetFragment(randomItem.typeId,num);
							packRST+=GameManager.instance.cfgManager.getPet(randomItem.typeId).name+"碎片 *"+num+"\n";
						}
					}
					else if(randomItem.type==CfgManager.TYPE_CURRENCY)
					{
						int num=randomItem.numOrGrade;
						CfgRewardCurrency.addCurrency(randomItem.typeId,num);
						packRST+=CfgRewardCurrency.getCurrencyName(randomItem.typeId)+" *"+num+"\n";
					}
					else if(randomItem.type==CfgManager.TYPE_RUNE)
					{
						int num=randomItem.numOrGrade;
						
						GameManager.instance.runeModel.addRune(randomItem.typeId,num,false);
						packRST+=GameManager.instance.runeModel.getCfgRune(randomItem.typeId).name+" *"+num+"\n";
						
						hasAddRune=true;
					}
					else if(randomItem.type==CfgManager.TYPE_ACTIVITY_GOOD)
					{
						int num=randomItem.numOrGrade;
						
						GameManager.instance.activityModel.addActivityGood(randomItem.typeId,num);
						packRST+="限时活动物品 *"+num+"\n";
						
						hasActivityGood=true;
					}
					break;
				}
			}
			
			
			
		}

		// Auto-sold gold is added once, with its event suppressed, because the summary events
		// below follow.
		if(autoSaleGold>0)
		{
			packRST+="装备自动出售金币 *"+autoSaleGold+"\n";
			GameManager.instance.userModel.addGold(autoSaleGold,false);
		}

		if(string.Empty!=packRST)
		{
			packRST=prefix+packRST;
			GameManager.instance.viewManager.showTips(packRST);
			
			EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
			EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
			if(hasAddRune)
			{
				EventsMgr.instance.TriggerEvent(GameEvents.RUNE_NUM_CHANGE,null);
			}
			
			if(hasActivityGood)
			{
				EventsMgr.instance.TriggerEvent(GameEvents.ACTIVITY_GOOD_NUM_CHANGE,null);
			}
		}
		return packRST;
	}

	/// <summary>
	/// Spends composeNum source goods per result; for example, count 2 with composeNum 3 uses 6 and
	/// gives 2.
	/// </summary>
	public void composeGood(SysGood item,int count){
		if(count<=0)
		{
			return;
		}

		removeGood(item.cfgGoodId,item.composeNum*count);
		addGood(item.composeGood.id,count);

		string msg="合成获得 "+GameManager.instance.cfgManager.getGood(item.composeGood.id).name+"*"+count;
		GameManager.instance.viewManager.showTips(msg);
		
		EventsMgr.instance.TriggerEvent(GameEvents.GOOD_NUM_CHANGE,null);
	}

	/// <summary>
	/// An unknown id does nothing; a stack at or below zero is removed, which frees its bag slot.
	/// </summary>
	private void removeGood(int id, int num){
		if(!goodDic.ContainsKey(id)){
			return;
		}
		SysGood sysGood=goodDic[id];
		sysGood.count-=num;
		if(sysGood.count<=0)
		{
			goodDic.Remove(id);
		}
	}

	public int packUsedNum{
		get {
			//穿戴中的装备不占用背包空间，需要过滤掉
			int num=0;
			// Counts unequipped armors plus goods stacks; pet fragment stacks are not part of this
			// count.
			foreach(KeyValuePair<int,SysArmor> kvp in armorDic)
			{
				if(kvp.Value.hero==null)
				{
					num++;
				}
			}
			return num+goodDic.Count;
		}
	}

	/// <summary>
	/// Adds to the existing stack or creates one; a new stack takes a bag slot.
	/// </summary>
	private void addGood(int id, int num){
		SysGood sysGood=null;
		if(goodDic.ContainsKey(id)){
			sysGood=goodDic[id];
			sysGood.count+=num;
		}else{
			sysGood=new SysGood();
			sysGood.cfgGoodId=id;
			sysGood.count=num;
			goodDic.Add(id,sysGood);
		}
	}

	/// <summary>
	/// Same stacking rule for pet fragments.
	/// </summary>
	private void addPetFragment(int cfgPetId, int num){
		SysPetFragment sysPetFragment=null;
		if(petFragmentDic.ContainsKey(cfgPetId)){
			sysPetFragment=petFragmentDic[cfgPetId];
			sysPetFragment.count+=num;
		}else{
			sysPetFragment=new SysPetFragment();
			sysPetFragment.cfgPetId=cfgPetId;
			sysPetFragment.count=num;
			petFragmentDic.Add(cfgPetId,sysPetFragment);
		}
	}

	/// <summary>
	/// A count at or below zero removes the stack.
	/// </summary>
	private void removePetFragment(int cfgPetId,int num)
	{
		if(!petFragmentDic.ContainsKey(cfgPetId))
		{
			return;
		}
		
		SysPetFragment sysPetFragment=petFragmentDic[cfgPetId];
		sysPetFragment.count-=num;
		if(sysPetFragment.count<=0)
		{
			petFragmentDic.Remove(cfgPetId);
		}
	}
	
	/// <summary>
	/// Takes a new id from autoSysArmorId. Grade 0 makes an unidentified armor with only its base
	/// id set, to be rolled later by identifyArmor.
	/// </summary>
	private void addArmor(int cfgArmorId, int grade){
		SysArmor sysArmor=new SysArmor();
		sysArmor.sysArmorId=autoSysArmorId;
		sysArmor.cfgArmorId=cfgArmorId;
		sysArmor.grade=grade;

		CfgManager.CfgArmor cfgArmorTmp=GameManager.instance.cfgManager.getArmor(cfgArmorId);
		sysArmor.baseAttriId=cfgArmorTmp.baseAttriId;

		if(grade>0)
		{
			createArmorGradeAttri(sysArmor,grade);
		}

		armorDic[sysArmor.sysArmorId]=sysArmor;
	}

	/// <summary>
	/// Rolls the base, additional and special attributes for a grade. A value that may vary is
	/// ceil(config * roll / 10000), with the roll taken from the grade's factor pair and the upper
	/// bound excluded. The number of additional attributes is itself random, from 0 to the smaller
	/// of the grade's count and the pool size; a grade allowing 3 with a pool of 5 yields 0 to 3,
	/// filled into slots in draw order.
	/// </summary>
	public void createArmorGradeAttri(SysArmor armor,int grade)
	{
		armor.grade=grade;
		
		CfgManager.CfgArmor cfgArmor=GameManager.instance.cfgManager.getArmor(armor.cfgArmorId);
		CfgManager.CfgArmorGrade cfgArmorGrade=GameManager.instance.cfgManager.getArmorGrade(grade);

		int minFactor=int.Parse(cfgArmorGrade.baseAttriFactorAry[0]);
		int maxFactor=int.Parse(cfgArmorGrade.baseAttriFactorAry[1]);

		HeroAttri heroAttriTmp=GameManager.instance.cfgManager.getHeroAttri(cfgArmor.baseAttriId);
		if(heroAttriTmp!=null && heroAttriTmp.canRandomValue)
		{
			armor.baseAttriValue=(int)Mathf.Ceil(cfgArmor.baseAttriValue*(UnityEngine.Random.Range(minFactor,maxFactor)*0.0001f));
		}
		else
		{
			armor.baseAttriValue=cfgArmor.baseAttriValue;
		}

		int addedAttriNum=cfgArmorGrade.additionalAttriNum;
		if(addedAttriNum>0)
		{
			int attriNum=cfgArmor.addionalAttriIdAry.Length;
			int realNum=Mathf.Min(addedAttriNum,attriNum);
			realNum=UnityEngine.Random.Range(0,realNum+1);
			
			Dictionary<int,int> randomDic=new Dictionary<int, int>();
			int i=0;
			
			while(randomDic.Count<realNum)
			{
				int randomIndex=UnityEngine.Random.Range(0,attriNum);
				if(!randomDic.ContainsKey(randomIndex))
				{
					randomDic.Add(randomIndex,1);
				}
				i++;
				// Gives up after 100 draws without reaching realNum distinct indexes.
				if(i>=UserModel.MONEY_USE_TYPE_MIX_RUNE)
				{
					LogManager.instance.Log("an 死循环了? randomDic.Count:"+randomDic.Count+",realNum:"+realNum+",attriNum:"+attriNum);
					break;
				}
			}
			
			HeroAttri heroAttri=null;
			int j=0;
			minFactor=int.Parse(cfgArmorGrade.additionalAttriFactorAry[0]);
			maxFactor=int.Parse(cfgArmorGrade.additionalAttriFactorAry[1]);
			foreach (KeyValuePair<int,int> kvp in randomDic)
			{
				j++;
				int attriId=int.Parse(cfgArmor.addionalAttriIdAry[kvp.Key]);
				int attriValue=int.Parse(cfgArmor.additionalAttriValueAry[kvp.Key]);
				heroAttri=GameManager.instance.cfgManager.getHeroAttri(attriId);
				int rstAttriValue=0;
				if(heroAttri!=null && heroAttri.canRandomValue)
				{
					rstAttriValue=(int)Mathf.Ceil(attriValue*(UnityEngine.Random.Range(minFactor,maxFactor)*0.0001f));
				}
				else
				{
					rstAttriValue=attriValue;
				}

				if(j==1){
					armor.additionalAttri1Id=attriId;
					armor.additionalAttri1Value=rstAttriValue;
				}else if(j==2)
				{
					armor.additionalAttri2Id=attriId;
					armor.additionalAttri2Value=rstAttriValue;
				}else if(j==3)
				{
					armor.additionalAttri3Id=attriId;
					armor.additionalAttri3Value=rstAttriValue;
				}else if(j==4)
				{
					armor.additionalAttri4Id=attriId;
					armor.additionalAttri4Value=rstAttriValue;
				}
			}
		}
		
		
		// Specials follow the same scheme with at most two slots; a third draw would be ignored.
		int specailAttriNum=cfgArmorGrade.specailAttriNum;
		if(specailAttriNum>0)
		{
			int attriNum=cfgArmor.specailAttriIdAry.Length;
			int realNum=Mathf.Min(specailAttriNum,attriNum);
			realNum=UnityEngine.Random.Range(0,realNum+1);
			
			Dictionary<int,int> randomDic=new Dictionary<int, int>();
			int i=0;
			while(randomDic.Count<realNum)
			{
				int randomIndex=UnityEngine.Random.Range(0,attriNum);
				if(!randomDic.ContainsKey(randomIndex))
				{
					randomDic.Add(randomIndex,1);
				}
				i++;
				if(i>=UserModel.MONEY_USE_TYPE_MIX_RUNE)
				{
					LogManager.instance.Log("sn 死循环了? randomDic.Count:"+randomDic.Count+",realNum:"+realNum+",attriNum:"+attriNum);
					break;
				}
			}
			
			HeroAttri heroAttri=null;
			int j=0;
			minFactor=int.Parse(cfgArmorGrade.specailAttriFactorAry[0]);
			maxFactor=int.Parse(cfgArmorGrade.specailAttriFactorAry[1]);
			foreach (KeyValuePair<int,int> kvp in randomDic)
			{
				j++;

				int attriId=int.Parse(cfgArmor.specailAttriIdAry[kvp.Key]);
				heroAttri=GameManager.instance.cfgManager.getHeroAttri(attriId);
				int attriValue=int.Parse(cfgArmor.specailAttriValueAry[kvp.Key]);
				int rstAttriValue=0;
				if(heroAttri!=null && heroAttri.canRandomValue)
				{
					rstAttriValue=(int)Mathf.Ceil(attriValue*(UnityEngine.Random.Range(minFactor,maxFactor)*0.0001f));
				}
				else
				{
					rstAttriValue=attriValue;
				}

				if(j==1){
					armor.specailAttri1Id=attriId;
					armor.specailAttri1Value=rstAttriValue;
				}else if(j==2)
				{
					armor.specailAttri2Id=attriId;
					armor.specailAttri2Value=rstAttriValue;
				}
			}
		}
	}

	/***
	 * 
	 * 返回虚拟冷却技能CD后的值
	 */ 
	public float getSkillCd(CfgManager.CfgSkill cfgSkill){
		int attriCd=getDynamicSkillBuffCD(cfgSkill.id)+GameManager.instance.userModel.role.getAttriValue(BattleHero.KEY_ATTRI_SKILL_CD);
		return Mathf.Max(0.1f,cfgSkill.cd*(10000-attriCd)*0.0001f);
	}
	
	/// <summary>
	/// A positive value is shown as a reduction and a negative one as an increase.
	/// </summary>
	public string getSkillCdDesc(CfgManager.CfgSkill cfgSkill){
		int attriCd=getDynamicSkillBuffCD(cfgSkill.id)+GameManager.instance.userModel.role.getAttriValue(BattleHero.KEY_ATTRI_SKILL_CD);
		if(attriCd==0){
			return string.Empty+cfgSkill.cd;
		}
		else{
			float val=cfgSkill.cd*attriCd*0.0001f;
			if(val>0){
				return cfgSkill.cd+" (-"+val+")秒";
			}
			else {
				return cfgSkill.cd+" (+"+val+")秒";
			}
		}
	}
	
	/***
	 * 根据战技ID，角色属性加成，角色装备加强加成，获取战技的显示战技属性效果与持续时间和冷却时间
	 */ 
	public string getSkillDesc(CfgManager.CfgSkill cfgSkill){
		
		// Builds two strings per skill function, the value bonus and the duration bonus, each
		// empty when zero, and puts them into cfgSkill.desc in that order. Percent data is scaled
		// from 1/10000 to percent, so 500 shows as about (+5).
		int attriCount=cfgSkill.funcList.Count;
		string[] baseAry=new string[attriCount*2];
		for(int i=1;i<=attriCount;i++)
		{
			float attriValueAdded=getDynamicSkillAttriBuff(cfgSkill.id,i);
			
			if(cfgSkill.funcList[i-1].isDataPercent())
			{
				attriValueAdded=attriValueAdded*0.0001f*100;
			}
			
			
			int buffDuration=getDynamicSkillBuffDuration(cfgSkill.id,i);
			string durationTime=string.Empty;
			if(buffDuration==0)
			{
				durationTime=string.Empty;
			}else if(buffDuration>0)
			{
				durationTime="(+"+buffDuration*0.0001f*100+"%)";
			}
			else
			{
				durationTime="("+buffDuration*0.0001f*100+"%)";
			}
			
			baseAry[(i-1)*2]=attriValueAdded==0?string.Empty:attriValueAdded>0? "(+"+attriValueAdded+")" : "("+attriValueAdded+")";
			baseAry[(i-1)*2+1]=durationTime;
			
		}
		return StringUtils.substituteByStringAry(cfgSkill.desc,baseAry);
	}
	
	private int getDynamicSkillAttriBuff(int skillId,int pos){
		// Derived attribute ids: skill 12, function 3 maps to 120000 + 300 + 1 = 120301 for the
		// value, 120302 for the duration and 120003 for the cooldown.
		int attriId=skillId*10000+pos*UserModel.MONEY_USE_TYPE_MIX_RUNE+1;
		return GameManager.instance.userModel.role.getAttriValue(attriId);
	}
	
	private int getDynamicSkillBuffDuration(int skillId,int pos){
		int attriId=skillId*10000+pos*UserModel.MONEY_USE_TYPE_MIX_RUNE+2;
		return GameManager.instance.userModel.role.getAttriValue(attriId);
	}

	private int getDynamicSkillBuffCD(int skillId){
		int attriId=skillId*10000+3;
		return GameManager.instance.userModel.role.getAttriValue(attriId);
	}

	/// <summary>
	/// Increments on each read, so even a read meant only to inspect uses up an id.
	/// </summary>
	public int autoSysArmorId{
		get {
			autoArmorId++;
			return autoArmorId;
		}
	}

	/// <summary>
	/// Test helpers that add items directly, with no cost or bag-space checks.
	/// </summary>
	public void TestAddPetFragment(int id,int num){
		addPetFragment(id,num);
	}

	public void TestAddGood(int id, int num){
		addGood(id,num);
	}
	public void TestAddPet(int cfgPetId,int star){
		if(petDic.ContainsKey(cfgPetId)){
			return;
		}
		SysPet sysPet= new SysPet();
		sysPet.cfgPetId=cfgPetId;
		sysPet.star=star;
		sysPet.pos=0;
		petDic.Add(sysPet.cfgPetId,sysPet);
	}

	public void TestAddArmor(int cfgArmorId, int grade){
		addArmor(cfgArmorId,grade);
	}

	/// <summary>
	/// triggerEvent false lets batch callers raise USER_INFO_CHANGE once themselves.
	/// </summary>
	public void addGold(int goldAdded,bool triggerEvent=true){
		gold+=goldAdded;
		if(triggerEvent)
		{
			EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
		}
	}

	public void reduceGold(int value){
		gold-=value;
		EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
	}
	
	/// <summary>
	/// Adds diamonds, records the payment and raises this id's purchase count, which
	/// isFirstChargeOfId and the charges store read.
	/// </summary>
	public void chargeMoney(int value,int rmb,int id){
		money+=value;
		payNumAdd(rmb);
		if(chargeShopItemDic.ContainsKey(id)){
			chargeShopItemDic[id]=chargeShopItemDic[id]+1;
		}else{
			chargeShopItemDic[id]=1;
		}
		EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
		EventsMgr.instance.TriggerEvent(GameEvents.USER_CHARGE,null);
	}

	/***
	 * 首充信息数据
	 */ 
	private void payNumAdd(int rmb){
		// isFirstCharge is tested before chargeTimes rises, so onFirstCharge runs only for the
		// first recorded payment. Both pet checks use the already updated totalPay.
		totalPay+=rmb;
		if(isFirstCharge)
		{
			onFirstCharge();
		}
		totalPayChange();
		GameManager.instance.userModel.chargeTimes++;
	}

	/***
	 * 
	 * @param packs 首冲大礼包配置
	 */
	public void gainFirstChargeReward(string packs){
		// firstChargeRewardNum rises before the pack is added, so the claim counts once this line
		// is passed.
		if(hasGainFirstChargeReward)
		{
			GameManager.instance.viewManager.showWarning("已领取");
			return;
		}
		firstChargeRewardNum++;
		bool flag = false;
		GameManager.instance.userModel.addPackContent(packs,out flag);
	}

	public bool hasGainFirstChargeReward{
		get {
			return firstChargeRewardNum>0;
		}
	}
	/***
	 * 玩家第一次充值，要给宠物
	 */ 
	public void onFirstCharge(){
		// Grants each pet whose firstPay is set and not above totalPay; 0 marks a pet that is not
		// a first-charge reward. addPet skips owned pets, so only new ones trigger the recompute.
		List<CfgManager.CfgPet> cfgPetList=GameManager.instance.cfgManager.petList;
		int num=0;
		if(null!=cfgPetList)
		{
			num=cfgPetList.Count;
		}
		CfgManager.CfgPet curPet=null;
		bool addSuccess=false;
		for(int i=0;i<num;i++)
		{
			curPet=cfgPetList[i];
			if(curPet.firstPay==0)
			{
				continue;
			}
			if(curPet.firstPay<=totalPay)
			{
				if(addPet(curPet.id)){
					addSuccess=true;
				}
			}
		}
		
		if(addSuccess){
			role.resetHeroAttri();
			EventsMgr.instance.TriggerEvent(GameEvents.USER_PET_CHANGE,null);
		}
	}

	public void addShareMoney(){
		addMoney(GameManager.instance.cfgManager.shareMoney);
	}

	/***
	 * 看完视频奖励界面
	 */ 
	public string addUnityAdsMoney()
	{
		// Draws the ad reward from adsResouece without a rate bonus, then counts the view and
		// starts the cooldown; returns the summary text.
		string rstMsg=GameManager.instance.userModel.addBoxContent(string.Empty,adsResouece,false);
		todayAdNums++;
		lastAdTime=TimeUtils.instance.serverTime;
		return rstMsg;
	}
	
	public CfgManager.CfgRandomResource adsResouece{
		get {
			if(_adsResouece==null){
				_adsResouece=new CfgManager.CfgRandomResource();
				_adsResouece.parse(GameManager.instance.cfgManager.adsDrops);
			}
			return _adsResouece;
		}
	}

	/***
	 * 
	 * 根据充值额增加宠物
	 */
	private void totalPayChange(){
		// Same scheme as onFirstCharge, using each pet's totalPay threshold.
		List<CfgManager.CfgPet> cfgPetList=GameManager.instance.cfgManager.petList;
		int num=0;
		if(null!=cfgPetList)
		{
			num=cfgPetList.Count;
		}
		CfgManager.CfgPet curPet=null;
		bool addSuccess=false;
		for(int i=0;i<num;i++)
		{
			curPet=cfgPetList[i];
			if(curPet.totalPay==0)
			{
				continue;
			}
			if(curPet.totalPay<=totalPay)
			{
				if(addPet(curPet.id)){
					addSuccess=true;
				}
			}
		}
		
		if(addSuccess){
			role.resetHeroAttri();
			EventsMgr.instance.TriggerEvent(GameEvents.USER_PET_CHANGE,null);
		}
	}

	/// <summary>
	/// A value of 0 returns early, so no event is raised for it.
	/// </summary>
	public void reduceMoney(int value,bool triggerEvent=true){
		if(value==0)
		{
			return;
		}
		money-=value;
		if(triggerEvent)
		{
			EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
		}
	}

	public void addMoney(int value,bool triggerEvent=true){
		money+=value;
		if(triggerEvent)
		{
			EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
		}
	}

	/// <summary>
	/// Also records the spend under its type code through addMoneyUseData.
	/// </summary>
	public void useMoney(int value,int type){
		money-=value;
		EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
		GameManager.instance.viewManager.addMoneyUseData(type,value);
	}
	
	private List<SysGood> _gemStoneList=new List<SysGood>();
	
	/// <summary>
	/// Goods with a positive count that are gemstones, in one list reused on every read.
	/// </summary>
	public List<SysGood> gemStoneList{
		get {
			_gemStoneList.Clear();
			foreach(KeyValuePair<int, SysGood> kvp in goodDic){
				if(kvp.Value.count>0 && kvp.Value.isGemStone){
					_gemStoneList.Add(kvp.Value);
				}
			}
			return _gemStoneList;
		}
	}
	
	/// <summary>
	/// Derives userLv from exp within the current reincarnation rule by scanning from
	/// maxPlayerLevel down and taking the first level whose totalExp is reached: totals 0, 100 and
	/// 300 with exp 250 give level 2 with 150 into it. Then it syncs role.level, grants level-gated
	/// pets and raises USER_LEVEL_UPGRADE only when the level changed.
	/// </summary>
	public void resetLevel(){
		userLv=1;
		curLvExp=0;//当前等级经验重置为0
		
		CfgReincarnation i = GameManager.instance.cfgManager.getPlayerReincarnation(reincarnationLv);
		toNextLvExp=i.getPlayerLevel(1).toNextLvExp;//等级1升级经验
		CfgManager.CfgPlayerLevel cfgPlayerLevel=null;
		int maxPlayerLevelTmp=i.maxPlayerLevel;
		for(int j=maxPlayerLevelTmp;j>=1;j--)
		{
			cfgPlayerLevel=i.getPlayerLevel(j);
			if(exp>=cfgPlayerLevel.totalExp){
				userLv=j;
				curLvExp=exp-cfgPlayerLevel.totalExp;
				toNextLvExp=cfgPlayerLevel.toNextLvExp;
				break;
			}
		}
		
		bool lvChanged = userLv!=role.level;
		
		role.level=userLv;//角色的等级属性更新
		List<CfgManager.CfgPet> cfgPetList=GameManager.instance.cfgManager.petList;
		int num=0;
		if(null!=cfgPetList)
		{
			num=cfgPetList.Count;
		}
		CfgManager.CfgPet curPet=null;
		bool addSuccess=false;
		for(int k=0;k<num;k++)
		{
			curPet=cfgPetList[k];
			if(curPet.user_level==0)
			{
				continue;
			}
			// Uses the total level across reincarnations, so pets unlocked earlier stay within
			// reach after reincarnating.
			if(curPet.user_level<=checkedUserLv)
			{
				if(addPet(curPet.id)){
					addSuccess=true;
				}
			}
		}
		
		if(addSuccess){
			role.resetHeroAttri();
			EventsMgr.instance.TriggerEvent(GameEvents.USER_PET_CHANGE,null);
		}
		
		if(lvChanged){
			EventsMgr.instance.TriggerEvent(GameEvents.USER_LEVEL_UPGRADE,userLv);
		}
		EventsMgr.instance.TriggerEvent(GameEvents.USER_INFO_CHANGE,null);
	}
	
	
	/// <summary>
	/// Both progress fields are set only by resetLevel.
	/// </summary>
	private long toNextLvExp;
	
	private long curLvExp;
	
	/// <summary>
	/// Progress through the current level, clamped to 0 to 1: 150 of 200 gives 0.75.
	/// </summary>
	public float expFactor{
		get{
			float factor = (float)curLvExp/toNextLvExp;
			factor = Mathf.Clamp(factor,0,1);
			return factor;
		}
	}
	
	public string expProgress{
		get{
			return curLvExp+"/"+toNextLvExp;
		}
	}
	
	/// <summary>
	/// Tests the plain userLv, not checkedUserLv, against this reincarnation's threshold.
	/// </summary>
	public bool canUpgradeReincarnationLevel()
	{
		return GameManager.instance.userModel.userLv>=GameManager.instance.cfgManager.getPlayerReincarnation(reincarnationLv).upgradeMiniUserLv;
	}
	
	/// <summary>
	/// The last reincarnation is reached when the next rule does not exist.
	/// </summary>
	public bool isMaxReincarnationLevel()
	{
		int curRI = reincarnationLv+1;
		CfgReincarnation i = GameManager.instance.cfgManager.getPlayerReincarnation(curRI);
		return null == i;
	}
	
	/***
	 * 升级转生系统
	 */ 
	public void upgradeReincarnationLevel()
	{
		// Keeps the exp beyond the threshold level's totalExp: a threshold total of 50000 with exp
		// 53000 carries 3000 into the next reincarnation. reincarnationLv rises before resetLevel
		// so the new rule is used; canChallengeBoss is cleared and a normal battle starts at stage
		// 1, while gameLv itself is not changed here.
		if(isMaxReincarnationLevel())
		{
			GameManager.instance.viewManager.showWarning("无法继续转生");
			return;
		}
		if(!canUpgradeReincarnationLevel())
		{
			GameManager.instance.viewManager.showWarning("当前等级无法转生");
			return;
		}
		
		CfgReincarnation curReincarnationRule=GameManager.instance.cfgManager.getPlayerReincarnation(reincarnationLv);
		int curUpgradeMiniLevel=curReincarnationRule.upgradeMiniUserLv;
		long remainExp=exp-curReincarnationRule.getPlayerLevel(curUpgradeMiniLevel).totalExp;
		
		exp=remainExp;
		
		reincarnationLv=reincarnationLv+1;
		resetLevel();
		role.resetHeroAttri();
		
		GameManager.instance.userModel.canChallengeBoss=false;
		
		//转生后回到第1关
		BattleLogic.instance.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL,new LevelBattleData(1,false));
	}
}
