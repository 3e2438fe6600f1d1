/*
 * Keeps the player's state for a limited-time activity: how many of each activity item they own,
 * how many times each item has been exchanged, and how many times each has been bought. The three
 * int-to-int dictionaries are written as JSON under three fixed keys, both to local storage and
 * into the server upload, and are read back from either source. After any reload the model
 * subscribes to the server-time event. The activity definition is set by initActivity. Drop
 * methods roll drops only while that activity is valid. Exchange and buy methods check the
 * activity, the count limit and the cost, then deduct the cost and grant pack or box content. A
 * discount shop built from the CfgBlackShop config is loaded lazily and sold for diamonds.
 */
namespace AssemblyCSharp.Scripts.model
{
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using System.Text;
    using AssemblyCSharp.Scripts.model.itemobjs;
    using Assets.Scripts.model.itemobjs;
    using LitJson;

    /**
     * <br>Description: 限时抢购活动模块
     */
    public class ActivityModel : BaseModel
    {
        /// <summary>
        /// The same key names are used for the local save and for the server payload, so renaming
        /// one stops previously stored data from loading under it.
        /// </summary>
        public const string KEY_ACTIVITY_GOODS      = "ActivityModel_ActivityGoods";

        public const string KEY_ACTIVITY_EXCHANGE_NUM = "ActivityModel_ExchangeNum";

        public const string KEY_ACTIVITY_BUY_NUM = "ActivityModel_BuyNum";

        /// <summary>
        /// Stays null until initActivity receives non-null JSON. The public checks and the drop
        /// methods treat null as an activity that is not shown and not valid.
        /// </summary>
        private SysActivity _sysActivity;

        // 活动商品集 key 为 goodId; value 为拥有数量
        private Dictionary<int,int> _activityGoodDic = new Dictionary<int,int>();

        // 兑换物品的次数集 在exchangeActivityGood 中做判定用 key 为 goodId; value 为已兑换次数
        private Dictionary<int,int> _activityExchangeTimesDic = new Dictionary<int,int>();

        // 购买物品的次数集 在buyActivityId 中做判定用 key 为 goodId; value 为已购买次数
        private Dictionary<int,int> _activityBuyTimesDic = new Dictionary<int,int>();

        public string getActivityGoodsJsonString()
        {
            return MyJsonUtils.getIntKeyIntValueJsonString(_activityGoodDic);
        }

        public string getActivityExchangeNumJsonString()
        {
            return MyJsonUtils.getIntKeyIntValueJsonString(_activityExchangeTimesDic);
        }

        public string getActivityBuyNumJsonString()
        {
            return MyJsonUtils.getIntKeyIntValueJsonString(_activityBuyTimesDic);
        }

        /// <summary>
        /// Writes all three dictionaries to local storage, each as its own JSON string.
        /// </summary>
        public void saveData()
        {
            saveToLocalJsonData(KEY_ACTIVITY_GOODS, getActivityGoodsJsonString());
            saveToLocalJsonData(KEY_ACTIVITY_EXCHANGE_NUM, getActivityExchangeNumJsonString());
            saveToLocalJsonData(KEY_ACTIVITY_BUY_NUM, getActivityBuyNumJsonString());
        }

        /// <summary>
        /// Reads the three dictionaries from local storage under the same keys saveData writes,
        /// then subscribes to the server-time event through resetModel.
        /// </summary>
        public void loadFromJson()
        {
            loadIntKeyIntValueFromLocalJsonData(KEY_ACTIVITY_GOODS, _activityGoodDic);
            loadIntKeyIntValueFromLocalJsonData(KEY_ACTIVITY_EXCHANGE_NUM, _activityExchangeTimesDic);
            loadIntKeyIntValueFromLocalJsonData(KEY_ACTIVITY_BUY_NUM, _activityBuyTimesDic);
            resetModel();
        }

