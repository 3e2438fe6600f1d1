/*
 * Holds the game's static configuration: tuning values kept as public fields, plus lookup tables
 * that loadFromJson fills from encrypted JSON files in a fixed order. Each table row is a nested
 * Cfg type that implements CfgJsonData. Its fromJson copies the columns and then derives helper
 * data, and the generic loaders store the row under getIntKey. Skill rows split their cfgstr into
 * CfgFunc objects, and these, together with loadHeroAttri, register HeroAttri objects into one
 * shared id map that getHeroAttri and getAttriDesc read. Rows reach back into the manager through
 * GameManager.instance.cfgManager while they load, so hero attributes must load before skills, and
 * skills before player levels.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;
using System;

/// <summary>
/// 配置表存储索引
/// </summary>
public class CfgManager
{
	/// <summary>
	/// Multiplier that puts a skill id above the position and type digits in dynamic attribute
	/// keys: skill 7, position 2, type 1 gives 7 * 10000 + 2 * 100 + 1 = 70201.
	/// </summary>
	public const int DATA_BASE = 10000;
	/// <summary>
	/// Turns a value stored in ten-thousandths into a fraction; CfgPet.pecentDesc multiplies by it
	/// and then by 100 to show a percentage.
	/// </summary>
	public const float DATA_RATE_FACTOR = 0.0001f;
	/// <summary>
	/// Aliases of the CfgRandomResource reward types, so callers can use the manager's names;
	/// TYPE_SKIP_LEVEL reuses the value of TYPE_GAME_GM.
	/// </summary>
	public const int TYPE_GOOD = CfgRandomResource.TYPE_GOOD, TYPE_ARMOR = CfgRandomResource.TYPE_ARMOR, TYPE_PET_FRAGMENT = CfgRandomResource.TYPE_PET_FRAGMENT, TYPE_CURRENCY = CfgRandomResource.TYPE_CURRENCY, TYPE_RUNE = CfgRandomResource.TYPE_RUNE, TYPE_ACTIVITY_GOOD = CfgRandomResource.TYPE_ACTIVITY_GOOD, TYPE_SKIP_LEVEL = CfgRandomResource.TYPE_GAME_GM;
	public const int STRONG_LV_ONE_O5 = 5;

	/// <summary>
	/// Format strings whose {0} is filled with a monster id; both use the same folder and pattern.
	/// </summary>
	public const string NPC_IMAGE = "assets/images/npc/monster_{0}.png";
	public const string BOSS_IMAGE = "assets/images/npc/monster_{0}.png";
	/// <summary>
	/// Part numbers run from 1 to MAX_ARMOR_PART, the same range that getPart names; the normal
	/// part count is one less.
	/// </summary>
	public const int MAX_ARMOR_PART = 7;
	public const int MAX_ARMOR_NORMAL_PART = 6;

	public string version = "1.0.0";

	/// <summary>
	/// loadPet replaces this with a new list on each load, while shopList and the charge lists are
	/// cleared in place. A reference kept from an earlier load therefore keeps the old pet rows.
	/// </summary>
	public List<CfgPet> petList;

	//技能列表
	private Dictionary<int, CfgSkill> skillDic = new Dictionary<int, CfgSkill>();
	//英雄列表。不包括主角
	private Dictionary<int,CfgBattleItem> heroDic = new Dictionary<int, CfgBattleItem>();
	//战斗关卡。
	private Dictionary<int, CfgBattleLevel> battleLevelDic = new Dictionary<int, CfgBattleLevel>();

	/// <summary>
	/// Thief rows keyed by id; getThief returns null for an id that is not present.
	/// </summary>
	private Dictionary<int, CfgThief> thiefDic = new Dictionary<int, CfgThief>();
	//物品列表
	private Dictionary<int, CfgGood> goodDic = new Dictionary<int, CfgGood>();
	//装备列表
	public Dictionary<int, CfgArmor> armorDic = new Dictionary<int, CfgArmor>();
	//装备品阶基础
	private Dictionary<int, CfgArmorGrade> armorGradeDic = new Dictionary<int, CfgArmorGrade>();
	//英雄属性列表
	private Dictionary<int, CfgHeroAttri> heroAttriDic = new Dictionary<int, CfgHeroAttri>();
	//宠物列表
	private Dictionary<int, CfgPet> petDic = new Dictionary<int, CfgPet>();
	//神秘商店
	private Dictionary<int, CfgShop> shopDic = new Dictionary<int, CfgShop>();
	/// <summary>
	/// Keeps shop rows in file order, while shopDic indexes the same objects by id; loadShop fills
	/// both.
	/// </summary>
	public List<CfgShop> shopList = new List<CfgShop>();
	//充值列表
	public List<CfgShopCharge> chargeList = new List<CfgShopCharge>();
	//购买列表
	public Dictionary<int, CfgShopCharge> chargeDic = new Dictionary<int, CfgShopCharge>();
	//购买列表
	public List<CfgShopGold> goldList = new List<CfgShopGold>();

	/// <summary>
	/// 生命值低于20%增伤的百分比
	/// </summary>
	public int hpLessPercentOfAddDamage = 20;

	/// <summary>
	/// 生命值低于20%暴击率增加的百分比
	/// </summary>
	public int hpLessPercentOfAddCritRate = 20;

	//SVIP金额
	public int sVipPrice = 188;
	//SVIP期限
	public int sVipDays = 365;
	//SVIP离线获得的金币固定加成
	public int sVipOfflineGoldAdd = 2000;
	//SVIP在线获得的金币固定加成
	public int sVipOnlineGoldAdd = 2000;
	//SVIP离线获得的经验固定加成
	public int sVipOfflineExpAdd = 5000;
	//SVIP在线获得的经验固定加成
	public int sVipOnlineExpAdd = 5000;
	//SVIP每日赠送的礼金
	public int sVipDailyMoney = 100;
	//SVIP购买赠送的礼金
	public int sVipMoneyBonus = 1880;
	//SVIP可挂机时长
	public int sVipOfflineHangupDuration = 10;
	//SVIP可以额外进入的神秘任务次数
	public int sVipSecretChallengeNumAdded = 6;
	//SVIP可以免费刷新的黑市商店次数
	public int sVipBlackShopFreeRefreshNum = 5;

	//VIP金额
	public int vipPrice = 25;
	//VIP期限
	public int vipDays = 30;
	//VIP离线获得的金币固定加成
	public int vipOfflineGoldAdd = 2000;
	//VIP在线获得的金币固定加成
	public int vipOnlineGoldAdd = 2000;
	//VIP离线获得的经验固定加成
	public int vipOfflineExpAdd = 5000;
	//VIP在线获得的经验固定加成
	public int vipOnlineExpAdd = 5000;
	//VIP每日赠送的礼金
	public int vipDailyMoney = 50;
	//VIP购买赠送的礼金
	public int vipMoneyBonus = 250;
	//VIP可挂机时长
	public int vipOfflineHangupDuration = 15;
	//VIP可以额外进入的神秘任务次数
	public int vipSecretChallengeNumAdded = 3;
	//VIP可以免费刷新的黑市商店次数
	public int vipBlackShopFreeRefreshNum = 3;

	/// <summary>
	/// 每次战斗之间的间隔
	/// </summary>
	public int battleDelaySec = 3;

	/// <summary>
	/// 离线领取奖励最短可领取时间(单位:秒)
	/// </summary>
	public int offlineHangupDuration = 30;

	/// <summary>
	/// 最大挂机时间(单位:秒)
	/// </summary>
	public int maxHangupTime = 24 * 3600;

	/// <summary>
	/// 商店刷新间隔(单位:秒)
	/// </summary>
	public int shopAutoRefreshDuration = 4 * 3600;

	/// <summary>
	/// 神秘商店解锁等级
	/// </summary>
	public int goldShopUnlockLevel = 5;

	/// <summary>
	/// 背包解锁等级1,2,3对应的价格
	/// </summary>
	public int[] unlockBagPriceAry = new int[] { 500, 1000, 2000 };

	/// <summary>
	/// 观看一次广告后领取奖励礼金
	/// </summary>
	public int adsMoney = 5;

	/// <summary>
	/// 每日最大观看次数
	/// </summary>
	public int maxAdsNumPerDay = 25;

	/// <summary>
	/// 观看广告后领取奖励后的冷却时间(单位:秒)
	/// </summary>
	public int adsDuration = 2 * 60;

	/// <summary>
	/// 挑战BOSS限时剩余时间(单位:秒)
	/// </summary>
	public int bossLimitTime = 30;

	//分享到微信离线领取奖后礼金增加
	public int shareMoney = 100;

	/// <summary>
	/// 获得苹果官方五星好评离线领取奖后礼金增加
	/// </summary>
	public int starMoney = 100;

	/// <summary>
	/// Unity激励视频广告的id
	/// </summary>
	public string unityAdsGameId = "YOUR_UNITY_ADS_GAME_ID";

	//签到礼金
	public int signMoney = 10;

	//购买宝石孔的元宝价格
	public int[] unlockGemstoneHolePriceAry = new int[] { 100, 300 };

	//各个部位宝石孔自动解锁需要玩家的等级
	public int[] autoUnlockGemstoneHoleUserLevelAry = new int[] { 30, 70 };

	/// <summary>
	/// XOR key that both loadJsonFromFile and loadJson pass to EncryptUtils to turn each *_en.json
	/// file's bytes into JSON text; the config files must have been encoded with the same key.
	/// </summary>
	private const string EN_KEY = "YOUR_CONFIG_ENCRYPTION_KEY";

	/// <summary>
	/// Switches kept as ints. Each matching bool property below is true only when the value is
	/// exactly 1, so 0, 2 or -1 all read as off.
	/// </summary>
	public int commentEnable;
	public int unityAdsTestMode;
	public int autoUploadArenaInfo;
	public int isCdkeyVisibleValue;
	public int checkForResourceUpdate;
	public int postMoneyLog;

	/// <summary>
	/// 是否需要修复装备
	/// </summary>
	public int repairArmor = 1;

	/// <summary>
	/// 分享的标题
	/// </summary>
	public string shareTitle = "《什么鬼暗黑》IOS上架了，不一样的暗黑挂机。最后你将会是什么鬼？";

	/// <summary>
	/// 分享的url
	/// </summary>
	public string shareUrl = "http://itunes.apple.com/app/idYOUR_APP_ID";

	/// <summary>
	/// 分享的图标
	/// </summary>
	public string shareIconUrl = "http://gameres.example/game/icon.png";

	/// <summary>
	/// 新手礼包
	/// </summary>
	public string newChargePack = "1,100003,1|1,90104,6|1,90204,6|1,90304,6|4,1,100000";

	/// <summary>
	/// 回归玩家礼包
	/// </summary>
	public string PACK2_CONTENT = "1,90105,6|1,90205,6|1,90305,6|4,1,1000000";

	/// <summary>
	/// 十万元充值礼包
	/// </summary>
	public string PACK3_CONTENT = "1,90700,500|1,90106,6|1,90206,6|1,90306,6|4,1,10000000";

	/// <summary>
	/// 竞技场挑战一天免费次数
	/// </summary>
	public int arenaChallengeFreeTime = 5;

	/// <summary>
	/// 竞技场购买额外挑战一次所需元宝
	/// </summary>
	public int arenaChallengeTimeBuyTime = 2;

	/// <summary>
	/// 竞技场购买额外挑战所需元宝
	/// </summary>
	public int arenaChallengeBuyTimePrice = 100;

	/// <summary>
	/// 竞技场奖励固定冷却时间
	/// </summary>
	public int arenaTimeLimit = 90;

	/// <summary>
	/// 竞技场使用等级限制
	/// </summary>
	public int arenaUserLvLimit = 40;

	/// <summary>
	/// 竞技场暂时关闭的提示语----如果此字段值为空则开启
	/// </summary>
	public string arenaTips = "优化中暂时关闭，开放时间另行公告！";

	/// <summary>
	/// 广告替代掉落
	/// </summary>
	public string adsDrops = "93,4,1,20000,1500,4,1,30000,1400,4,1,50000,1300,4,1,70000,1200,4,1,80000,1100,4,1,100000,1000,4,2,5,1500,4,2,10,1400,4,2,20,1300,4,2,30,1200,4,2,40,1100,4,2,50,1000,1,90100,1,350,1,90101,1,120,1,90102,1,80,1,90103,1,50,1,90200,1,350,1,90201,1,120,1,90202,1,80,1,90203,1,50,1,90300,1,350,1,90301,1,120,1,90302,1,80,1,90303,1,50,5,1,1,60,5,2,1,20,5,3,1,11,5,6,1,60,5,7,1,20,5,8,1,11,5,11,1,60,5,12,1,20,5,13,1,11,5,16,1,60,5,17,1,20,5,18,1,11,5,21,1,60,5,22,1,20,5,23,1,11,5,26,1,60,5,27,1,20,5,28,1,11,5,31,1,60,5,32,1,20,5,33,1,11,5,36,1,60,5,37,1,20,5,38,1,11,5,41,1,60,5,42,1,20,5,43,1,11,5,46,1,60,5,47,1,20,5,48,1,11,5,51,1,60,5,52,1,20,5,53,1,11,5,56,1,60,5,57,1,20,5,58,1,11,5,61,1,60,5,62,1,20,5,63,1,11,5,66,1,60,5,67,1,20,5,68,1,11,5,71,1,60,5,72,1,20,5,73,1,11,5,76,1,60,5,77,1,20,5,78,1,11,5,81,1,60,5,82,1,20,5,83,1,11,5,86,1,60,5,87,1,20,5,88,1,11,5,91,1,60,5,92,1,20,5,93,1,11,5,96,1,60,5,97,1,20,5,98,1,11,5,101,1,60,5,102,1,20,5,103,1,11,5,106,1,60,5,107,1,20,5,108,1,11,1,100001,1,1500,1,100002,1,200,1,100003,1,100";

	//洗炼一个属性所需要的金币选项
	public string lockArmorAttriGolds = "150000|375000|675000|1050000|3100000";
	/// <summary>
	/// Split cache for lockArmorAttriGolds, built on the first read of lockArmorAttriGoldsAry; once
	/// it exists, later changes to the string are not seen.
	/// </summary>
	private string[] _lockArmorAttriGoldsAry;
	//洗炼一个属性所需要的元宝选项
	public string lockArmorAttriMoneys = "10|25|45|70|150";
	/// <summary>
	/// Split cache for lockArmorAttriMoneys, built and frozen in the same way as the gold one.
	/// </summary>
	private string[] _lockArmorAttriMoneysAry;
	//重铸选项
	public string mixRuneGolds = "1500000|3000000|4500000|8000000|12000000";
	/// <summary>
	/// Per-grade costs read by getMixMoney; mixRuneFactor is not read anywhere in this class.
	/// </summary>
	public string mixRuneMoneys = "100|200|300|600|1000";
	public int mixRuneFactor = 5500;
	//每日可以洗炼的次数
	public int armorAttriResetNum = 3;

	/// <summary>
	/// Kept as text and parsed lazily by doubleClickCheckDuration.
	/// </summary>
	public string doubleClickCheckTime = "0.5";
	/// <summary>
	/// -1 marks the value as not parsed yet. Any non-negative result is cached, including the 0
	/// that float.TryParse leaves when parsing fails.
	/// </summary>
	private float _doubleClickCheckDuration = -1f;

	/// <summary>
	/// Memo for getStringToArray keyed by the source string's content, so giving mixRuneGolds new
	/// text adds a new entry instead of reusing the old split.
	/// </summary>
	private Dictionary<string,string[]> stringToArrayDic = new Dictionary<string, string[]>();

	public float doubleClickCheckDuration
	{
		get {
			// Parses again only while the cached value is negative, so text that parses to a
			// negative number is parsed on every read.
			if (_doubleClickCheckDuration < 0) {
				float.TryParse (doubleClickCheckTime,out _doubleClickCheckDuration);
			}
			return _doubleClickCheckDuration;
		}
	}

	/// <summary>
	/// Splits key on the separator once and returns the cached array after that. The cache key is
	/// the string alone, so the same text asked for with a different separator gets the first split
	/// back.
	/// </summary>
	private string[] getStringToArray(string key,char seprator = '|')
	{
		if (stringToArrayDic.ContainsKey (key)) {
			return stringToArrayDic [key];
		}
		string[] tempDates = key.Split (seprator);
		stringToArrayDic [key] = tempDates;
		return tempDates;
	}

	/// <summary>
	/// Maps a one-based grade to its cost in mixRuneGolds: with the default string, grade 2 reads
	/// index 1 and returns 3000000. A grade above the number of entries returns 1000000000 instead
	/// of throwing. Grade 0 or below indexes before the array and throws, and a non-numeric entry
	/// makes int.Parse throw.
	/// </summary>
	public int getMixGold(int grade)
	{
		string[] tempGolds = getStringToArray (mixRuneGolds, '|');
		if (grade > tempGolds.Length) {
			return 1000000000;
		}
		return int.Parse(tempGolds[grade - 1]);
	}

	/// <summary>
	/// Same lookup as getMixGold, over mixRuneMoneys: with the defaults, grade 5 returns 1000 and
	/// grade 6 returns 1000000000.
	/// </summary>
	public int getMixMoney(int grade)
	{
		string[] tempMoneys = getStringToArray (mixRuneMoneys, '|');
		if (grade > tempMoneys.Length) {
			return 1000000000;
		}
		return int.Parse(tempMoneys[grade - 1]);
	}

	/// <summary>
	/// Split of lockArmorAttriGolds, indexed by the lock count in getResetArmorAttriGold.
	/// </summary>
	public string[] lockArmorAttriGoldsAry {
		get {
			if (_lockArmorAttriGoldsAry == null) {
				_lockArmorAttriGoldsAry = lockArmorAttriGolds.Split ('|');
			}
			return _lockArmorAttriGoldsAry;
		}
	}
	public string[] lockArmorAttriMoneysAry {
		get {
			if (_lockArmorAttriMoneysAry == null) {
				_lockArmorAttriMoneysAry = lockArmorAttriMoneys.Split ('|');
			}
			return _lockArmorAttriMoneysAry;
		}
	}

	public bool needCheckForResourceUpdate
	{
		get {
			return 1 == checkForResourceUpdate;
		}
	}

	public bool needPostMoneyLog
	{
		get {
			return 1 == postMoneyLog;
		}
	}

	/// <summary>
	/// 获取洗炼一个属性所需要的金币数量
	/// </summary>
	/// <returns>The reset armor attri gold.</returns>
	/// <param name="lockNum">Lock number.</param>
	public int getResetArmorAttriGold(int lockNum)
	{
		// lockNum is a zero-based index. With the defaults, 0 locks cost 150000 and 4 locks cost
		// 3100000; 5 or more, or a negative count, throws IndexOutOfRangeException.
		return int.Parse (lockArmorAttriGoldsAry [lockNum]);
	}

	public int getResetArmorAttriMoney(int lockNum)
	{
		// Money counterpart of the gold lookup: with the default string, lockNum 2 returns 45.
		return int.Parse (lockArmorAttriMoneysAry [lockNum]);
	}

	public bool canEnterArena{
		get{
			// The arena opens only when arenaTips is null or empty, so with its default message it
			// stays closed.
			return arenaTips == null || string.Empty == arenaTips;
		}
	}

	public bool isUnityAdsTestMode{
		get{
			return 1 == unityAdsTestMode;
		}
	}

	public bool isShowComment{
		get{
			return 1 == commentEnable;
		}
	}

	public bool needRepairArmor{
		get{
			return 1 == repairArmor;
		}
	}

	public bool needAutoUploadArenaInfo{
		get{
			return 1 == autoUploadArenaInfo;
		}
	}
	public bool isCdkeyVisible{
		get{
			return 1 == isCdkeyVisibleValue;
		}
	}

	#region 新的属性

	//对应英雄属性 数值属性
	private Dictionary<int,HeroAttri> _allAttriDic = new Dictionary<int, HeroAttri>();

	/// <summary>
	/// 玩家转生配置表
	/// </summary>
	Dictionary<int,CfgReincarnation> _playerReincarnationDic = new Dictionary<int, CfgReincarnation>();

	/// <summary>
	/// 英雄技能列表
	/// </summary>
	public List<CfgSkillRelease> allSkillList = new List<CfgSkillRelease> ();

	/// <summary>
	/// Adds a HeroAttri under an id unless the id is already taken. The first registration wins and
	/// a later one is only logged. No loader here clears _allAttriDic, so a second loadFromJson
	/// keeps the objects from the first load and logs each repeat.
	/// </summary>
	void addHero2AllAttriDic(int id,HeroAttri heroAttri)
	{
		if (_allAttriDic.ContainsKey (id)) {
			LogManager.instance.Log("addHero2AllAttriDic id:" + id + " has exist");
			return;
		}
		_allAttriDic.Add (id, heroAttri);
	}

	/// <summary>
	/// Returns the object registered for a base id or a composite dynamic key, or null when nothing
	/// was registered under it.
	/// </summary>
	public HeroAttri getHeroAttri(int id)
	{
		if (_allAttriDic.ContainsKey (id)) {
			return _allAttriDic [id];
		}
		return null;
	}

	/// <summary>
	/// Formats a value through the attribute registered under attriId; an unknown id returns text
	/// that names the id instead of throwing.
	/// </summary>
	public string getAttriDesc(int attriId,int value)
	{
		if (_allAttriDic.ContainsKey (attriId)) {
			HeroAttri heroAttri = _allAttriDic [attriId];
			return heroAttri.getAttriDesc (attriId, value);
		}
		return "attriId:" + attriId + "不存在";
	}

	/// <summary>
	/// Base attribute rows in the order loadHeroAttri added them.
	/// </summary>
	List<CfgHeroAttri> _heroAttriList = new List<CfgHeroAttri>();

	public List<CfgHeroAttri> heroAttriList
	{
		get{ 
			return _heroAttriList;
		}
	}

	#endregion

	public bool isBattleLevelExist(int level)
	{
		// Uses the current user's reincarnation level from GameManager: level 12 at reincarnation
		// 3 checks key 12003.
		int key = CfgBattleLevel.CreateBattleLevelKey (level, GameManager.instance.userModel.reincarnationLv);
		return battleLevelDic.ContainsKey (key);
	}

	/// <summary>
	/// 获取战斗关卡
	/// </summary>
	/// <returns>The battle level.</returns>
	/// <param name="level">Level.</param>
	public CfgBattleLevel getBattleLevel(int level)
	{
		// Reads the current user's reincarnation level, so GameManager.instance.userModel must
		// exist before this is called.
		return getBattleLevel (level, GameManager.instance.userModel.reincarnationLv);
	}

	public CfgBattleLevel getBattleLevel(int level,int reincarnation_level)
	{
		int key = CfgBattleLevel.CreateBattleLevelKey (level, reincarnation_level);
		if (battleLevelDic.ContainsKey (key)) {
			return battleLevelDic [key];
		}
		// Null when the level has no row at that reincarnation level.
		return null;
	}

    /// <summary>
    /// 获取Boss配置数据
    /// </summary>
    /// <param name="id">BossID</param>
    /// <returns></returns>
    public CfgBattleItem getBoss(int id)
	{
		// Bosses and NPCs share heroDic; this lookup returns null for a missing id.
		if (heroDic.ContainsKey (id)) {
			return heroDic [id];
		}
		return null;
	}

	/// <summary>
	/// 获取NPC
	/// </summary>
	/// <returns>The npc.</returns>
	/// <param name="id">Identifier.</param>
	public CfgBattleItem getNpc(int id)
	{
		// Indexes directly, so an unknown id throws KeyNotFoundException, unlike getBoss.
		return heroDic [id];
	}

	public CfgThief getThief(int id)
	{
		if (thiefDic.ContainsKey (id)) {
			return thiefDic [id];
		}
		return null;
	}

	/// <summary>
	/// 获取物品配置数据
	/// </summary>
	/// <param name="id">Identifier.</param>
	public CfgGood getGood(int id)
	{
		// A missing id is logged and returns null; composeGood goes through this same path.
		if (false == goodDic.ContainsKey (id)) {
			LogManager.instance.Log("找不到id为" + id + "的道具");
			return null;
		}
		return goodDic [id];
	}

	public CfgReincarnation getPlayerReincarnation(int reincarnationLevel)
	{
		if (_playerReincarnationDic.ContainsKey (reincarnationLevel)) {
			return _playerReincarnationDic [reincarnationLevel];
		}
		return null;
	}

	/// <summary>
	/// 获取宝石配置数据
	/// </summary>
	/// <returns>The gemstone.</returns>
	/// <param name="id">Identifier.</param>
	public CfgGemStone getGemstone(int id)
	{
		// The as cast gives null when the id belongs to a good of another type; an id missing from
		// goodDic throws.
		return goodDic [id] as CfgGemStone;
	}

	public CfgArmor getArmor(int id)
	{
		if (armorDic.ContainsKey (id)) {
			return armorDic [id];
		}
		return null;
	}

	/// <summary>
	/// Maps part numbers 1 to 7 to display names; any other value returns the unknown text.
	/// </summary>
	public string getPart(int part)
	{
		//1-武器、2-手套、3-项链、4-戒指、5-上衣、6-头盔，7-能量晶体
		switch (part) {
		case 1:
			return "武器";
		case 2:
			return "手套";
		case 3:
			return "项链";
		case 4:
			return "戒指";
		case 5:
			return "上衣";
		case 6:
			return "头盔";
		case 7:
			return "能量水晶";
		}
		return "未知";
	}

	public CfgArmorGrade getArmorGrade(int id)
	{
		// Throws for an unknown grade id.
		return armorGradeDic [id];
	}

	public int getArmorGradeNum {
		get {
			// Number of grade rows loaded from CfgArmorGrade.
			return armorGradeDic.Count;
		}
	}

	public CfgHeroAttri getCfgHeroAttri(int id)
	{
		if (heroAttriDic.ContainsKey (id)) {
			return heroAttriDic [id];
		}
		// Logs an error and returns null. CfgFuncBuff and CfgFuncDebuff store that null as
		// cfgHeroAttri when a skill names an id that loadHeroAttri did not add.
		UnityEngine.Debug.LogError ("getHeroAttri id:" + id + " not exist");
		return null;
	}

	public CfgSkill getSkill(int id)
	{
		// Throws KeyNotFoundException for an unknown id, so CfgPlayerLevel.fromJson needs every
		// unlockSkillId to exist in the skill table.
		return skillDic [id];
	}

	/// <summary>
	/// 获取宠物配置信息
	/// </summary>
	/// <returns>The pet.</returns>
	/// <param name="id">Identifier.</param>
	public CfgPet getPet(int id)
	{
		// Pet, shop and charge lookups index directly and throw for an unknown id.
		return petDic [id];
	}

	/// <summary>
	/// 获取黑市商品信息
	/// </summary>
	/// <returns>The shop.</returns>
	/// <param name="id">Identifier.</param>
	public CfgShop getShop(int id)
	{
		return shopDic [id];
	}

	public CfgShopCharge getShopCharge(int id)
	{
		return chargeDic [id];
	}

	/// <summary>
	/// Loads the tables in an order the rows depend on. Hero attributes come first, because skill
	/// functions look up CfgHeroAttri rows and register into the same attribute map. Skills come
	/// before player levels, because each level row marks its unlocking skill through getSkill.
	/// Each loader clears or replaces its own collections, so calling this again reloads them.
	/// </summary>
	public void loadFromJson()
	{
		loadHeroAttri ();
		loadGlobalSetting ();
		loadSkills ();
		loadArmors ();
		loadBattleItem ();
		loadThief ();
		loadBattleLevel ();
		loadPlayerLevel();
		loadGoods ();
		loadPet ();
		loadShop();
	}

	/// <summary>
	/// 添加一个英雄基础属性配置
	/// </summary>
	private void addCfgHeroAttri(int id, string name, string desc, float factor = 1f, bool isShowArrow = true, bool canRandomValue = true, bool showInAttriPanel = true)
	{
		// Adds one row to both heroAttriDic and _heroAttriList; heroAttriDic.Add throws if the
		// same id is added twice.
		CfgHeroAttri cfgHeroAttri = new CfgHeroAttri ();
		cfgHeroAttri.id = id;
		cfgHeroAttri.name = name;
		cfgHeroAttri.desc = desc;
		cfgHeroAttri.factor = factor;
		cfgHeroAttri.isShowArrow = isShowArrow;
		cfgHeroAttri.canRandomValue = canRandomValue;
		cfgHeroAttri.showInAttriPanel = showInAttriPanel;
		heroAttriDic.Add (cfgHeroAttri.id, cfgHeroAttri);
		_heroAttriList.Add (cfgHeroAttri);
	}

	/// <summary>
	/// 加载英雄基础属性
	/// </summary>
	public void loadHeroAttri()
	{
		// Both collections are cleared before the rows are added again, so a repeated load does
		// not trip the duplicate check in heroAttriDic.
		_heroAttriList.Clear ();
		heroAttriDic.Clear ();

		// Uses the default flags: factor 1, arrow shown, random value allowed, shown in the
		// attribute panel.
		addCfgHeroAttri (CfgHeroAttri.ATTRI_ATK_NORMAL, "攻击", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_DEF_NORMAL, "防御", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_HP, "生命", "{0}");
		// Speed and percentage rows pass a factor below 1 together with a unit in their format
		// string.
		addCfgHeroAttri (CfgHeroAttri.ATTRI_SPD, "攻击间隔", "{0}秒", 0.001f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_CRIT_RATE, "暴击率", "{0}%", 0.01f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_CRIT_DAMAGE, "暴击伤害", "{0}%", 0.01f);
		// The false argument turns off the change arrow for these three rows.
		addCfgHeroAttri (CfgHeroAttri.ATTRI_DAMAGE_ADDED, "伤害加成", "{0}%", 0.01f, false);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_DAMAGE_MINU, "伤害减免", "{0}%", 0.01f, false);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_SUCK_BLOOD, "吸血", "{0}%", 0.01f, false);

		// State rows have every flag off: no arrow, no random value, and hidden from the attribute
		// panel.
		addCfgHeroAttri (CfgHeroAttri.ATTRI_STATE_COMA, "昏迷", "{0}", 1f, false, false, false);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_STATE_SILENT, "沉默", "{0}", 1f, false, false, false);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_STATE_INVULNERABLE, "无敌", "{0}", 1f, false, false, false);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_STATE_IMMUNE, "免疫", "{0}", 1f, false, false, false);

		addCfgHeroAttri (CfgHeroAttri.ATTRI_REBOUND, "反弹伤害", "{0}%", 0.01f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_GOLD_ADDED, "金币掉落加成", "{0}%", 0.01f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_EXP_ADDED, "经验获得加成", "{0}%", 0.01f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_GOOD_ADDED, "物品掉落加成", "{0}%", 0.01f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_SKILL_DAMAGE_ADDED, "技能伤害加成", "{0}%", 0.01f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_SKILL_CD_ADDED, "技能CD减少", "{0}%", 0.01f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_OFFLINE_EXP_ADDED, "离线经验加成", "{0}%", 0.01f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_OFFLINE_GOLD_ADDED, "离线金币加成", "{0}%", 0.01f);
		addCfgHeroAttri (CfgHeroAttri.ATTRI_ARMOR_ATTRI_RESET_NUM_PERDAY, "重铸次数", "{0}次");

		addCfgHeroAttri (CfgHeroAttri.ATTRI_ATK_FIRE, "火焰攻击", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_ATK_ICE, "冰冻攻击", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_ATK_POISON, "毒素攻击", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_ATK_LIGHT, "光明攻击", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_ATK_BLACK, "黑暗攻击", "{0}");

		addCfgHeroAttri (CfgHeroAttri.ATTRI_DEF_FIRE, "火焰防御", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_DEF_ICE, "冰冻防御", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_DEF_POISON, "毒素防御", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_DEF_LIGHT, "光明防御", "{0}");
		addCfgHeroAttri (CfgHeroAttri.ATTRI_DEF_BLACK, "黑暗防御", "{0}");

		addCfgHeroAttri (CfgHeroAttri.ATTRI_ARMOR_STONE, "宝石加成", "{0}%", 0.01f);

		// Each base row gets a NormalCfgAttri wrapper in _allAttriDic under the same id, so
		// getAttriDesc works for every id added above.
		for (int i = 0, count = _heroAttriList.Count; i < count; i++) {
			CfgHeroAttri cfgHeroAttri = _heroAttriList [i];
			NormalCfgAttri normalAttri = new NormalCfgAttri ();
			normalAttri.cfgHeroAttri = cfgHeroAttri;
			addHero2AllAttriDic (cfgHeroAttri.id, normalAttri);
		}

		// Three more attributes have no base row. One is under id 18, and two are under 1000000
		// plus a type: 1000002 for the damage bonus and 1000001 for the crit-rate bonus.
		DamageAddAfterCritAttri critAttri = new DamageAddAfterCritAttri ();
		addHero2AllAttriDic (CfgHeroAttri.ATTRI_AFTER_CRIT_DAMAGE_ADD, critAttri);
		DamageAddAfterHpLess damageHpLessAttri = new DamageAddAfterHpLess ();
		addHero2AllAttriDic (CfgHeroAttri.DYNAMIC_FACTOR_HP_LESS_ADD + CfgHeroAttri.DYNAMIC_TYPE_HP_LESS_ADD_DAMAGE, damageHpLessAttri);
		CritRateAddAtferHpLess critRateHpLessAttri = new CritRateAddAtferHpLess ();
		addHero2AllAttriDic (CfgHeroAttri.DYNAMIC_FACTOR_HP_LESS_ADD + CfgHeroAttri.DYNAMIC_TYPE_HP_LESS_ADD_CRIT_RATE, critRateHpLessAttri);
	}

	/// <summary>
	/// 加载全局设置：金币商店和充值列表
	/// </summary>
	public void loadGlobalSetting()
	{
		// The charge and gold tables come from the first object of the CfgGlobalSetting array, not
		// from files of their own; the lists are cleared first so a reload replaces them.
		chargeList.Clear ();
		goldList.Clear ();
		chargeDic.Clear ();
		JsonData settingAry = JsonMapper.ToObject (loadJsonFromFile ("CfgGlobalSetting"));
		JsonData setting = settingAry [0];

		// shop_gold holds entries split by '@', each written as 'num|price'. '10|6@50|28' gives id
		// 1 with num 10 and price 6, and id 2 with num 50 and price 28. Ids follow the position,
		// starting at 1.
		string[] goldCfgAry = ((string)setting ["shop_gold"]).Split ('@');
		CfgShopGold shopGold = null;
		for (int i = 0; i < goldCfgAry.Length; i++) {
			string[] itemAry = goldCfgAry [i].Split ('|');
			shopGold = new CfgShopGold ();
			shopGold.id = i + 1;
			shopGold.num = int.Parse (itemAry [0]);
			shopGold.price = int.Parse (itemAry [1]);
			// Sets realNum and numString here, because this path builds the object directly
			// instead of calling fromJson.
			shopGold.handleData ();
			goldList.Add (shopGold);
		}

		// shop_charge entries are 'num|price|bonus', and a missing third field throws
		// IndexOutOfRangeException. Ids follow the position, so chargeDic.Add below never sees a
		// duplicate.
		string[] chargeCfgAry = ((string)setting ["shop_charge"]).Split ('@');
		CfgShopCharge shopCharge = null;
		for (int i = 0; i < chargeCfgAry.Length; i++) {
			string[] itemAry = chargeCfgAry [i].Split ('|');
			shopCharge = new CfgShopCharge ();
			shopCharge.id = i + 1;
			shopCharge.num = int.Parse (itemAry [0]);
			shopCharge.price = int.Parse (itemAry [1]);
			shopCharge.bonus = int.Parse (itemAry [2]);
			chargeList.Add (shopCharge);
			chargeDic.Add (shopCharge.id, shopCharge);
		}
	}

	public void loadSkills()
	{
		skillDic.Clear ();
		JsonData jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgSkill"));
		loadIntKeyDictionaryFromJsonArray<CfgSkill> (jsonData, skillDic);
	}

	private void loadArmors()
	{
		// Armor rows and armor grade rows come from two files; each dictionary is cleared just
		// before it is filled.
		armorDic.Clear ();
		JsonData jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgArmor"));
		loadIntKeyDictionaryFromJsonArray<CfgArmor> (jsonData, armorDic);
		armorGradeDic.Clear ();
		jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgArmorGrade"));
		loadIntKeyDictionaryFromJsonArray<CfgArmorGrade> (jsonData, armorGradeDic);
	}

	private void loadBattleItem()
	{
		heroDic.Clear ();
		JsonData jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgBattleItem"));
		loadIntKeyDictionaryFromJsonArray<CfgBattleItem> (jsonData, heroDic);
	}

	private void loadThief()
	{
		thiefDic.Clear ();
		JsonData jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgThief"));
		loadIntKeyDictionaryFromJsonArray<CfgThief> (jsonData, thiefDic);
	}

	private void loadBattleLevel()
	{
		battleLevelDic.Clear ();
		JsonData jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgBattleLevel"));
		loadIntKeyDictionaryFromJsonArray<CfgBattleLevel> (jsonData, battleLevelDic);
	}

	private void loadPet()
	{
		// petList is replaced by a new list and then indexed into petDic by id.
		petList = new List<CfgPet> ();
		JsonData jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgPet"));
		loadListFromJsonArray<CfgPet> (jsonData, petList);
		petDic.Clear ();
		list2Dictionary<CfgPet> (petList, petDic);
	}

	private void loadShop()
	{
		shopList.Clear ();
		JsonData jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgShop"));
		loadListFromJsonArray<CfgShop> (jsonData, shopList);
		shopDic.Clear ();
		list2Dictionary<CfgShop> (shopList, shopDic);
	}

	/// <summary>
	/// Groups player level rows by reincarnation level; the params argument is ignored.
	/// </summary>
	private int CfgPlayerLevelMainKeyCreator(CfgPlayerLevel cfgPlayerLevel, object data)
	{
		return cfgPlayerLevel.reincarnation_level;
	}

	/// <summary>
	/// 加载玩家等级，按转生等级分组
	/// </summary>
	private void loadPlayerLevel()
	{
		// Both outputs are cleared first. Rows are grouped as reincarnation level, then level,
		// then row, and each group becomes one CfgReincarnation.
		_playerReincarnationDic.Clear ();
		allSkillList.Clear ();
		Dictionary<int, Dictionary<int, CfgPlayerLevel>> levelDic = new Dictionary<int, Dictionary<int, CfgPlayerLevel>> ();
		JsonData jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgPlayerLevel"));
		// No row filter and no key params, so every row is kept; a level repeated within one
		// reincarnation level throws in the sub-dictionary Add.
		loadDicOfDicFromJsonArray<CfgPlayerLevel> (jsonData, levelDic, new DataKeyCreator<CfgPlayerLevel> (CfgPlayerLevelMainKeyCreator), null, null, null);
		CfgReincarnation reincarnation = null;
		foreach (KeyValuePair<int, Dictionary<int, CfgPlayerLevel>> pair in levelDic) {
			reincarnation = new CfgReincarnation ();
			reincarnation.init (pair.Key, pair.Value);
			_playerReincarnationDic.Add (pair.Key, reincarnation);
		}
		// Looks up reincarnation levels 0 to count - 1, so the table must hold every level from 0
		// with no gap; with levels 0, 1 and 3, the lookup of 2 throws. Skills are appended in that
		// ascending order.
		for (int i = 0, count = levelDic.Count; i < count; i++) {
			allSkillList.AddRange (_playerReincarnationDic [i].playerSkillList);
		}
	}

	/// <summary>
	/// Picks the subclass from the row's type before parsing, so its onDataHandle override reads
	/// cfgstr in that type's format. Types without a subclass, such as boxes, packs and stones,
	/// load as plain CfgGood.
	/// </summary>
	private void loadGoods()
	{
		goodDic.Clear ();
		JsonData jsonData = JsonMapper.ToObject (loadJsonFromFile ("CfgGood"));
		int count = jsonData.Count;
		JsonData itemData = null;
		int type = 0;
		CfgGood good = null;
		for (int i = 0; i < count; i++) {
			itemData = jsonData [i];
			type = (int)itemData ["type"];
			if (type == CfgGood.TYPE_BUFF) {
				good = new CfgGoodBuff ();
			} else if (type == CfgGood.TYPE_GEMSTONE) {
				good = new CfgGemStone ();
			} else if (type == CfgGood.TYPE_IDENTIFY_SCROLL) {
				good = new CfgGoodIdentifyScroll ();
			} else if (type == CfgGood.TYPE_EXP) {
				good = new CfgGoodExp ();
			} else if (type == CfgGood.TYPE_SKILL) {
				good = new CfgGoodSkill ();
			} else if (type == CfgGood.TYPE_HANGUP) {
				good = new Assets.Scripts.model.itemobjs.CfgGoodHangingUp ();
			} else {
				good = new CfgGood ();
			}
			good.fromJson (itemData);
			// A duplicate id throws from Add.
			goodDic.Add (good.getIntKey (), good);
		}
	}

	private string loadJsonFromFile(string fileName)
	{
		// Reads '<name>_en.json' through VersionManager's base path and XOR-decodes it with EN_KEY
		// into JSON text.
		byte[] bytes = VersionManager.instance.ReadBytesFromFileByBasePath (fileName + "_en.json");
		return EncryptUtils.XOREncryptFromBytes (bytes, EN_KEY);
	}

	/// <summary>
	/// Static twin of loadJsonFromFile for callers that have no instance.
	/// </summary>
	public static string loadJson(string fileName)
	{
		byte[] bytes = VersionManager.instance.ReadBytesFromFileByBasePath (fileName + "_en.json");
		return EncryptUtils.XOREncryptFromBytes (bytes, EN_KEY);
	}

	/// <summary>
	/// Builds a two-level index: the main key comes from keyCreactor and the sub key from the row's
	/// getIntKey. T must implement CfgJsonData, otherwise the as cast gives null and fromJson
	/// throws. When dataHandler is given, a row it rejects is parsed and then skipped.
	/// </summary>
	public static void loadDicOfDicFromJsonArray<T>(JsonData arrayJsonData, Dictionary<int, Dictionary<int, T>> dic, DataKeyCreator<T> keyCreactor, object keyCreatorParams, DataHandler<T> dataHandler, object dataHandlerParams) where T : new()
	{
		int count = arrayJsonData.Count;
		int mainKey = 0;
		int subKey = 0;
		CfgJsonData jsonItem = null;
		Dictionary<int, T> subDic = null;
		for (int i = 0; i < count; i++) {
			T item = new T ();
			jsonItem = item as CfgJsonData;
			jsonItem.fromJson (arrayJsonData [i]);
			if (dataHandler != null && !dataHandler (item, dataHandlerParams)) {
				continue;
			}
			mainKey = keyCreactor (item, keyCreatorParams);
			subKey = jsonItem.getIntKey ();
			// The sub-dictionary for a main key is created on that key's first row.
			if (dic.ContainsKey (mainKey)) {
				subDic = dic [mainKey];
			} else {
				subDic = new Dictionary<int, T> ();
				dic.Add (mainKey, subDic);
			}
			// A repeated sub key under one main key throws ArgumentException.
			subDic.Add (subKey, item);
		}
	}

	/// <summary>
	/// Parses each array element into a new T and adds it under getIntKey. The same CfgJsonData
	/// requirement applies, and a duplicate key throws, leaving the dictionary partly filled.
	/// </summary>
	public static void loadIntKeyDictionaryFromJsonArray<T>(JsonData arrayJsonData, Dictionary<int, T> dic) where T : new()
	{
		for (int i = 0, count = arrayJsonData.Count; i < count; i++) {
			T item = new T ();
			CfgJsonData jsonItem = item as CfgJsonData;
			jsonItem.fromJson (arrayJsonData [i]);
			dic.Add (jsonItem.getIntKey (), item);
		}
	}

	/// <summary>
	/// Keeps file order and accepts duplicate keys, unlike the dictionary loaders.
	/// </summary>
	public static void loadListFromJsonArray<T>(JsonData arrayJsonData, List<T> list) where T : new()
	{
		for (int i = 0, count = arrayJsonData.Count; i < count; i++) {
			T item = new T ();
			(item as CfgJsonData).fromJson (arrayJsonData [i]);
			list.Add (item);
		}
	}

	/// <summary>
	/// Appends the values in the dictionary's enumeration order and does not clear the list first.
	/// </summary>
	private void dictionary2List<T>(Dictionary<int, T> dic, List<T> list)
	{
		foreach (KeyValuePair<int, T> pair in dic) {
			list.Add (pair.Value);
		}
	}

	/// <summary>
	/// Indexes an already parsed list by getIntKey; a duplicate id throws.
	/// </summary>
	private void list2Dictionary<T>(List<T> list, Dictionary<int, T> dic) where T : CfgJsonData
	{
		for (int i = 0, count = list.Count; i < count; i++) {
			T item = list [i];
			dic.Add (item.getIntKey (), item);
		}
	}

	public void init()
	{
	}

	/// <summary>
	/// Skill function of type 3. parse reads ary[1] to ary[5] as attribute id, add type, value,
	/// target and duration; ary[0] is the type, which CfgSkill reads. '3|5|0|20|1|3' lowers
	/// attribute 5 by 20, as a percentage since addType is 0, on every target since target 1 is
	/// above 0, with duration 3.
	/// </summary>
	public class CfgFuncDebuff:CfgFunc
	{
		public int attriId;
		public int addType;
		public int addValue;
		public int target;
		public int duration;

		/// <summary>
		/// Description parts taken from the skill's addedDesc: [0] is the data text, [1] is '1'
		/// when the data is a percentage, [2] is the duration text. A shorter array makes the
		/// getters throw.
		/// </summary>
		private string[] funcAddedDescAry;

		public CfgFuncDebuff()
		{
		}

		public override void parse (string[] ary, string[] funcAddedDescAry)
		{
			attriId = int.Parse (ary [1]);
			addType = int.Parse (ary [2]);
			addValue = int.Parse (ary [3]);
			target = int.Parse (ary [4]);
			duration = int.Parse (ary [5]);
			this.funcAddedDescAry = funcAddedDescAry;
		}

		public override string getDataAddedDesc ()
		{
			return funcAddedDescAry [0];
		}

		public override bool isDataPercent ()
		{
			return 1 == int.Parse (funcAddedDescAry [1]);
		}

		public override string getDurationAddedDesc ()
		{
			return funcAddedDescAry [2];
		}

		/// <summary>
		/// Registers two attribute objects under composite keys: skillId * 10000 + pos * 100 + 2
		/// for the duration and + 1 for the added value. For skill 12 at position 1 these are
		/// 120102 and 120101. initFunc sets skillId and pos before calling this, and loadHeroAttri
		/// must already have run for getCfgHeroAttri to find attriId.
		/// </summary>
		public override void onPostInit ()
		{
			int key = 0;
			key = skillId * DATA_BASE + pos * 100 + 2;
			SkillDurationAddedAttri durationAttri = new SkillDurationAddedAttri ();
			durationAttri.cfgSkill = cfgSkill;
			durationAttri.cfgFunc = this;
			durationAttri.cfgHeroAttri = GameManager.instance.cfgManager.getCfgHeroAttri (attriId);
			durationAttri.pos = pos;
            GameManager.instance.cfgManager.addHero2AllAttriDic (key, durationAttri);

			key = skillId * DATA_BASE + pos * 100 + 1;
			SkillBuffOrDebuffAddedAttri attri = new SkillBuffOrDebuffAddedAttri ();
			attri.cfgSkill = cfgSkill;
			attri.cfgFunc = this;
			attri.cfgHeroAttri = GameManager.instance.cfgManager.getCfgHeroAttri (attriId);
			attri.pos = pos;
			attri.isPercentAdded = isPercent;
            GameManager.instance.cfgManager.addHero2AllAttriDic (key, attri);
		}

		/// <summary>
		/// Any positive target hits the whole group; 0 or below picks a single unit.
		/// </summary>
		public bool isAll
		{
			get {
				return target > 0; 
			}
		}

		/// <summary>
		/// addType 0 means a percentage; any other value means a flat amount.
		/// </summary>
		public bool isPercent {
			get {
				return 0 == addType;
			}
		}

		/// <summary>
		/// Returns a fresh instance so each skill position has its own fields; the prototype in
		/// cfgFuncHandlerDic itself is never parsed.
		/// </summary>
		public override CfgFunc createFunc ()
		{
			return new CfgFuncDebuff ();
		}

		/// <summary>
		/// A group debuff returns null; a single debuff returns whatever unit debuffSingle chose.
		/// </summary>
		public override BattleItemLogic release (BattleItemLogic itemLogic)
		{
			if (isAll) {
				itemLogic.debuffGroup (attriId, isPercent, addValue, duration,skillId,pos);
				return null;
			}
			BattleItemLogic target = itemLogic.debuffSingle (attriId, isPercent, addValue, duration,skillId,pos);
			return target;
		}
	}
	/// <summary>
	/// Skill function of type 2, parsed from the same six fields as the debuff. It differs in
	/// release, which targets the caster's side and passes _isClear along.
	/// </summary>
	public class CfgFuncBuff:CfgFunc
	{
		public int attriId;
		public int addType;
		public int addValue;
		public int target;
		public int duration;

		private string[] funcAddedDescAry;

		public CfgFuncBuff()
		{
		}

		public override void parse (string[] ary, string[] funcAddedDescAry)
		{
			attriId = int.Parse (ary [1]);
			addType = int.Parse (ary [2]);
			addValue = int.Parse (ary [3]);
			target = int.Parse (ary [4]);
			duration = int.Parse (ary [5]);
			this.funcAddedDescAry = funcAddedDescAry;
		}

		public override string getDataAddedDesc ()
		{
			return funcAddedDescAry [0];
		}

		public override bool isDataPercent ()
		{
			return 1 == int.Parse (funcAddedDescAry [1]);
		}

		public override string getDurationAddedDesc ()
		{
			return funcAddedDescAry [2];
		}

		/// <summary>
		/// Registers the same two keys as the debuff version: the key ending in 2 for duration and
		/// the one ending in 1 for the added value.
		/// </summary>
		public override void onPostInit ()
		{
			LogManager.instance.Log("onPostInit attriId:" + attriId);
			int key = 0;
			key = skillId * DATA_BASE + pos * 100 + 2;
			SkillDurationAddedAttri durationAttri = new SkillDurationAddedAttri ();
			durationAttri.cfgSkill = cfgSkill;
			durationAttri.cfgFunc = this;
			durationAttri.pos = pos;
			durationAttri.cfgHeroAttri = GameManager.instance.cfgManager.getCfgHeroAttri (attriId);
            GameManager.instance.cfgManager.addHero2AllAttriDic (key, durationAttri);

			key = skillId * DATA_BASE + pos * 100 + 1;
			SkillBuffOrDebuffAddedAttri attri = new SkillBuffOrDebuffAddedAttri ();
			attri.cfgSkill = cfgSkill;
			attri.cfgFunc = this;
			attri.cfgHeroAttri = GameManager.instance.cfgManager.getCfgHeroAttri (attriId);
			attri.pos = pos;
			attri.isPercentAdded = isPercent;
            GameManager.instance.cfgManager.addHero2AllAttriDic (key, attri);
		}

		public bool isAll
		{
			get {
				return target > 0; 
			}
		}

		public bool isPercent {
			get {
				return 0 == addType;
			}
		}

		public override CfgFunc createFunc ()
		{
			return new CfgFuncBuff ();
		}

		/// <summary>
		/// A group buff returns null. Otherwise the buff lands on the caster, which is returned.
		/// _isClear stays true unless setIsClear changed it.
		/// </summary>
		public override BattleItemLogic release (BattleItemLogic itemLogic)
		{
			if (isAll) {
				itemLogic.buffGroup (attriId, isPercent, addValue, duration,_isClear,skillId,pos);
				return null;
			}
			itemLogic.buffSelf (attriId, isPercent, addValue, duration,_isClear,skillId,pos);
			return itemLogic;
		}
	}
	/// <summary>
	/// Skill function of type 1: '1|150|0|2' parses to percent 150, target 0 (a single unit,
	/// because isAll needs a value above 0) and duration 2.
	/// </summary>
	public class CfgFuncDamage:CfgFunc
	{
		public int percent;
		public int target;
		public int duration;

		private string[] funcAddedDescAry;

		public CfgFuncDamage()
		{
		}

		public bool isAll
		{
			get {
				return target > 0; 
			}
		}

		/// <summary>
		/// Reads only three fields after the type, so any extra fields are ignored.
		/// </summary>
		public override void parse (string[] ary, string[] funcAddedDescAry)
		{
			percent = int.Parse (ary [1]);
			target = int.Parse (ary [2]);
			duration = int.Parse (ary [3]);
			this.funcAddedDescAry = funcAddedDescAry;
		}

		public override string getDataAddedDesc ()
		{
			return funcAddedDescAry [0];
		}

		public override bool isDataPercent ()
		{
			return 1 == int.Parse (funcAddedDescAry [1]);
		}

		public override string getDurationAddedDesc ()
		{
			return funcAddedDescAry [2];
		}

		/// <summary>
		/// Registers the damage bonus under the key ending in 1 and the damage-after-HP-reduce
		/// attribute under the key ending in 4: skill 7 at position 1 gives 70101 and 70104.
		/// </summary>
		public override void onPostInit ()
		{
			int key = 0;
			key =  skillId * DATA_BASE + pos * 100 + 1;
			SkillDamageAddedAttri attri = new SkillDamageAddedAttri ();
			attri.cfgSkill = cfgSkill;
			attri.cfgFunc = this;
			attri.pos = pos;
            GameManager.instance.cfgManager.addHero2AllAttriDic (key, attri);

			key = skillId * DATA_BASE + pos * 100 + 4;
			SkillDamageAddedAfterReduceHp afterHp = new SkillDamageAddedAfterReduceHp ();
			afterHp.cfgSkill = cfgSkill;
			afterHp.cfgFunc = this;
			afterHp.pos = pos;
            GameManager.instance.cfgManager.addHero2AllAttriDic (key, afterHp);
		}

		public override CfgFunc createFunc ()
		{
			return new CfgFuncDamage ();
		}

		/// <summary>
		/// Group damage returns null; single damage returns the unit that attackSingleDamageFunc
		/// hit.
		/// </summary>
		public override BattleItemLogic release (BattleItemLogic itemLogic)
		{
			if (isAll) {
				itemLogic.attackGroupDamageFunc (percent, duration,skillId,pos);
				return null;
			}
			BattleItemLogic target = itemLogic.attackSingleDamageFunc (percent, duration,skillId,pos);
			return target;
		}
	}

	/// <summary>
	/// Base for skill functions. CfgSkill keeps one instance per type only as a prototype.
	/// createFunc makes a fresh object, parse fills its fields, and initFunc binds it to its skill
	/// and position and then calls onPostInit. The base versions do nothing and return empty text,
	/// false or null.
	/// </summary>
	public class CfgFunc
	{
		public int funcId;
		protected int skillId;
		protected int pos;
		protected string name;
		protected CfgSkill cfgSkill;
		/// <summary>
		/// CfgFuncBuff passes this to buffGroup and buffSelf; only setIsClear changes it.
		/// </summary>
		protected bool _isClear = true;

		public CfgFunc(){}

		public virtual void parse(string[] funcCfgAry,string[] funcAddedDescAry){
		}

		public virtual string getDataAddedDesc()
		{
			return string.Empty;
		}

		public virtual bool isDataPercent()
		{
			return false;
		}

		public virtual string getDurationAddedDesc()
		{
			return string.Empty;
		}

		public virtual void onPostInit()
		{
			
		}

		/// <summary>
		/// The fields are assigned before onPostInit runs, because the overrides build their
		/// attribute keys from skillId and pos.
		/// </summary>
		public void initFunc(int skillId,int pos,string name,CfgSkill cfgSkill)
		{
			this.skillId = skillId;
			this.pos = pos;
			this.name = name;
			this.cfgSkill = cfgSkill;
			onPostInit ();
		}

		public virtual CfgFunc createFunc()
		{
			return null;
		}

		public virtual BattleItemLogic release(BattleItemLogic itemLogic)
		{
			return null;
		}

		public void setIsClear(bool value)
		{
			_isClear = value;
		}
	}

	/// <summary>
	/// 释放技能
	/// </summary>
	public class CfgSkillRelease
	{
		/// <summary>
		/// Skill id and trigger rate in percent, as releaseTypeDesc shows. releaseType 1 (passive)
		/// is the default and is also what CfgBattleItem sets.
		/// </summary>
		public int cfgSkillId;
		public int rate;
		public int releaseType = 1;

		public CfgSkillRelease()
		{
		}

		/// <summary>
		/// Only releaseType 0 counts as click-use; every other value is passive.
		/// </summary>
		public bool isClickUse
		{
			get {
				//0是主动 1是被动
				return 0 == releaseType;
			}
		}

		public string releaseTypeDesc
		{
			get {
				if (isClickUse) {
					return "主动";
				}
				// A passive skill with rate 30 shows its trigger chance as 30%.
				return "被动  触发几率 "+rate+"%";
			}
		}
	}

	/// <summary>
	/// One skill row. fromJson copies the columns and calls onDataHandle, which turns cfgstr into
	/// CfgFunc objects and registers the skill's attribute entries with the manager.
	/// </summary>
	public class CfgSkill:CfgJsonData
	{
		public int id;
		public int cd;
		public string name;
		public string cfgstr;
		public string desc;
		public string image;
		public int skillEffectId;
		public int skillEffectTarget;
		public int skillEffectScale;
		public int skillType;

		public string addedDesc;

		/// <summary>
		/// CfgPlayerLevel.fromJson sets this to the player level whose row unlocks the skill; it
		/// stays 0 if no row names the skill.
		/// </summary>
		public int outPlayerUnlockLevel;

		public List<CfgFunc> funcList = new List<CfgFunc> ();

		/// <summary>
		/// One prototype per function type, shared by all skills and created on first use.
		/// </summary>
		static Dictionary<int, CfgFunc> cfgFuncHandlerDic = null;


		public CfgSkill()
		{
		}

		/// <summary>
		/// skillEffectTarget 1 means all targets and 2 means all friends; other values match
		/// neither property.
		/// </summary>
		public bool isSkillEffectTargetAll
		{
			get {
				return 1 == skillEffectTarget;
			}
		}

		public bool isSkillEffectFriendAll{
			get {
				return 2 == skillEffectTarget; 
			}
		}

		public string skillTypeDesc
		{
			get {
                // skillType 1 and 2 have their own names; any other value, including 0, falls
                // through to the third.
                if (skillType == 1)
                {
                    return "伤害";
                }
                else if (skillType == 2)
                {
                    return "防守";
                }
                else
                {
                    return "怒气";
                }
			}
		}

		public string showName{
			get {
				return "[" + name + "]";
			}
		}

        /// <summary>
        /// 创建技能配置数据对象
        /// </summary>
        /// <param name="funcCfgStr">技能配置数据字符串</param>
        /// <param name="pos">ID</param>
        /// <param name="funcAddedDesc">技能伤害描述字符串</param>
        public void createCfgFunc(string funcCfgStr,int pos,string funcAddedDesc)
		{
			// Filled once, with type 1 for damage, 2 for buff and 3 for debuff.
			if (cfgFuncHandlerDic == null) {
				cfgFuncHandlerDic = new Dictionary<int, CfgFunc> ();
				//1-伤害，2-buff、3-debuff、
				cfgFuncHandlerDic.Add (1, new CfgFuncDamage ());
				cfgFuncHandlerDic.Add (2, new CfgFuncBuff ());
				cfgFuncHandlerDic.Add (3, new CfgFuncDebuff ());
			}
            // 拆分配置数据字符串 字符串格式 1|10
            string[] funcCfgAry = funcCfgStr.Split('|');
            // 拆分技能伤害描述字符串
            string[] funcAddedDescAry = funcAddedDesc.Split('|');
            // 取功能类型 伤害=1 增益=2 减益=3
            int type = int.Parse(funcCfgAry[0]);
			// An unregistered type is logged as an error and adds nothing to funcList; the
			// positions of later entries do not shift.
			if (cfgFuncHandlerDic.ContainsKey (type)) {
				//获取buff  debuff 技能的实例类型
				CfgFunc baseFunc = cfgFuncHandlerDic[type];
                //创建 增益 减益类型
                CfgFunc func = baseFunc.createFunc();
                //技能类型
                func.funcId = type;
                 //获取技能相应属性
                func.parse(funcCfgAry, funcAddedDescAry);
                // skill.id为技能ID pos == 1、2、3 为技能在技能表的配置副数据
                func.initFunc(id,pos,name,this);
                //添加到数据列表
                funcList.Add(func);
                 //调试
                if (id == 7)
                {
                    LogManager.instance.Log("funcId:" + type);
                }
            }
            else
            {
				UnityEngine.Debug.LogError("没有注册类型为：" + type + "的功能");
			}
		}

        /// <summary>
        /// 获取技能相关数据并创建技能对象
        /// </summary>
		public void onDataHandle()
        {
            //清空技能数据
            funcList.Clear();
            //创建一个由@分隔的数组
            string[] funcCfgAryList = cfgstr.Split('@');
            //技能伤害百分比数组
            string[] funcAddedDescAryList = addedDesc.Split('@');

            //循环读取每个技能相应数据
            for (int i = 0, count= funcCfgAryList.Length; i < count; i++) {
                // pos is one-based. addedDesc must split into at least as many '@' parts as
                // cfgstr, or the index throws; for example, cfgstr 'A@B' needs an addedDesc with
                // two parts.
                createCfgFunc(funcCfgAryList[i], i + 1, funcAddedDescAryList[i]);
            }
			// The cooldown attribute key uses type 3 with no position: skill 12 gives 120003.
			SkillCdAddedAttri attri = new SkillCdAddedAttri ();
			attri.cfgSkill = this;
			int key = id * DATA_BASE +  3;
            GameManager.instance.cfgManager.addHero2AllAttriDic (key, attri);
		}

        /// <summary>
        /// 读取技能表句json数据
        /// </summary>
        /// <param name="data"></param>
		public void fromJson(JsonData data)
		{
			id = (int)data ["id"];
			cd = (int)data ["cd"];
			name = (string)data ["name"];
			//伤害配置数据
			cfgstr = (string)data ["cfgstr"];
			desc = (string)data ["desc"];
			image = (string)data ["image"];
			skillEffectId = (int)data ["skillEffectId"];
			skillEffectTarget = (int)data ["skillEffectTarget"];
			skillEffectScale = (int)data ["skillEffectScale"];
			skillType = (int)data ["skillType"];
			addedDesc = (string)data ["addedDesc"];
			// Runs after all columns are read, because onDataHandle needs id, name, cfgstr and
			// addedDesc.
			onDataHandle ();
		}

        /// <summary>
        /// 技能图标 灰色可用
        /// </summary>
		public Sprite imageGraySprite
		{
			get { 
				// Both icons come from armors.bundle; the gray one adds suffix 1 to the image name
				// and the normal one adds suffix 4.
				return AssetsManager.instance.getSprite("armors.bundle","assets/images/skills/" + image + "1.png");
			}
		}
        public Sprite imageSprite
        {
            get
            {
                return AssetsManager.instance.getSprite("armors.bundle", "assets/images/skills/" + image + "4.png");
            }
        }
		public int getIntKey()
		{
			return id;
		}
	}

    /// <summary>
    /// 玩家等级配置
    /// </summary>
	[Serializable]
    public class CfgPlayerLevel : CfgJsonData
    {
        public int level;//角色等级
        public int reincarnation_level;//转生等级
        public long toNextLvExp;//达到下一级需要的经验
        public int ap;//攻击
        public int dp;//防御
        public int hp;//生命
        public int sp;//攻击速度
        public int crit_rate;//暴击率
        public int crit_factor;//暴击伤害
        public int unlockSkillId;//解锁的技能Id
        public string skill_info;
        /// <summary>
        /// Not set by fromJson.
        /// </summary>
        public long totalExp;
        public int skillType;
        public int skillRate;

        public CfgPlayerLevel()
        {
        }

        /// <summary>
        /// 解析json数据对象
        /// </summary>
        /// <param name="data"></param>
        public void fromJson(JsonData data)
        {
            level = (int)data["level"];
            reincarnation_level = (int)data["reincarnation_level"];
            // Read through its string form and long.Parse, so a value beyond int range still
            // parses into the long.
            toNextLvExp = long.Parse(string.Empty + data["toNextLvExp"]);
            ap = (int)data["ap"];
            dp = (int)data["dp"];
            hp = (int)data["hp"];
            sp = (int)data["sp"];
            crit_rate = (int)data["crit_rate"];
            crit_factor = (int)data["crit_factor"];
            unlockSkillId = (int)data["unlockSkillId"];
            skill_info = (string)data["skill_info"];

            // 分割
            if (unlockSkillId > 0)
            {
                // skill_info is read only for rows that unlock a skill, as 'type|rate': '1|30'
                // gives skillType 1 and skillRate 30.
                string[] skillArr = skill_info.Split('|');
                skillType = int.Parse(skillArr[0]);
                skillRate = int.Parse(skillArr[1]);
            }


            // Marks the unlocked skill with this level. Skills must be loaded first, and getSkill
            // throws for an id that is not in skillDic.
            if (unlockSkillId > 0)
            {
                CfgSkill skill = GameManager.instance.cfgManager.getSkill(unlockSkillId);
                if (skill == null)
                {
                    LogManager.instance.Log("unlockSkillId:" + unlockSkillId +" 不存在");
                    return;
                }
                skill.outPlayerUnlockLevel = level;
            }
        }

        /// <summary>
        /// The level is unique only within one reincarnation level; loadPlayerLevel keys the outer
        /// dictionary by reincarnation_level.
        /// </summary>
        public int getIntKey()
        {
            return level;
        }
    }
	/// <summary>
	/// 战斗关卡数据
	/// </summary>
    [Serializable]
    public class CfgBattleLevel : CfgJsonData
    {
        public int id = 1;
        public int reincarnation_level;//转生等级
        public bool isBossLevel = false;//是否是Boss关
        public int bossId;
        public string npcIds = "1|2";//Npc
        public long exp = 30;//经验
        public int gold = 30;//金币
        public int thief_rate;
        public string success_drop = string.Empty;//配置的掉落
        public string thief_drop = string.Empty;
        public int time_limit = 0;
        public int thief_id = 0;
        CfgRandomResource _thiefDropResource;
        CfgRandomResource _randomResouece;

        public CfgBattleLevel()
        {

        }

        public void fromJson(JsonData data)
        {
            id = (int)data["id"];
            reincarnation_level = (int)data["reincarnation_level"];
            isBossLevel = 1 == (int)data["isBossLevel"];
            bossId = (int)data["bossId"];
            npcIds = (string)data["npcIds"];
            // exp is read as an int and widened into the long field.
            exp = (int)data["exp"];
            gold = (int)data["gold"];
            success_drop = (string)data["success_drop"];
            thief_drop = (string)data["thief_drop"];
            thief_rate = (int)data["thief_rate"];
            time_limit = (int)data["time_limit"];
            thief_id = (int)data["thief_id"];
            onDataHandle();
        }

        /// <summary>
        /// Computes level * 1000 + reincarnation_level, so level 5 at reincarnation 2 gives 5002.
        /// Reincarnation levels must stay below 1000 for keys to stay distinct.
        /// </summary>
        public static int CreateBattleLevelKey(int level, int reincarnation_level)
        {
            return level * 1000 + reincarnation_level;
        }

        /// <summary>
        /// Parsed from thief_drop on first read and cached; later changes to the string are not
        /// seen.
        /// </summary>
        public CfgRandomResource thiefDropResource
        {
            get
            {
                if (_thiefDropResource == null)
                {
                    _thiefDropResource = new CfgRandomResource();
                    _thiefDropResource.parse(thief_drop);
                }
                return _thiefDropResource;
            }
        }

        /// <summary>
        /// Parsed from success_drop on first read and cached, like thiefDropResource.
        /// </summary>
        public CfgRandomResource randomResource
        {
            get
            {
                if (_randomResouece == null)
                {
                    _randomResouece = new CfgRandomResource();
                    _randomResouece.parse(success_drop);
                }
                return _randomResouece;
            }
        }

        /// <summary>
        /// Hook for subclasses, called at the end of fromJson.
        /// </summary>
        protected virtual void onDataHandle()
		{
			
		}

		public int getIntKey()
		{
			return CreateBattleLevelKey (id, reincarnation_level);
		}
	}

	public class CfgThief:CfgJsonData
	{
		public int id;
		public string name = string.Empty;
		public int dp;
		public int hp;

		public CfgThief()
		{
		}

		public void fromJson(JsonData data)
		{
			id = (int)data ["id"];
			name = (string)data ["name"];
			dp = (int)data ["dp"];
			hp = (int)data ["hp"];
		}

		public int getIntKey()
		{
			return id;
		}
	}


	/// <summary>
	/// 基本角色属性
	/// </summary>
    [Serializable]
    public class CfgBattleItem : CfgJsonData
    {
        public int id = 1;
        public int ap = 200;//攻击
        public int dp = 10;//防御
        public int hp = 3000;//生命
        public int sp = 1500;//速度

        public int crit_rate;//暴击率
        public int crit_factor;//暴击伤害
        public string attris;//基本属性
        public string image = "monster_10001";
        public string name = "monster";
        public string skill_info;
        public List<CfgSkillRelease> skillList = new List<CfgSkillRelease>();

        public CfgBattleItem()
        {

        }

        /// <summary>
        /// 角色卡片资源名称
        /// </summary>
        public string npcCard{
			get {
				return "assets/images/npc/" + image + ".png";
			}
		}

        /// <summary>
        /// boss卡片资源名称
        /// </summary>
		public string bossCard{
			get {
				return "assets/images/boss/" + image + ".png";
			}
		}

        /// <summary>
        /// 解析json数据对象
        /// </summary>
        /// <param name="data"></param>
        public void fromJson(JsonData data)
        {
            id = (int)data["id"];
            ap = (int)data["ap"];
            dp = (int)data["dp"];
            hp = (int)data["hp"];
            sp = (int)data["sp"];
            name = (string)data["name"];
            image = (string)data["image"];
            crit_rate = (int)data["crit_rate"];
            crit_factor = (int)data["crit_factor"];
            attris = (string)data["attris"];
            skill_info = (string)data["skill_info"];
            skillList.Clear();
            // skill_info holds pairs as 'id|rate|id|rate'. '12|30|15|10' gives two passive
            // releases: skill 12 at 30 and skill 15 at 10. An odd trailing element is dropped by
            // the integer division, and blank text leaves skillList empty.
            if (!skill_info.Trim().Equals(string.Empty))
            {
                // 拆分技能字符串
                string[] skillArr = skill_info.Split('|');
                int skillNum = skillArr.Length / 2;
                int skillId = 0;
                int rate = 0;
                CfgSkillRelease cfgSkillRelease = null;
                for (int i = 0; i < skillNum; i++)
                {
                    skillId = int.Parse(skillArr[i * 2]);
                    rate = int.Parse(skillArr[i * 2 + 1]);
                    cfgSkillRelease = new CfgSkillRelease();
                    cfgSkillRelease.cfgSkillId = skillId;
                    cfgSkillRelease.releaseType = 1;
                    cfgSkillRelease.rate = rate;
                    skillList.Add(cfgSkillRelease);
                }
            }
            onDataHandle();
        }


        /// <summary>
        /// Built lazily by attriDic from attris, then cached.
        /// </summary>
        private Dictionary<int,int> _attriDic;

		/// <summary>
		/// 基本属性（除了Dp,hp，ap,sp之外）
		/// </summary>
		/// <value>The attri dic.</value>
		public Dictionary<int,int> attriDic
		{
			get
			{
				// attris is 'id,value|id,value', so '101,50|201,30' gives {101:50, 201:30}. A
				// repeated id throws, unlike CfgPet.str2Dic, which sums repeats.
				if (null == _attriDic) {
					_attriDic = new Dictionary<int, int> ();
					if (attris != null && false == attris.Trim().Equals(string.Empty)) {
						string[] tempAry = attris.Split ('|');
						int tempLen = tempAry.Length;
						string tempStr = null;
						for (int i = 0;i < tempLen;i++) {
							tempStr = tempAry [i];
							string[] tempAry2 = tempStr.Split (',');
							int key = int.Parse(tempAry2 [0]);
							int value = int.Parse(tempAry2 [1]);
							_attriDic.Add (key, value);
						}
					}
				}
				return _attriDic;
			}
		}

		/// <summary>
		/// 设置主角基本属性
		/// </summary>
		/// <param name="dic"></param>
		public void setBattleAttri(Dictionary<int,int> dic)
		{
            // dic must not already hold ids 1 to 6 or any id from attris, because Add throws on a
            // repeat. For the same reason, attris must not use ids 1 to 6.
            dic.Add(CfgHeroAttri.ATTRI_ATK_NORMAL, ap);
            dic.Add(CfgHeroAttri.ATTRI_DEF_NORMAL, dp);
            dic.Add(CfgHeroAttri.ATTRI_HP, hp);
            dic.Add(CfgHeroAttri.ATTRI_SPD, sp);
            dic.Add(CfgHeroAttri.ATTRI_CRIT_RATE, crit_rate);
            dic.Add(CfgHeroAttri.ATTRI_CRIT_DAMAGE, crit_factor);
            foreach (KeyValuePair<int, int> pair in attriDic)
                dic.Add(pair.Key, pair.Value);
		}

        /// <summary>
        /// 解析后的处理，默认为空
        /// </summary>
		protected virtual void onDataHandle()
		{
			
		}

		public int getIntKey()
		{
			return id;
		}
	}

    /// <summary>
    /// 装备配置数据
    /// </summary>
    [Serializable]
    public class CfgArmor : CfgJsonData
    {
        public int id;
        public int part;
        public string name = string.Empty;
        public string desc = string.Empty;
        public int sellGold;
        public string image = string.Empty;
        public int putOnLv;
        public int baseAttriId;
        public int baseAttriValue;
        public string addionalAttriIds = string.Empty;
        public string additionalAttriValues = string.Empty;
        public string specailAttriIds = string.Empty;
        public string specailAttriValues = string.Empty;
        public int cfg_armor_suit_id;

        public CfgArmor()
        {
            
        }

        public void fromJson(JsonData data)
        {
            id = (int)data["id"];
            part = (int)data["part"];
            // 装备名称
            name = (string)data["name"];
            desc = (string)data["desc"];
            sellGold = (int)data["sellGold"];
            image = (string)data["image"];
            putOnLv = (int)data["putOnLv"];
            baseAttriId = (int)data["baseAttriId"];
            baseAttriValue = (int)data["baseAttriValue"];
            addionalAttriIds = (string)data["addionalAttriIds"];
            additionalAttriValues = (string)data["additionalAttriValues"];
            specailAttriIds = (string)data["specailAttriIds"];
            specailAttriValues = (string)data["specailAttriValues"];
            cfg_armor_suit_id = (int)data["cfg_armor_suit_id"];
            // The split arrays are derived here, once all string columns have been read.
            onDataHandle();
        }

        public string[] addionalAttriIdAry;
        public string[] additionalAttriValueAry;
        public string[] specailAttriIdAry;
        public string[] specailAttriValueAry;

        /// <summary>
        /// 格式化装备数据 根据|分割成字符串数组
        /// </summary>
        /// <param name="cfgstr"></param>
        private string[] strToAry(string cfgstr)
        {
            // Null or blank text gives an empty array, so callers can loop without checking for
            // null.
            if (cfgstr == null || string.Empty == cfgstr.Trim())
            {
                return new string[0];
            }
            return cfgstr.Split('|');
        }

        /// <summary>
        /// 解析配置的装备属性字符串
        /// </summary>
        protected virtual void onDataHandle()
        {
            addionalAttriIdAry = strToAry(addionalAttriIds);
            additionalAttriValueAry = strToAry(additionalAttriValues);
            specailAttriIdAry = strToAry(specailAttriIds);
            specailAttriValueAry = strToAry(specailAttriValues);
        }

		/// <summary>
		/// 装备图片
		/// </summary>
        public Sprite imageSprite
        {
            get
            {
                return AssetsManager.instance.getSprite("armors.bundle", "assets/images/armors/" + image + ".png");
            }
        }

		public Sprite imageEmptySprite
		{
			get {
				return AssetsManager.instance.getSprite("armors.bundle", "assets/images/armors/part_" + part + ".png");
			}
		}

		public Sprite getImageGradeSprite(int grade)
		{
			// Grade 0 has no background and returns null; any other grade builds the file name
			// from '_0' followed by the grade number.
			if (0 == grade) {
				return null;
			}
			return AssetsManager.instance.getSprite("armors.bundle","assets/images/armors/zhuangbeibeijing_0"+grade+".png");
		}

		public int getIntKey()
		{
			return id;
		}
		public CfgArmorSuit cfgArmorSuit
		{
			get {
				// Null when cfg_armor_suit_id is 0 or below; otherwise the lookup goes to
				// GameManager's armor model.
				if (0 < cfg_armor_suit_id) {
					return GameManager.instance.armorModel.getCfgArmorSuit (cfg_armor_suit_id);
				}
				return null;
			}
		}

		public List<CfgArmor> suitArmorList
		{
			get {
				if (0 < cfg_armor_suit_id) {
					return GameManager.instance.armorModel.getCfgArmorSuitList (cfg_armor_suit_id);
				}
				return null;
			}
		}

		public List<CfgArmorSuitEffect> suitEffetList
		{
			get {
				if (0 < cfg_armor_suit_id) {
					return cfgArmorSuit.effectList;
				}
				return null;
			}
		}

		/// <summary>
		/// Part numbers that match the names in getPart.
		/// </summary>
		public const int PART_HEAD = 6;
		public const int PART_BODY = 5;
		public const int PART_WEAPON = 1;
		public const int PART_NECKLACE = 3;
		public const int PART_GLOVE = 2;
		public const int PART_RING = 4;
		/// <summary>
		/// 光翼
		/// </summary>
		public const int PART_WING = 7;
	}

	/// <summary>
	/// 装备品阶基础
	///100|深灰色|白|白|1|白|1|1.2|1|1.1
	///1|Rare|#DB6B89|100|白|1|白|1|1.2|1|1.1
	///2|Coral|#DE9D78|110|1~2|2~3|1|3|1|2.5|1.35|2.1
	///3|Ancient|#27A2A7|120|2~3|3~4|1~2|3~5|1|4|1.5|3.1
	///4|Sacred|#DB76EE|130|3~4|4~5|2|5~7|1~2|6|2|4.1
	///5|Legendary|#FFE336|140|4~5|4~5|2|6~8|2~3|8|3|8.1
	/// </summary>
	public class CfgArmorGrade : CfgJsonData
	{
		public int id;
		public string name;
		public string colors;
		public UnityEngine.Color unityColor = Color.black;
		public string baseAttriFactorRange;
		public int additionalAttriNum;
		public string additionalAttriFactorRange;
		public int specailAttriNum;
		public string specailAttriFactorRange;
		public int sellGoldFactor;
		public string[] baseAttriFactorAry;
		public string[] additionalAttriFactorAry;
		public string[] specailAttriFactorAry;
		public CfgArmorGrade()
		{
			
		}

		public void fromJson(JsonData data)
		{
			id = (int)data ["id"];
			name = (string)data ["name"];
			colors = (string)data ["colors"];
			baseAttriFactorRange = (string)data ["baseAttriFactorRange"];
			additionalAttriNum = (int)data ["additionalAttriNum"];
			additionalAttriFactorRange = (string)data ["additionalAttriFactorRange"];
			specailAttriNum = (int)data ["specailAttriNum"];
			specailAttriFactorRange = (string)data ["specailAttriFactorRange"];
			sellGoldFactor = (int)data ["sellGoldFactor"];
			// colors is read as an HTML color string such as '#27A2A7' into unityColor.
			ColorUtility.TryParseHtmlString (colors, out unityColor);
			// Each range column is split on '|' into its own array; the pieces stay strings.
			baseAttriFactorAry = baseAttriFactorRange.Split('|');
			additionalAttriFactorAry = additionalAttriFactorRange.Split ('|');
			specailAttriFactorAry = specailAttriFactorRange.Split ('|');
		}

		public int getIntKey()
		{
			return id;
		}
	}
		
	public class CfgGoodIdentifyScroll:CfgGood
	{
		public string[] rateAry;
		public int totalRate = 0;
		public int gradeNum = 0;
		public CfgGoodIdentifyScroll()
		{
		
		}

		protected override void onDataHandle ()
		{
			// cfgstr is comma separated with the grade count first, and the rates sit at indices
			// 2, 4, … up to 2 × count. '3,1,10,2,20,3,30' gives gradeNum 3 and totalRate 10 + 20 +
			// 30 = 60. totalRate is added to and never reset, so each object expects one call.
			rateAry = cfgstr.Split (',');
			gradeNum = int.Parse (rateAry [0]);
			for (int i = 0; i < gradeNum; i++) {
				totalRate += int.Parse (rateAry [i * 2 + 2]);  
			}
		}
	}

	/// <summary>
	/// 增加技能的道具
	/// </summary>
	public class CfgGoodSkill:CfgGood
	{
		public int skillId;
		/// <summary>
		/// 是否清除debuff
		/// </summary>
		public int isClear;

		public CfgGoodSkill()
		{
			
		}

		protected override void onDataHandle ()
		{
			// cfgstr is 'skillId|isClear', for example '8|1'.
			string[] cfgAry = cfgstr.Split ('|');
			skillId = int.Parse (cfgAry [0]);
			isClear = int.Parse (cfgAry [1]);
		}
	}

	public class CfgGoodExp:CfgGood
	{
		public int exp;

		public CfgGoodExp()
		{

		}

		protected override void onDataHandle ()
		{
			// cfgstr is the whole experience amount as a single integer.
			exp = int.Parse (cfgstr);
		}
	}

	public class CfgGoodBuff:CfgGood
	{
		public int attriId;
		public int attriAddedValue;

		public CfgGoodBuff()
		{

		}

		protected override void onDataHandle ()
		{
			// cfgstr is 'attriId|value': '7|15' gives attribute 7 plus 15.
			string[] cfgAry = cfgstr.Split ('|');
			attriId = int.Parse (cfgAry [0]);
			attriAddedValue = int.Parse (cfgAry [1]);
		}
	}


	public class CfgGemStone:CfgGood
	{
		public int attriId;
		public int attriAddedValue;

		public CfgGemStone()
		{

		}

		public string attriAddedDesc
		{
			get {
				// Takes the attribute name from heroAttriDic: attribute 1 with value 50 shows '攻击
				// +50'.
				CfgHeroAttri heroAttri = GameManager.instance.cfgManager.getCfgHeroAttri (attriId);
				return heroAttri.name + " +" + attriAddedValue;
			}
		}

		protected override void onDataHandle ()
		{
            
			// Same 'attriId|value' format as CfgGoodBuff.
			string[] cfgAry = cfgstr.Split ('|');
            attriId = int.Parse (cfgAry [0]);
			attriAddedValue = int.Parse (cfgAry [1]);
		}
	}

	/// <summary>
	/// 物品信息
	/// </summary>
    [Serializable]
    public class CfgGood : CfgJsonData
    {
        /// <summary>
        /// Type codes that loadGoods uses to pick a subclass. BOX, PACK, UPGRADE_STONE and
        /// STRONG_STONE have none and load as CfgGood.
        /// </summary>
        public const int TYPE_GEMSTONE = 1;
        public const int TYPE_BOX = 2;
        public const int TYPE_BUFF = 3;
        public const int TYPE_PACK = 4;
        public const int TYPE_UPGRADE_STONE = 5;
        public const int TYPE_STRONG_STONE = 6;
        public const int TYPE_IDENTIFY_SCROLL = 7;
        public const int TYPE_EXP = 8;
        public const int TYPE_SKILL = 9;
        public const int TYPE_HANGUP = 10;

        public const int UPGRADE_STONE_ID = 90400;
        public const int STRONG_STONE_ID = 90700;
        public int id = 1;
        public int type = TYPE_GEMSTONE;
        public string name = string.Empty;
        public string desc = string.Empty;
        public string cfgstr = string.Empty;
        public string image;
        public int sellGold = 10;
        public int composeNum = 2;
        public int composeCfgGoodId = 1;
        CfgRandomResource _randomResouece;

        public CfgGood()
        {
            
        }

        public void fromJson(JsonData data)
        {
            id = (int)data ["id"];
            type = (int)data ["type"];
            name = (string)data ["name"];
            desc = (string)data ["desc"];
            cfgstr = (string)data ["cfgstr"];
            image = (string)data ["image"];
            sellGold = (int)data ["sellGold"];
            composeNum = (int)data ["composeNum"];
            composeCfgGoodId = (int)data ["composeCfgGoodId"];
            // Subclass parsing of cfgstr runs in onDataHandle, after every base field is set.
            onDataHandle();
        }

        protected virtual void onDataHandle()
        {
        }

		public int getIntKey()
		{
			return id;
		}

		public CfgGood composeGood
		{
			get {
				// Looks up composeCfgGoodId on every read; a missing id returns null after a log
				// line.
				return GameManager.instance.cfgManager.getGood (composeCfgGoodId);
			}
		}

		public Sprite imageSprite
		{
			get {
				return AssetsManager.instance.getSprite("goods.bundle","assets/images/goods/"+image+".png");
			}
		}

		public CfgRandomResource randomResource
		{
			get {
				// Parses cfgstr in CfgRandomResource format on first read and caches the result.
				if (_randomResouece == null) {
					_randomResouece = new CfgRandomResource ();
					_randomResouece.parse (cfgstr);
				}
				return _randomResouece;
			}
		}
	}

	public class CfgPet:CfgJsonData
	{
		public int id;
		public string name;
		public string desc;
		public string star_cfg_str;
		public string image;
		public string image_fragment;
		public int percent;
		public int money;
		public int firstPay;
		public int totalPay;
		public int user_level;
		public int fragmentGold;
		public string additionAttri1;
		public string additionAttri2;
		public string additionAttri3;
		public string additionAttri4;
		public string specailAttri1;
		public string specailAttri2;
		public string specailAttri3;
		public string specailAttri4;
		public string additionAttri1Desc;
		public string additionAttri2Desc;
		public string additionAttri3Desc;
		public string additionAttri4Desc;
		public string specailAttri1Desc;
		public string specailAttri2Desc;
		public string specailAttri3Desc;
		public string specailAttri4Desc;

		/// <summary>
		/// Non-blank description texts in column order, filled by onDataHandle.
		/// </summary>
		public List<string> addtionList = new List<string> ();
		public List<string> specailList = new List<string> ();

		/// <summary>
		/// Maps a star number, starting at 1, to the value at that position in star_cfg_str.
		/// </summary>
		public Dictionary<int,int> starDic = new Dictionary<int, int> ();

		Dictionary<int,int> _addition1Dic;
		Dictionary<int,int> _addition2Dic;
		Dictionary<int,int> _addition3Dic;
		Dictionary<int,int> _addition4Dic;
		Dictionary<int,int> _specail1Dic;
		Dictionary<int,int> _specail2Dic;
		Dictionary<int,int> _specail3Dic;
		Dictionary<int,int> _specail4Dic;

		/// <summary>
		/// The four addition dictionaries in order 1 to 4, built on the first read of
		/// additionDicList.
		/// </summary>
		List<Dictionary<int,int>> _additionDicList;

		public CfgPet()
		{
			
		}

		public List<Dictionary<int,int>> additionDicList
		{
			get {
				if (_additionDicList == null) {
					_additionDicList = new List<Dictionary<int, int>> ();
					_additionDicList.Add (addition1Dic);
					_additionDicList.Add (addition2Dic);
					_additionDicList.Add (addition3Dic);
					_additionDicList.Add (addition4Dic);
				}
				return _additionDicList;
			}
		}

		public Dictionary<int,int> addition1Dic
		{
			get {
				// Each attribute dictionary is parsed from its column on first read and then
				// cached.
				if (_addition1Dic == null) {
					_addition1Dic = str2Dic (additionAttri1);
				}
				return _addition1Dic;
			}
		}

		public Dictionary<int,int> addition2Dic
		{
			get {
				if (_addition2Dic == null) {
					_addition2Dic = str2Dic (additionAttri2);
				}
				return _addition2Dic;
			}
		}

		public Dictionary<int,int> addition3Dic
		{
			get {
				if (_addition3Dic == null) {
					_addition3Dic = str2Dic (additionAttri3);
				}
				return _addition3Dic;
			}
		}

		public Dictionary<int,int> addition4Dic
		{
			get {
				if (_addition4Dic == null) {
					_addition4Dic = str2Dic (additionAttri4);
				}
				return _addition4Dic;
			}
		}

		public Dictionary<int,int> specail1Dic
		{
			get {
				if (_specail1Dic == null) {
					_specail1Dic = str2Dic (specailAttri1);
				}
				return _specail1Dic;
			}
		}

		public Dictionary<int,int> specail2Dic
		{
			get {
				if (_specail2Dic == null) {
					_specail2Dic = str2Dic (specailAttri2);
				}
				return _specail2Dic;
			}
		}

		public Dictionary<int,int> specail3Dic
		{
			get {
				if (_specail3Dic == null) {
					_specail3Dic = str2Dic (specailAttri3);
				}
				return _specail3Dic;
			}
		}

		public Dictionary<int,int> specail4Dic
		{
			get {
				if (_specail4Dic == null) {
					_specail4Dic = str2Dic (specailAttri4);
				}
				return _specail4Dic;
			}
		}

		/// <summary>
		/// Parses 'id,value|id,value' and sums repeated ids: '1,10|1,5|3,20' gives {1:15, 3:20}.
		/// Null or blank text gives an empty dictionary, and a pair without a comma throws.
		/// </summary>
		Dictionary<int,int> str2Dic(string cfgstr)
		{
			Dictionary<int,int> dic = new Dictionary<int, int> ();
			if (cfgstr == null || string.Empty == cfgstr.Trim()) {
				return dic;
			}
			string[] tempAry = cfgstr.Split ('|');
			int tempLen = tempAry.Length;
			string tempStr = null;
			string[] tempAry2 = null;
			for (int i = 0;i < tempLen;i++) {
				tempStr = tempAry [i];
				tempAry2 = tempStr.Split (',');
				int key = int.Parse(tempAry2 [0]);
				int value = int.Parse(tempAry2 [1]);
				if (dic.ContainsKey (key)) {
					dic [key] += value;
				} else {
					dic.Add (key, value);
				}
			}
			return dic;
		}

		public Sprite imageSprite
		{
			get {
				return AssetsManager.instance.getSprite ("npc.bundle", "assets/images/pet/" + image + ".png");
			}
		}

		public Sprite imageFragmentSprite
		{
			get {
				return AssetsManager.instance.getSprite ("goods.bundle", "assets/images/goods/" + image_fragment + ".png");
			}
		}

		public string pecentDesc
		{
			get {
				// percent is in ten-thousandths, so 5000 × 0.0001 × 100 shows as about 50%.
				return "拥有主角" + percent * DATA_RATE_FACTOR * 100 + "%的伤害";
			}
		}

		public string gainCondition
		{
			get {
				// Joins every condition whose threshold is positive; with none, the result is
				// empty.
				StringBuilder builder = new StringBuilder ();
				if (firstPay > 0) {
					builder.Append("首次充值" + firstPay +"元或者以上即可获得 ");
				}
				if (totalPay > 0) {
					builder.Append("累计充值" + totalPay + "元或者以上即可获得 ");
				}
				if (user_level > 0) {
					builder.Append("玩家等级" + user_level +"级或者以上即可获得 ");
				}
				return builder.ToString();
			}
		}

		public bool canGainByMoney
		{
			get {
				return money > 0;
			}
		}

		public void fromJson(JsonData data)
		{
			id = (int)data ["id"];
			name = (string)data ["name"];
			desc = (string)data ["desc"];
			star_cfg_str = (string)data ["star_cfg_str"];
			image = (string)data ["image"];
			image_fragment = (string)data ["image_fragment"];
			percent = (int)data ["percent"];
			money = (int)data ["money"];
			firstPay = (int)data ["firstPay"];
			totalPay = (int)data ["totalPay"];
			user_level = (int)data ["user_level"];
			fragmentGold = (int)data ["fragmentGold"];
			additionAttri1 = (string)data ["additionAttri1"];
			additionAttri2 = (string)data ["additionAttri2"];
			additionAttri3 = (string)data ["additionAttri3"];
			additionAttri4 = (string)data ["additionAttri4"];
			specailAttri1 = (string)data ["specailAttri1"];
			specailAttri2 = (string)data ["specailAttri2"];
			specailAttri3 = (string)data ["specailAttri3"];
			specailAttri4 = (string)data ["specailAttri4"];
			additionAttri1Desc = (string)data ["additionAttri1Desc"];
			additionAttri2Desc = (string)data ["additionAttri2Desc"];
			additionAttri3Desc = (string)data ["additionAttri3Desc"];
			additionAttri4Desc = (string)data ["additionAttri4Desc"];
			specailAttri1Desc = (string)data ["specailAttri1Desc"];
			specailAttri2Desc = (string)data ["specailAttri2Desc"];
			specailAttri3Desc = (string)data ["specailAttri3Desc"];
			specailAttri4Desc = (string)data ["specailAttri4Desc"];
			onDataHandle ();
		}

		/// <summary>
		/// Appends to the lists and to starDic without clearing them, so each instance expects one
		/// fromJson call; a second call would throw on starDic.Add.
		/// </summary>
		private void onDataHandle()
		{
			addDescToList(additionAttri1Desc,addtionList);
			addDescToList(additionAttri2Desc,addtionList);
			addDescToList(additionAttri3Desc,addtionList);
			addDescToList(additionAttri4Desc,addtionList);

			addDescToList(specailAttri1Desc,specailList);
			addDescToList(specailAttri2Desc,specailList);
			addDescToList(specailAttri3Desc,specailList);
			addDescToList(specailAttri4Desc,specailList);

			string[] tempStarCfgAry = star_cfg_str.Split ('|');
			int tempLen = tempStarCfgAry.Length;
			// star_cfg_str '10|20|30' gives {1:10, 2:20, 3:30}. An empty string splits into one
			// empty piece, and int.Parse then throws.
			for (int i = 1; i <= tempLen; i++) {
				starDic.Add (i, int.Parse(tempStarCfgAry [i - 1]));
			}
		}

		private void addDescToList(string desc,List<string> list)
		{
			if (desc == null || string.Empty == desc.Trim()) {
				return;
			}
			list.Add (desc);
		}

		public int getIntKey()
		{
			return id;
		}
	}

	/// <summary>
	/// loadGlobalSetting builds these directly from shop_charge instead of calling fromJson.
	/// </summary>
	public class CfgShopCharge:CfgJsonData
	{
		public int id;
		public int num;
		public int price;
		public int bonus;

		public CfgShopCharge()
		{

		}

		public void fromJson(JsonData data)
		{
			id = (int)data ["id"];
			num = (int)data ["num"];
			price = (int)data ["price"];
			bonus = (int)data ["bonus"];
		}

		public int getIntKey()
		{
			return id;
		}
	}

	public class CfgShopGold:CfgJsonData
	{
		public int id;
		public int num;
		public int price;
		public int realNum;
		public string numString = string.Empty;

		public CfgShopGold()
		{

		}

		public void fromJson(JsonData data)
		{
			id = (int)data ["id"];
			num = (int)data ["num"];
			price = (int)data ["price"];
			handleData ();
		}

		/// <summary>
		/// num is in units of ten thousand: num 50 gives realNum 500000 and numString '50W'.
		/// realNum overflows int when num is above 214748.
		/// </summary>
		public void handleData()
		{
			realNum = num * 10000;
			numString = num + "W";
		}

		public int getIntKey()
		{
			return id;
		}
	}


	/// <summary>
	/// 英雄基础属性
	/// </summary>
	public class CfgHeroAttri
	{
		/// <summary>
		/// 属性 - 攻击
		/// </summary>
		public const int ATTRI_ATK_NORMAL = 1;
		/// <summary>
		/// 属性 - 防御
		/// </summary>
		public const int ATTRI_DEF_NORMAL = 2;
		/// <summary>
		/// 属性 - 生命
		/// </summary>
		public const int ATTRI_HP = 3;
		/// <summary>
		/// 属性 - 攻速
		/// </summary>
		public const int ATTRI_SPD = 4;
		/// <summary>
		/// 属性 - 暴击率
		/// </summary>
		public const int ATTRI_CRIT_RATE = 5;
		/// <summary>
		/// 属性 - 暴击伤害
		/// </summary>
		public const int ATTRI_CRIT_DAMAGE = 6;
		/// <summary>
		/// 属性 - 伤害加成
		/// </summary>
		public const int ATTRI_DAMAGE_ADDED = 7;
		/// <summary>
		/// 属性 - 伤害减免
		/// </summary>
		public const int ATTRI_DAMAGE_MINU = 8;
		/// <summary>
		/// 属性 - 吸血
		/// </summary>
		public const int ATTRI_SUCK_BLOOD = 9;
		/// <summary>
		/// 属性 - 反弹伤害
		/// </summary>
		public const int ATTRI_REBOUND = 10;
		/// <summary>
		/// 属性 - 在线金币加成
		/// </summary>
		public const int ATTRI_GOLD_ADDED = 11;
		/// <summary>
		/// 属性 - 在线经验加成
		/// </summary>
		public const int ATTRI_EXP_ADDED = 12;
		/// <summary>
		/// 属性 - 物品掉落加成
		/// </summary>
		public const int ATTRI_GOOD_ADDED = 13;
		/// <summary>
		/// 属性 - 技能伤害加成
		/// </summary>
		public const int ATTRI_SKILL_DAMAGE_ADDED = 14;

		/// <summary>
		/// 属性 - 技能冷却加成
		/// </summary>
		public const int ATTRI_SKILL_CD_ADDED = 15;

		/// <summary>
		/// 属性 - 离线金币倍率加成（百分比）
		/// </summary>
		public const int ATTRI_OFFLINE_GOLD_ADDED = 16;

		/// <summary>
		/// 属性 - 离线经验倍率加成（百分比）
		/// </summary>
		public const int ATTRI_OFFLINE_EXP_ADDED = 17;

		#region 属性  - IT

		#region 攻击属性

		/// <summary>
		/// 属性 - 火焰攻击
		/// </summary>
		public const int ATTRI_ATK_FIRE = 101;
		/// <summary>
		/// 属性 - 冰冻攻击
		/// </summary>
		public const int ATTRI_ATK_ICE = 102;
		/// <summary>
		/// 属性 - 毒素攻击
		/// </summary>
		public const int ATTRI_ATK_POISON = 103;
		/// <summary>
		/// 属性 - 光明攻击
		/// </summary>
		public const int ATTRI_ATK_LIGHT = 104;
		/// <summary>
		/// 属性 - 黑暗攻击
		/// </summary>
		public const int ATTRI_ATK_BLACK = 105;

		#endregion

		#region 防御属性

		/// <summary>
		/// 属性 - 火焰防御
		/// </summary>
		public const int ATTRI_DEF_FIRE = 201;
		/// <summary>
		/// 属性 - 冰冻防御
		/// </summary>
		public const int ATTRI_DEF_ICE = 202;
		/// <summary>
		/// 属性 - 毒素防御
		/// </summary>
		public const int ATTRI_DEF_POISON = 203;
		/// <summary>
		/// 属性 - 光明防御
		/// </summary>
		public const int ATTRI_DEF_LIGHT = 204;
		/// <summary>
		/// 属性 - 黑暗防御
		/// </summary>
		public const int ATTRI_DEF_BLACK = 205;
		#endregion

		#region

		/// <summary>
		/// 属性 - 宝石加成
		/// </summary>
		public const int ATTRI_ARMOR_STONE = 305;

		/// <summary>
		/// 属性 - 昏迷
		/// </summary>
		public const int ATTRI_STATE_COMA = 1000;
		/// <summary>
		/// 属性 - 沉默
		/// </summary>
		public const int ATTRI_STATE_SILENT = 1001;
		/// <summary>
		/// 属性 - 无敌
		/// </summary>
		public const int ATTRI_STATE_INVULNERABLE = 1002;
		/// <summary>
		/// 属性 - 免疫
		/// </summary>
		public const int ATTRI_STATE_IMMUNE = 1003;
		#endregion
		#endregion

		/// <summary>
		/// Dynamic attribute ids registered in loadHeroAttri: 1000000 plus type 1 or 2.
		/// </summary>
		public const int DYNAMIC_FACTOR_HP_LESS_ADD = 1000000;
		public const int DYNAMIC_TYPE_HP_LESS_ADD_CRIT_RATE = 1;
		public const int DYNAMIC_TYPE_HP_LESS_ADD_DAMAGE = 2;

		/// <summary>
		/// 暴击后的伤害加成
		/// </summary>
		public const int ATTRI_AFTER_CRIT_DAMAGE_ADD = 18;
		/// <summary>
		/// 暴击时的伤害加成 的动态属性 持续时间的部分
		/// </summary>
		public const int ATTRI_AFTER_CRIT_DAMAGE_ADD_DURATION_FACTOR = 10000;


		/// <summary>
		/// 重铸次数
		/// </summary>
		public const int ATTRI_ARMOR_ATTRI_RESET_NUM_PERDAY = 19;

		/// <summary>
		/// Composite key layout shared by the CfgFunc subclasses and CfgSkill: skillId × 10000 +
		/// position × 100 + type, where the types are the values 1 to 4 below. Positions and types
		/// must each stay under 100 so the parts do not overlap.
		/// </summary>
		public const int DYNAMIC_FACTOR_SKILL_ID = 10000;
		public const int DYNAMIC_FACTOR_FUNC_POS = 100;

		public const int DYNAMIC_TYPE_SKILL_ADD = 1;
		public const int DYNAMIC_TYPE_SKILL_DURATION = 2;
		public const int DYNAMIC_TYPE_SKILL_CD = 3;

		public const int DYNAMIC_TYPE_HP_REDUCE_ADD_DAMAGE = 4;
		public const int DYNAMIC_TYPE_HP_REDUCE_ADD_DAMAGE_FACTOR_HP_VALUE = 100000;

		public int id;
		public bool canRandomValue;
		public string name = string.Empty;
		public string desc = string.Empty;
		/// <summary>
		/// 是否显示属性变化箭头
		/// </summary>
		public bool isShowArrow = true;
		/// <summary>
		/// 在属性面板显示
		/// </summary>
		public bool showInAttriPanel = true;
		public float factor = 1f;
		public string measureWord = string.Empty;


		public CfgHeroAttri()
		{
		}

		/// <summary>
		/// 获取属性值描述
		/// </summary>
		/// <returns>The show string.</returns>
		/// <param name="hero">Hero.</param>
		public virtual string getShowStr(UserModel.SysHero hero)
		{
			// Goes through the manager, so the HeroAttri registered for this id formats the hero's
			// value.
			return GameManager.instance.cfgManager.getAttriDesc (id, hero.getAttriValue (id));
		}
	}

	/// <summary>
	/// 随机资源库
	/// </summary>
	public class CfgRandomResource
	{

		/// <summary>
		/// Reward item types, read from the first field of each four-field item group in parse.
		/// </summary>
		public const int TYPE_GOOD = 1;
		public const int TYPE_ARMOR = 2;
		public const int TYPE_PET_FRAGMENT = 3;
		public const int TYPE_CURRENCY = 4;
		public const int TYPE_RUNE = 5;
		/// <summary>
		/// 比如月饼，白水晶之类的活动道具
		/// </summary>
		public const int TYPE_ACTIVITY_GOOD = 6;

		public const int TYPE_GAME_GM = 7;

		public List<CfgRandomLib> libList = new List<CfgRandomLib>();

		public CfgRandomResource()
		{

		}

		/// <summary>
		/// 解析文件格式
		/// 每个库由|分隔，库内格式为：数量,类型,类型id,数量或品阶,几率,类型,类型id,数量或品阶,几率...
		/// </summary>
		/// <param name="cfgstr"></param>
		public void parse(string cfgstr)
		{
			// Clears first, so parsing again replaces the libraries; null or blank text leaves
			// none.
			libList.Clear ();
			if (cfgstr == null || string.Empty == cfgstr.Trim()) {
				return;
			}
			string[] tempAry = cfgstr.Split ('|');
			int tempItemTypeNum = tempAry.Length;
			CfgRandomLib tempLib = null;
			for (int i = 0; i < tempItemTypeNum; i++) {
				tempLib = new CfgRandomLib();
				string[] tempAry2 = tempAry [i].Split (',');
				// Each library starts with its item count, followed by four fields per item.
				// '2,1,10,1,70,2,20,3,30' holds type 1, id 10, amount 1, rate 70, and type 2, id
				// 20, grade 3, rate 30, which gives totalRate 100 and rateAddNum 1. Fewer fields
				// than the count needs make the indexing throw.
				int tempItemNum = int.Parse (tempAry2 [0]);
				CfgRandomItem tempItem = null;
				for (int j = 0; j < tempItemNum; j++) {
					tempItem = new CfgRandomItem();
					int tempType = int.Parse (tempAry2 [1 + j * 4]);
					int tempTypeId = int.Parse (tempAry2 [2 + j * 4]);
					int tempNum = int.Parse (tempAry2 [3 + j * 4]);
					int tempRate = int.Parse (tempAry2 [4 + j * 4]);
					tempItem.type = tempType;
					tempItem.typeId = tempTypeId;
					tempItem.numOrGrade = tempNum;
					tempItem.rate = tempRate;
					tempLib.itemList.Add (tempItem);
					tempLib.totalRate += tempRate;
					//如果是装备。数量就作为装备品阶
					//如果品阶大于等于3阶，则这个物品项，可以进行概率提升计算
					if (tempType == TYPE_ARMOR && tempNum >= 3) {
						tempLib.rateAddNum++;
						tempItem.canRateAdd = true;
					}
				}
				libList.Add (tempLib);
			}
		}
	}

	public class CfgRandomLib
	{
		/// <summary>
		/// Sum of the item rates in this library, accumulated by parse.
		/// </summary>
		public int totalRate;
		//可提升概率的物品数量
		public int rateAddNum = 0;

		public List<CfgRandomItem> itemList = new List<CfgRandomItem>();

		public CfgRandomLib()
		{
			
		}

	}

	public class CfgRandomItem
	{
		public int type;
		public int typeId;
		//当type为1物品/2装备/3宠物碎片时，表示数量
		//当type为4-货币,1-金币，2-元宝，3-礼金。同样也代表数量
		//当type为5-符文时,代表品质
		public int numOrGrade;
		public int rate;
		public bool canRateAdd; //可以提升概率

		public CfgRandomItem()
		{
		}
	}				

	/// <summary>
	/// keyCreatorParams defaults to null; loadDicOfDicFromJsonArray always passes its own value
	/// explicitly.
	/// </summary>
	public delegate int DataKeyCreator<T>(T item,object keyCreatorParams = null);
	/// <summary>
	/// Returning false makes loadDicOfDicFromJsonArray skip the row after it has been parsed.
	/// </summary>
	public delegate bool DataHandler<T>(T item,object dataHandlerParams);

	/// <summary>
	/// Contract that every table row type follows: fromJson fills the object from one JSON element,
	/// and getIntKey gives the key that the generic loaders and list2Dictionary store it under.
	/// </summary>
	public interface CfgJsonData
	{
		void fromJson(JsonData data);
		int getIntKey();
	}
}
