/*
 * Keeps each player's talent data: talent levels, the study queue, and a profile that counts
 * bought paid queue slots. It also loads the static talent config lazily. Both load paths fill the
 * containers in place and then call onDataLoaded, which rebuilds the attribute bonus table and
 * subscribes to server time ticks. startStudyTalent checks the request, takes gold and appends a
 * queue entry in the first slot type with room. Each tick, checkTalentQueue levels up finished
 * entries, removes them, rebuilds bonuses and raises change events. Speeding up with diamonds and
 * unlocking a paid slot both act only after a confirmation dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Assets.Scripts.model.itemobjs;

namespace Assets.Scripts.model
{
    /// <summary>
    /// 天赋模块数据
    /// </summary>
    public class TalentModel : BaseModel
    {

        /// <summary>
        /// The same three keys name the slots for both local saves and server uploads, so renaming
        /// one stops earlier saved data from loading under it.
        /// </summary>
        private const string KEY_TALENT_DATA = "TalentModel_TalentData";
        private const string KEY_QUEUE_DATA = "TalentModel_QueueData";
        private const string KEY_PROFILE_DATA = "TalentModel_ProfileData";

        /*
         * 天赋模块的配置数据
         */
        private Dictionary<int, CfgTalentLevel> _cfgTalentLevelDic; //天赋等级配置
        private List<CfgTalent> _cfgTalentList;   //天赋配置
        /// <summary>
        /// Built from _cfgTalentList on first access through cfgTalentDic, so it depends on the
        /// list being loaded.
        /// </summary>
        private Dictionary<int, CfgTalent> _cfgTalentDic; //天赋配置字典
        /*
         * 天赋的用户数据
         */
        private Dictionary<int, SysTalent> _sysTalentDic = new Dictionary<int, SysTalent>(); //用户的天赋等级数据
        /// <summary>
        /// Not saved anywhere. resetTalentAttriAdded rebuilds it from every talent's attris after
        /// each load and each level change.
        /// </summary>
        private Dictionary<int, int> _talentAttriDic = new Dictionary<int, int>();  //用户的天赋属性数据
        
        /// <summary>
        /// Each entry's type marks its slot: 1 is free, 2 is vip and 3 is paid, as the filters in
        /// freeQueueList, vipQueueList and moneyQueueList show.
        /// </summary>
        private List<SysTalentQueue> _talentQueueList = new List<SysTalentQueue>(); //用户的天赋研究队列
        private TalentProfile talentProfile;  //用户的天赋profile
     
        /// <summary>
        /// The diamond price is checked in unlockMoneyQueue and charged in
        /// onSureUnlockQueueByMoney.
        /// </summary>
        public int buyMoneyQueuePrice = 500; //钻石解锁队列的价格

        public TalentModel()
        {
            // A new profile starts with buyMoneyQueueNum at 0, so isMoneyQueueLocked stays true
            // until a purchase.
            talentProfile = new TalentProfile();
        }

        #region 保存与加载数据

        private string getTalentJsonString()
        {
            return MyJsonUtils.getJsonStringByDictionary<SysTalent>(_sysTalentDic);
        }

        private string getTalentQueueJsonString()
        {
            return MyJsonUtils.getJsonStringByList<SysTalentQueue>(_talentQueueList);
        }

        private string getTalentProfileJsonString()
        {
            return talentProfile.toJsonData().ToJson();
        }


        /// <summary>
        /// Each part is written as its own JSON string under its own key.
        /// </summary>
        public void saveData()
        {
            saveToLocalJsonData(KEY_TALENT_DATA, getTalentJsonString());
            saveToLocalJsonData(KEY_QUEUE_DATA, getTalentQueueJsonString());
            saveToLocalJsonData(KEY_PROFILE_DATA, getTalentProfileJsonString());
        }


        /// <summary>
        /// 本地读取数据
        /// </summary>
        public void loadFromJson()
        {

            // Talents load before onDataLoaded runs, because resetTalentAttriAdded reads
            // _sysTalentDic.
            loadIntKeyDictionaryFromLocalJsonArray<SysTalent>(KEY_TALENT_DATA, _sysTalentDic);
            loadListFromLocalJsonArray<SysTalentQueue>(KEY_QUEUE_DATA, _talentQueueList);
            loadMetaDataFromLocalJsonData<TalentProfile>(KEY_PROFILE_DATA, talentProfile);

            testData();

            onDataLoaded();


        }


        /// <summary>
        /// Uses the same keys and serializers as saveData, so data from the server and local data
        /// share one format.
        /// </summary>
        public override void  addUploadData(JsonData jsonData)
        {
 	        saveToServerJsonData(jsonData, KEY_TALENT_DATA, getTalentJsonString());
            saveToServerJsonData(jsonData, KEY_QUEUE_DATA, getTalentQueueJsonString());
            saveToServerJsonData(jsonData, KEY_PROFILE_DATA, getTalentProfileJsonString());
        }

        public override void setServerData(JsonData jsonData)
        {
 	        loadIntKeyDictionaryFromServerJsonArray<SysTalent>(jsonData,KEY_TALENT_DATA,_sysTalentDic);
            loadListFromServerJsonArray<SysTalentQueue>(jsonData, KEY_QUEUE_DATA,_talentQueueList);
            loadMetaDataFromServersonData<TalentProfile>(jsonData,KEY_PROFILE_DATA,talentProfile);

            testData();
            onDataLoaded();
        }

        /// <summary>
        /// The bonus table is not saved, so it has to be rebuilt here. Queue completion runs on
        /// server time events, so entries that finished while the game was closed complete on the
        /// first tick after loading.
        /// </summary>
        private void onDataLoaded()
        {
            resetTalentAttriAdded();


            EventsMgr.instance.AttachEvent(GameEvents.SERVER_TIME_EVENT, onServerTime);

        }

        private void onServerTime(object data)
        {
            checkTalentQueue();

        }

        private void testData()
        {


        }

        #endregion

        /// <summary>
        /// 付费队列是否未解锁
        /// </summary>
        public bool isMoneyQueueLocked
        {
            get
            {
                // unlockMoneyQueue raises the count only from 0 to 1, so any count of 0 or less
                // means the paid slot is not bought.
                return talentProfile.buyMoneyQueueNum <= 0;
            }
        }


        #region 天赋等级

        /// <summary>
        /// 返回用户的天赋字典
        /// </summary>
        public Dictionary<int, SysTalent> sysTalentDic
        {
            get
            {
                return _sysTalentDic;
            }
        }


        /// <summary>
        /// 返回用户的某个天赋的等级
        /// </summary>
        /// <param name="cfgTalentId"></param>
        /// <returns></returns>
        public int getSysTalentLevel(int cfgTalentId)
        {

            SysTalent sysTalent = getSysTalent(cfgTalentId);
            // A talent that was never studied has no entry and counts as level 0.
            if (sysTalent == null) return 0;

            return sysTalent.level;
        }

        public SysTalent getSysTalent(int cfgTalentId)
        {
            if (sysTalentDic.ContainsKey(cfgTalentId))
            {
                return sysTalentDic[cfgTalentId];
            }
            return null;
        }
        #endregion

        #region 天赋研究

        /// <summary>
        /// 开始研究某个天赋
        /// </summary>
        /// <param name="cfgTalentId"></param>
        public void startStudyTalent(int cfgTalentId)
        {


            // The checks run in a fixed order and stop at the first failure with a warning: max
            // level, already queued, no free slot, no next-level config, player level, gold,
            // prerequisite talent. Nothing is charged or queued until every check passes.
            int sysTalentLevel = GameManager.instance.talentModel.getSysTalentLevel(cfgTalentId); //当前的等级
            int cfgMaxLevel = GameManager.instance.talentModel.getCfgTalent(cfgTalentId).maxLv;

            if (sysTalentLevel >= cfgMaxLevel)
            {
                GameManager.instance.viewManager.showWarning("等级已满，无法继续升级");
                return;
            }

            if (getTalentQueueByTalentId(cfgTalentId) != null)
            {
                GameManager.instance.viewManager.showWarning("天赋正在研究中");
                return;
            }

            int queueType = getFreeStudyQueueType; //可用队列类型
            if (queueType <= 0)
            {
                GameManager.instance.viewManager.showWarning("研究队列不足");
                return;
            }



            // For example, current level 2 gives target 3, and the config is looked up under
            // CfgTalentLevel.createKey(id, 3).
            int studyTargetLevel = sysTalentLevel + 1;
            CfgTalentLevel targetLevelConfig = getCfgTalentLevel(cfgTalentId, studyTargetLevel);
            if (targetLevelConfig == null)
            {
                GameManager.instance.viewManager.showWarning("天赋不存在");
                return;
            }
            if (!targetLevelConfig.isUserLevelMeets)
            {
                GameManager.instance.viewManager.showWarning("玩家等级不足，无法研究");
                return;
            }

            if (!targetLevelConfig.isGoldMeets)
            {
                GameManager.instance.viewManager.showWarning("金币不足，无法研究");
                return;
            }
            if (!targetLevelConfig.isPreTalentMeets)
            {
                GameManager.instance.viewManager.showWarning("前置天赋等级不足,无法研究");
                return;
            }

			// Gold is taken when study starts, not when it completes. Speeding up later costs only
			// diamonds.
			GameManager.instance.userModel.reduceGold(targetLevelConfig.need_gold);


            SysTalentQueue queueData = new SysTalentQueue();
            queueData.cfg_talent_id = cfgTalentId;
            // The level before study is stored. Completion sets the level to start_level + 1 and
            // does not add to whatever the level is then.
            queueData.start_level = sysTalentLevel;
            queueData.start_time = TimeUtils.instance.serverTime;
            queueData.need_time = targetLevelConfig.need_time;
            // The slot type is recorded here so that getFreeStudyQueueType counts this entry
            // against that slot's capacity.
            queueData.type = queueType;
            _talentQueueList.Add(queueData);


            EventsMgr.instance.TriggerEvent(GameEvents.TALENT_STUDY_QUEUE_CHANGE);


        }

        /// <summary>
        /// 钻石加速研究
        /// </summary>
        /// <param name="cfgTalentId"></param>
        /// <returns></returns>
        public bool speedUpQueue(int cfgTalentId)
        {

            // With no queue entry for the talent, the request is reported as already finished.
            SysTalentQueue queueData = getTalentQueueByTalentId(cfgTalentId);
            if (queueData == null)
            {
                GameManager.instance.viewManager.showWarning("研究已完成，不需要加速");
                return false;
            }

            long leftTime = queueData.leftTime;

            // The cost is one diamond for each started 120 units of leftTime. For example,
            // leftTime 250 gives 250/120 ≈ 2.08, which rounds up to 3. leftTime 240 gives exactly
            // 2.
            int moneyNeed = (int)Mathf.Ceil(leftTime * 1f / 120);



            bool canSpend = (GameManager.instance.userModel.money >= moneyNeed);
            if (!canSpend)
            {
                GameManager.instance.viewManager.showWarning("钻石不足" + moneyNeed);
                return false;
            }

            // The cost and the entry are fixed when the dialog opens and passed as an object
            // array, read back by index in the callback. The return value of true means only that
            // the dialog was shown.
            GameManager.instance.viewManager.showAlert("确定使用" + moneyNeed + "钻石直接完成研究?", onSureCompleteStudyByMoney, null, new object[] { moneyNeed, queueData });
            return true;
        }

        private void onSureCompleteStudyByMoney(object sureParams)
        {

            // Expects the array built in speedUpQueue: index 0 holds the diamond cost as an int,
            // index 1 holds the queue entry.
            object[] param = sureParams as object[];

            int money = (int)param[0];
            // The queue entry captured when the dialog opened is the one removed here. If
            // checkTalentQueue already finished and removed it while the dialog was open, nothing
            // is spent and the level is left as it is.
            SysTalentQueue queueData = (SysTalentQueue)param[1];
            if (!_talentQueueList.Contains(queueData))
            {
                GameManager.instance.viewManager.showWarning("研究已完成，不需要加速");
                return;
            }

            GameManager.instance.userModel.reduceMoney(money);

            // The level is set from the entry's start level, the same way checkTalentQueue does
            // it.
            int finishToLevel = queueData.start_level + 1;

            talentStudyComplete(queueData.cfg_talent_id, finishToLevel);
            _talentQueueList.Remove(queueData);

            // Bonuses are rebuilt from all talent levels before the hero's attributes are reset.
            resetTalentAttriAdded();
            GameManager.instance.userModel.role.resetHeroAttri();


            EventsMgr.instance.TriggerEvent(GameEvents.TALENT_STUDY_QUEUE_CHANGE);

            EventsMgr.instance.TriggerEvent(GameEvents.TALENT_STUDY_COMPLETE);

            GameManager.instance.viewManager.showTips(getCfgTalent(queueData.cfg_talent_id).name + "(LV" + finishToLevel + ")研究完成");

        }

        /// <summary>
        /// 判断队列下面是否有完成的天赋
        /// </summary>
        private void checkTalentQueue()
        {
            // Finished entries are gathered in finishList and removed after the scan. Removing
            // them inside the index loop would shift later entries down and skip one.
            int queueNum = 0;
            if (_talentQueueList != null)
            {
                queueNum = _talentQueueList.Count;
            }

            bool hasFinished = false;
            SysTalentQueue queueData = null;

            List<SysTalentQueue> finishList = new List<SysTalentQueue>();


            for (int i = 0; i < queueNum; i++)
            {
                queueData = _talentQueueList[i];

                if (queueData.isComplete)
                {

                    hasFinished = true;

                    int finishToLevel = queueData.start_level + 1;

                    // A talent is levelled once per finished entry. Only one entry per talent is
                    // expected, because startStudyTalent refuses a talent that already has an entry,
                    // and getTalentQueueByTalentId returns just the first match.
                    talentStudyComplete(queueData.cfg_talent_id, queueData.start_level + 1);
                    finishList.Add(queueData);


                    GameManager.instance.viewManager.showTips(getCfgTalent(queueData.cfg_talent_id).name + "(LV" + finishToLevel + ")研究完成");

                }
            }


            queueNum = finishList.Count;
            for (int i = 0; i < queueNum; i++)
            {
                _talentQueueList.Remove(finishList[i]);
            }

            // Bonus rebuild, hero reset and events happen once per tick however many entries
            // finished, and not at all when none did.
            if (hasFinished)
            {
                resetTalentAttriAdded();
                GameManager.instance.userModel.role.resetHeroAttri();
                EventsMgr.instance.TriggerEvent(GameEvents.TALENT_STUDY_QUEUE_CHANGE);

                EventsMgr.instance.TriggerEvent(GameEvents.TALENT_STUDY_COMPLETE);

            }



        }

        /// <summary>
        /// 研究完成
        /// </summary>
        /// <param name="cfgTalentId"></param>
        /// <param name="targetLevel"></param>
        private void talentStudyComplete(int cfgTalentId, int targetLevel)
        {
            // A first completed study creates the talent's entry. The level is then set outright
            // to targetLevel rather than incremented.
            SysTalent sysTalent = getSysTalent(cfgTalentId);
            if (sysTalent == null)
            {
                sysTalent = new SysTalent();
                sysTalent.cfg_talent_id = cfgTalentId;
                _sysTalentDic.Add(sysTalent.cfg_talent_id, sysTalent);
            }

            sysTalent.level = targetLevel;
        }


        #endregion

        #region 天赋属性提成

        /// <summary>
        /// 天赋加成的属性
        /// </summary>
        public Dictionary<int, int> talentAttriDic
        {
            get
            {
                return _talentAttriDic;
            }
        }

        /// <summary>
        /// 更新天赋加成
        /// </summary>
        private void resetTalentAttriAdded()
        {
            // Clearing first and then merging each talent's attris means repeated calls start from
            // empty instead of adding onto the previous totals.
            _talentAttriDic.Clear();
            foreach (KeyValuePair<int, SysTalent> kv in _sysTalentDic)
            {
                DataExchange.addTowIntKeyIntValueDic(kv.Value.attris, _talentAttriDic);
            }
        }
        #endregion


        #region 天赋研究队列

        /// <summary>
        /// Linear scan that returns the first entry for the talent, or null when it has none.
        /// </summary>
        public SysTalentQueue getTalentQueueByTalentId(int cfgTalentId)
        {
            int num = 0;
            if (_talentQueueList != null)
            {
                num = _talentQueueList.Count;
            }

            SysTalentQueue queueData = null;
            for (int i = 0; i < num; i++)
            {
                queueData = _talentQueueList[i];
                if (queueData.cfg_talent_id == cfgTalentId)
                {
                    return queueData;
                }
            }

            return null;
        }


        public List<SysTalentQueue> vipQueueList
        {
            get
            {
                // A new list is built on each access, so changing it does not change the queue.
                // freeQueueList and moneyQueueList below work the same way.
                List<SysTalentQueue> result = new List<SysTalentQueue>();

                int num = _talentQueueList.Count;
                for (int i = 0; i < num; i++)
                {
                    if (_talentQueueList[i].type == 2)
                    {
                        result.Add(_talentQueueList[i]);
                    }
                }

                return result;

            }
        }

        public List<SysTalentQueue> freeQueueList
        {
            get
            {
                List<SysTalentQueue> result = new List<SysTalentQueue>();

                int num = _talentQueueList.Count;
                for (int i = 0; i < num; i++)
                {
                    if (_talentQueueList[i].type == 1)
                    {
                        result.Add(_talentQueueList[i]);
                    }
                }

                return result;

            }

        }

        public List<SysTalentQueue> moneyQueueList
        {
            get
            {
                List<SysTalentQueue> result = new List<SysTalentQueue>();

                int num = _talentQueueList.Count;
                for (int i = 0; i < num; i++)
                {
                    if (_talentQueueList[i].type == 3)
                    {
                        result.Add(_talentQueueList[i]);
                    }
                }

                return result;

            }

        }


        /// <summary>
        /// 确定解锁付费队列
        /// </summary>
        public void unlockMoneyQueue()
        {
            // Only one paid slot can be bought, since the purchase is refused once the count
            // reaches 1.
            if (talentProfile.buyMoneyQueueNum >= 1)
            {
                GameManager.instance.viewManager.showWarning("队列已解锁");
                return;
            }

            if (GameManager.instance.userModel.money < buyMoneyQueuePrice)
            {
                GameManager.instance.viewManager.showWarning("钻石不足" + buyMoneyQueuePrice);
                return;
            }

            // No diamonds are taken here. The charge happens only in the confirm callback, and no
            // parameters are passed to it.
            GameManager.instance.viewManager.showAlert("确定使用" + buyMoneyQueuePrice + "钻石解锁队列?", onSureUnlockQueueByMoney, null);
        }

        private void onSureUnlockQueueByMoney(object data)
        {
            // Raising the count lets getFreeStudyQueueType offer type 3 when the free and vip
            // slots are busy.
            GameManager.instance.userModel.reduceMoney(buyMoneyQueuePrice);
            talentProfile.buyMoneyQueueNum += 1;

            EventsMgr.instance.TriggerEvent(GameEvents.TALENT_MONEY_QUEUE_CHANGE);



        }

        #endregion

        #region 可以使用的队列
        /// <summary>
        /// 判断是否有空闲的队列
        /// </summary>
        public bool isHasFreeStudyQueue
        {
            get
            {
                return getFreeStudyQueueType > 0;
            }
        }

        /// <summary>
        /// 获取可用的空闲队列类型
        /// </summary>
        public int getFreeStudyQueueType
        {
            get
            {
                // Counts the occupied slots of each type and compares them with capacity: one free
                // slot, one vip slot if the user is vip, and as many paid slots as were bought. It
                // returns the first type with room, in the order free, vip, paid, or 0 when all
                // are full. For example, a vip user with a busy free slot and no vip entry gets 2.
                int queueNum = 0;
                if (_talentQueueList != null)
                {
                    queueNum = _talentQueueList.Count;
                }

                int freeNum = 0;
                int vipNum = 0;
                int moneyNum = 0;

                SysTalentQueue queueData = null;
                for (int i = 0; i < queueNum; i++)
                {
                    queueData = _talentQueueList[i];
                    if (queueData.isFreeQueue)
                    {
                        freeNum++;
                    }
                    else if (queueData.isVipQueue)
                    {
                        vipNum++;
                    }
                    else if (queueData.isMoneyQueue)
                    {
                        moneyNum++;
                    }
                }

                int maxFreeNum = 1;  //免费队列一个
                int maxVipNum = GameManager.instance.userModel.isVip ? 1 : 0; //vip队列一个
                int maxMoneyNum = talentProfile.buyMoneyQueueNum;  //付费队列根据用户购买的个数来决定



                if (freeNum < maxFreeNum)
                {

                    return 1;

                }
                else if (vipNum < maxVipNum)
                {

                    return 2;
                }
                else if (moneyNum < maxMoneyNum)
                {
                    return 3;
                }

                return 0;

            }
        }
        #endregion


        #region 静态配置
        /// <summary>
        /// 某个级别的配置
        /// </summary>
        /// <param name="cfgTalentId"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public CfgTalentLevel getCfgTalentLevel(int cfgTalentId, int level)
        {
            // Levels are stored under a single key built from the talent id and the level. A
            // missing level returns null, which startStudyTalent reports as a missing talent.
            int key = CfgTalentLevel.createKey(cfgTalentId, level);
            if (cfgTalentLevelDic.ContainsKey(key))
            {
                return cfgTalentLevelDic[key];
            }
            return null;
        }

        /// <summary>
        /// 天赋静态数据
        /// </summary>
        public Dictionary<int, CfgTalentLevel> cfgTalentLevelDic
        {
            get
            {
                // Loaded from the "CfgTalentLevel" config on first access and kept for the life of
                // the model.
                if (_cfgTalentLevelDic == null)
                {
                    _cfgTalentLevelDic = new Dictionary<int, CfgTalentLevel>();
                    string content = CfgManager.loadJson("CfgTalentLevel");
                    JsonData jsonData = JsonMapper.ToObject(content);
                    CfgManager.loadIntKeyDictionaryFromJsonArray<CfgTalentLevel>(jsonData, _cfgTalentLevelDic);

                }
                return _cfgTalentLevelDic;
            }
        }


        /// <summary>
        /// 某个天赋配置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CfgTalent getCfgTalent(int id)
        {
            if (cfgTalentDic.ContainsKey(id))
            {
                return cfgTalentDic[id];
            }
            return null;
        }


        /// <summary>
        /// 天赋配置
        /// </summary>
        public List<CfgTalent> cfgTalentList
        {
            get
            {
                if (_cfgTalentList == null)
                {
                    // Loaded from the "CfgTalent" config on first access and cached like the level
                    // table.
                    _cfgTalentList = new List<CfgTalent>();

                    string content = CfgManager.loadJson("CfgTalent");
                    JsonData jsonData = JsonMapper.ToObject(content);

                    CfgManager.loadListFromJsonArray<CfgTalent>(jsonData, _cfgTalentList);
                }

                return _cfgTalentList;

            }
        }

        /// <summary>
        /// 天赋配置字典
        /// </summary>
        public Dictionary<int, CfgTalent> cfgTalentDic
        {
            get
            {
                if (_cfgTalentDic == null)
                {
                    // Reading cfgTalentList here loads the list first if it has not been loaded
                    // yet.
                    _cfgTalentDic = DataExchange.list2dic<CfgTalent>(cfgTalentList, null);
                }
                return _cfgTalentDic;
            }
        }




        #endregion
    }



    /// <summary>
    /// 天赋的profile
    /// </summary>
    public class TalentProfile : IMetaData
    {
        /// <summary>
        /// Saved and restored under the JSON field "buyMoneyQueueNum" by toJsonData and fromJson.
        /// </summary>
        public int buyMoneyQueueNum = 0; //金钱解锁的队列个数


        public TalentProfile()
        {
        }


        public void fromJson(JsonData data)
        {
            buyMoneyQueueNum = (int)data["buyMoneyQueueNum"];
        }

        public int getIntKey()
        {
            // The profile is loaded as a single metadata object and has no int key, so this method
            // throws if called.
            throw new System.NotSupportedException();
        }

        public JsonData toJsonData()
        {
            JsonData json = new JsonData();
            json["buyMoneyQueueNum"] = buyMoneyQueueNum;
            return json;
        }
    }

}