        /// <summary>
        /// Adds the three dictionaries to the outgoing JSON, using the key names the local save
        /// also uses.
        /// </summary>
        public override void addUploadData(LitJson.JsonData jsonData)
        {
            saveToServerJsonData(jsonData, KEY_ACTIVITY_GOODS, getActivityGoodsJsonString());
            saveToServerJsonData(jsonData, KEY_ACTIVITY_EXCHANGE_NUM, getActivityExchangeNumJsonString());
            saveToServerJsonData(jsonData, KEY_ACTIVITY_BUY_NUM, getActivityBuyNumJsonString());
        }

        /// <summary>
        /// Server-side counterpart of loadFromJson: fills the same three dictionaries from the
        /// received JSON, then subscribes to server time.
        /// </summary>
        public override void setServerData(LitJson.JsonData jsonData)
        {
            loadIntKeyIntValueFromServerJsonData(jsonData, KEY_ACTIVITY_GOODS, _activityGoodDic);
            loadIntKeyIntValueFromServerJsonData(jsonData, KEY_ACTIVITY_EXCHANGE_NUM, _activityExchangeTimesDic);
            loadIntKeyIntValueFromServerJsonData(jsonData, KEY_ACTIVITY_BUY_NUM, _activityBuyTimesDic);
            resetModel();
        }

        /// <summary>
        /// Connects onServerTime to SERVER_TIME_EVENT so the activity phase is checked each time
        /// server time is reported.
        /// </summary>
        private void resetModel()
        {
            EventsMgr.instance.AttachEvent(GameEvents.SERVER_TIME_EVENT, onServerTime);
        }

        /////////////////////////////////////////////////////////////////
        /// activity
        /////////////////////////////////////////////////////////////////
        public bool isActivityShow
        {
            get
            {
                // False whenever no activity has been initialized, so callers need no separate
                // null check.
                return (_sysActivity != null && _sysActivity.isActivityShow);
            }
        }

        public bool isActivityValid
        {
            get
            {
                return (_sysActivity != null && _sysActivity.isActivityValid);
            }
        }

        /// <summary>
        /// Raises at most one phase event per server-time notification. The checks run in order, so
        /// forenotice wins over start, and start wins over end, if the activity reports several at
        /// once.
        /// </summary>
        private void onServerTime(System.Object data)
        {
            if (_sysActivity == null)
            {
                return;
            }

            if (_sysActivity.isActivityForenotice)
            {
                EventsMgr.instance.TriggerEvent(GameEvents.ACTIVITY_FORENOTICE);
            }
            else if (_sysActivity.isActivityStart)
            {
                EventsMgr.instance.TriggerEvent(GameEvents.ACTIVITY_START);
            }
            else if (_sysActivity.isActivityEnd)
            {
                EventsMgr.instance.TriggerEvent(GameEvents.ACTIVITY_END);
            }
        }

        /// <summary>
        /// Secret drops roll with type 1. The arena, boss and level drops below all roll with type
        /// 2.
        /// </summary>
        public void secretGoodDrop()
        {
            goodsDrop(1);
        }

        public void arenaGoodDrop()
        {
            goodsDrop(2);
        }

        public void bossGoodDrop()
        {
            goodsDrop(2);
        }

        public void levelGoodDrop()
        {
            goodsDrop(2);
        }

        // 挂机活动随机道具掉落 num 是挂机几次掉落几次
        public void hangingUpGoodDrop(int num, StringBuilder msg, bool triggerEvent = true)
        {
            // Collects the results of every roll so the message can list each dropped item once,
            // with its count.
            Dictionary<int,int> dropDic = new Dictionary<int,int>();
            if (_sysActivity != null && _sysActivity.isActivityValid)
            {
                // Rolls once per hang-up round. When num is zero or negative, or the activity is
                // missing or invalid, nothing is rolled and dropDic stays empty.
                for (int i = 0; i < num; i++)
                {
                    _sysActivity.goodsDrop(2, dropDic);
                }
            }

            // Each entry adds one line to msg. For example, a key whose item is named X with value
            // 2 appends "X*2" and a newline.
            foreach (KeyValuePair<int,int> kv in dropDic)
            {
                SysExchangeActivityGoods good = _sysActivity.getActivityGood(kv.Key) as SysExchangeActivityGoods;
                msg.Append(good.exchangeName + "*" + kv.Value + "\n");
            }

            // The change event fires only when the caller allows it and at least one item dropped.
            if (triggerEvent && dropDic.Count > 0)
            {
                EventsMgr.instance.TriggerEvent(GameEvents.ACTIVITY_GOOD_NUM_CHANGE);
            }
        }

        /// <summary>
        /// Exchanging spends activity material. Example: if exchagneNeedNum is 10, the player owns
        /// 25 and has exchanged once with a maximum of 3, the owned count becomes 15 and the
        /// exchange count becomes 2.
        /// </summary>
        public void exchangeActivityGood(int goodId)
        {
            if (!isActivityValid)
            {
                GameManager.instance.viewManager.showWarning("活动未开启或已过期");
                return;
            }

            SysExchangeActivityGoods good = _sysActivity.getActivityGood(goodId) as SysExchangeActivityGoods;

            // 兑换够指定次数 不可兑换
            int times = getExchangeTimes(goodId);
            // Rejects the exchange once the recorded count reaches the configured maximum. If the
            // maximum is 0, every exchange is refused.
            if (times >= good.exchangeMaxTimes)
            {
                GameManager.instance.viewManager.showWarning("最多只可" + good.btnName + good.exchangeMaxTimes + "次");
                return;
            }

            // 兑换材料不足不可兑换
            int num = getActivityGoodNum(goodId);
            // The owned count must cover the full cost; partial exchanges are not possible.
            if (num < good.exchagneNeedNum)
            {
                GameManager.instance.viewManager.showWarning(good.exchangeName + "不足" + good.exchagneNeedNum);
                return;
            }
            // A negative num passed to addActivityGood is how the material is subtracted.
            addActivityGood(goodId, -good.exchagneNeedNum);                                                                                     // 减少材料

            addExchangeTimes(goodId, 1);                                                                                                        // 增加兑换次数
            // Pack rewards are granted only when the packs string is non-empty.
            if (good.packs != null && string.Empty != good.packs)
            {
                bool equipAdded = false;
                GameManager.instance.userModel.addPackContent(good.packs, out equipAdded);                                                      // 增加兑换获得物品
            }

            if (good.boxContent != null && string.Empty != good.boxContent)
            {
                // Box rewards are parsed from their config string into a random-resource set
                // before being added to the user model.
                CfgManager.CfgRandomResource content = new CfgManager.CfgRandomResource();
                content.parse(good.boxContent);
                GameManager.instance.userModel.addBoxContent(string.Empty, content, false);
            }

            EventsMgr.instance.TriggerEvent(GameEvents.ACTIVITY_GOOD_NUM_CHANGE);
        }

        /// <summary>
        /// Buying costs diamonds from userModel.money instead of activity material. The buy count
        /// is recorded after the rewards are granted. Unlike exchangeActivityGood, no
        /// ACTIVITY_GOOD_NUM_CHANGE event is raised here.
        /// </summary>
        public void buyActivityId(int goodId)
        {
            if (!isActivityValid)
            {
                GameManager.instance.viewManager.showWarning("活动未开启或已过期");
                return;
            }

            SysBuyActivityGoods good = _sysActivity.getActivityGood(goodId) as SysBuyActivityGoods;

            // 兑换够指定次数 不可兑换
            int times = getBuyTimes(goodId);
            // Example: with buyTimes set to 1, the first purchase passes because 0 < 1, and every
            // later purchase is refused.
            if (times >= good.buyTimes)
            {
                GameManager.instance.viewManager.showWarning("最多只可" + good.btnName + good.buyTimes + "次");
                return;
            }

            // 兑换材料不足不可兑换
            int money = GameManager.instance.userModel.money;
            if (money < good.money)
            {
                GameManager.instance.viewManager.showWarning("钻石不足" + good.money);
                return;
            }

            GameManager.instance.userModel.reduceMoney(good.money);                                                                                     // 减少材料

            if (good.packs != null && string.Empty != good.packs)
            {
                bool equipAdded = false;
                GameManager.instance.userModel.addPackContent(good.packs, out equipAdded);                                                              // 增加兑换获得物品
            }

            if (good.boxContent != null && string.Empty != good.boxContent)
            {
                CfgManager.CfgRandomResource content = new CfgManager.CfgRandomResource();
                content.parse(good.boxContent);
                GameManager.instance.userModel.addBoxContent(string.Empty, content, false);
            }

            addBuyTimes(goodId, 1);
        }

        public SysActivity sysActivity
        {
            get
            {
                return _sysActivity;
            }
        }

        /// <summary>
        /// Passing null clears the activity, which turns isActivityShow and isActivityValid false
        /// and stops all drops.
        /// </summary>
        public void initActivity(JsonData jsonData)
        {
            if (jsonData == null)
            {
                _sysActivity = null;
                return;
            }

            _sysActivity = new SysActivity();
            _sysActivity.fromJson(jsonData);
        }

        /// <summary>
        /// Rolls once through the activity and raises the change event only when the roll reports a
        /// drop. Every caller in this class uses the default triggerEvent of true.
        /// </summary>
        private void goodsDrop(int type, bool triggerEvent = true)
        {
            if (_sysActivity != null && _sysActivity.isActivityValid)
            {
                bool isDrop = _sysActivity.goodsDrop(type);
                if (isDrop && triggerEvent)
                {
                    EventsMgr.instance.TriggerEvent(GameEvents.ACTIVITY_GOOD_NUM_CHANGE);
                }
            }
        }

        /// <summary>
        /// Goods that were never bought report 0.
        /// </summary>
        public int getBuyTimes(int activityGoodId)
        {
            if (_activityBuyTimesDic.ContainsKey(activityGoodId))
            {
                return _activityBuyTimesDic[activityGoodId];
            }
            return 0;
        }

        // 对某个活动物品 增添购买次数
        public void addBuyTimes(int activityGoodId, int num)
        {
            if (_activityBuyTimesDic.ContainsKey(activityGoodId))
            {
                _activityBuyTimesDic[activityGoodId] += num;
            }
            else
            {
                _activityBuyTimesDic.Add(activityGoodId, num);
            }
        }

        // 获取玩家已兑换次数
        public int getExchangeTimes(int activityGoodId)
        {
            if (_activityExchangeTimesDic.ContainsKey(activityGoodId))
            {
                return _activityExchangeTimesDic[activityGoodId];
            }
            return 0;
        }

        // 对玩家某个活动物品 增添兑换次数
        public void addExchangeTimes(int activityGoodId, int num)
        {
            if (_activityExchangeTimesDic.ContainsKey(activityGoodId))
            {
                _activityExchangeTimesDic[activityGoodId] += num;
            }
            else
            {
                _activityExchangeTimesDic.Add(activityGoodId, num);
            }
        }

        // 获取玩家已拥有数量
        public int getActivityGoodNum(int activityGoodId)
        {
            if (_activityGoodDic.ContainsKey(activityGoodId))
            {
                return _activityGoodDic[activityGoodId];
            }
            return 0;
        }

        // 对玩家某个活动物品 增添数量
        public void addActivityGood(int activityGoodId, int num)
        {
            if (_activityGoodDic.ContainsKey(activityGoodId))
            {
                _activityGoodDic[activityGoodId] += num;
            }
            else
            {
                _activityGoodDic.Add(activityGoodId, num);
            }
        }

        /// <summary>
        /// Checks run in this order: the item exists, it is still valid, the bag has space when
        /// packs are included, and the player has enough diamonds for curPrice. Only then is the
        /// price deducted and the content granted. No purchase count is stored for shop items.
        /// </summary>
        public void buyBlackShop(int id)
        {
            CfgBlackShop cfg = getCfgBlackShop(id);
            if (cfg == null)
            {
                GameManager.instance.viewManager.showWarning("商品不存在:" + id);
                return;
            }

            if (!cfg.isShopValid)
            {
                GameManager.instance.viewManager.showWarning("商品已过期");
                return;
            }

            // Bag space is checked only when there are pack rewards; box-only items skip this
            // check.
            if (cfg.packs != null && string.Empty != cfg.packs && !GameManager.instance.userModel.isPackNumEnough(cfg.packs))
            {
                GameManager.instance.viewManager.showWarning("背包空间不足，请及时清理");
                return;
            }

            int money = GameManager.instance.userModel.money;
            if (money < cfg.curPrice)
            {
                GameManager.instance.viewManager.showWarning("钻石不足");
                return;
            }

            GameManager.instance.userModel.reduceMoney(cfg.curPrice);                                                                                     // 减少材料

            if (cfg.packs != null && string.Empty != cfg.packs)
            {
                bool equipAdded = false;
                GameManager.instance.userModel.addPackContent(cfg.packs, out equipAdded);                                                              // 增加兑换获得物品
            }

            if (cfg.boxContent != null && string.Empty != cfg.boxContent)
            {
                CfgManager.CfgRandomResource content = new CfgManager.CfgRandomResource();
                content.parse(cfg.boxContent);
                GameManager.instance.userModel.addBoxContent(string.Empty, content, false);
            }
        }

        /////////////////////////////////////////////////////////////////
        /// 折扣商店
        /////////////////////////////////////////////////////////////////
        private Dictionary<int,CfgBlackShop> _cfgBlackShopDic;
        /// <summary>
        /// Loaded from the CfgBlackShop config on first access and cached for the lifetime of the
        /// model, keyed by item id.
        /// </summary>
        public Dictionary<int,CfgBlackShop> cfgBlackShopDic
        {
            get
            {
                if (_cfgBlackShopDic == null)
                {
                    _cfgBlackShopDic = new Dictionary<int,CfgBlackShop>();
                    JsonData jsonData = JsonMapper.ToObject(CfgManager.loadJson("CfgBlackShop"));
                    CfgManager.loadIntKeyDictionaryFromJsonArray<CfgBlackShop>(jsonData, _cfgBlackShopDic);
                }
                return _cfgBlackShopDic;
            }
        }

        private List<CfgBlackShop> _cfgBlackShopList;
        /// <summary>
        /// Rebuilt on every read from the cached dictionary through blackShopItemFilter, so it
        /// reflects the current validity of each item.
        /// </summary>
        public List<CfgBlackShop> cfgBlackShopList
        {
            get
            {
                if (_cfgBlackShopList == null)
                {
                    _cfgBlackShopList = new List<CfgBlackShop>();
                }
                else
                {
                    _cfgBlackShopList.Clear();
                }
                _cfgBlackShopList = DataExchange.dic2list<CfgBlackShop>(cfgBlackShopDic, _cfgBlackShopList, blackShopItemFilter);

                return _cfgBlackShopList;
            }
        }

        /// <summary>
        /// Keeps only items whose isShopValid is true. filterParams is ignored.
        /// </summary>
        private bool blackShopItemFilter(CfgBlackShop item, object filterParams)
        {
            return item.isShopValid;
        }

        /// <summary>
        /// Returns null for an unknown id. buyBlackShop turns that into the "商品不存在" ("item does not
        /// exist") warning.
        /// </summary>
        public CfgBlackShop getCfgBlackShop(int id)
        {
            return (cfgBlackShopDic.ContainsKey(id) ? cfgBlackShopDic[id] : null);
        }
    }
}
