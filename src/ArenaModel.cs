/*
 * Keeps one player's arena state: remaining and bought daily challenges, best rank, current rank
 * and win statistics. It saves that state locally and to the server through BaseModel helpers, and
 * runs each arena HTTP call as a coroutine that reports back through its own delegate. Several
 * calls sign the request, the response or both with MD5 over the fields plus one of the KEY_ARENA
 * strings. A signed response is accepted only when the hash recomputed here matches the returned
 * sign. loadArenaList refreshes rank and statistics and builds the opponent list; battleWithPlayer
 * takes an opponent from that list and an info string from loadTargetInfo, spends a challenge and
 * starts the battle. Season windows are worked out from arenaStartTime in fixed periods of 604800
 * time units.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class ArenaModel : BaseModel
{
    /// <summary>
    /// One key serves both stores: the profile JSON is saved locally under it and is also placed
    /// under it in the server upload payload, so the local and server copies have the same shape.
    /// </summary>
    public const string KEY_ARENA_PROFILE = "ArenaModel_Profile";

    /// <summary>
    /// These values are sent as the "type" form field by uploadArenaInfo. Only TYPE_UPLOAD shows
    /// warnings to the player, and only TYPE_INIT checks a signed rank in the reply.
    /// </summary>
    public const int UPLOAD_ARENA_INFO_TYPE_INIT = 1;
    public const int UPLOAD_ARENA_INFO_TYPE_UPLOAD = 2;
    public const int UPLOAD_ARENA_INFO_TYPE_AUTO_UPDATE = 3;

    /// <summary>
    /// These strings are appended before MD5 hashing and must match the server byte for byte.
    /// KEY_ARENA signs userId or rank requests, 2 checks season reward replies, 3 signs battle
    /// results, 4 checks target and list replies, 5 signs uploads and 6 checks the rank in INIT
    /// upload replies.
    /// </summary>
    public static string KEY_ARENA = "ARENA_SIGN_KEY_1";
    public static string KEY_ARENA_2 = "ARENA_SIGN_KEY_2";
    public static string KEY_ARENA_3 = "ARENA_SIGN_KEY_3";
    public static string KEY_ARENA_4 = "ARENA_SIGN_KEY_4";
    public static string KEY_ARENA_5 = "ARENA_SIGN_KEY_5";
    public static string KEY_ARENA_6 = "ARENA_SIGN_KEY_6";

    /// <summary>
    /// This random mask is drawn once, when the class is first initialized. leftBattleNum is held
    /// XORed with it, so the raw field changes from one launch to the next. Saving reads through
    /// the property, so the stored value is always the unmasked count.
    /// </summary>
    public static int DATA_INT_KEY = UnityEngine.Random.Range(0, 65535);

    // 最佳排名
    public int bestArenaRank = int.MaxValue;
    // 战斗次数
    public int leftBattleNum { get { return this._leftBattleNum ^ DATA_INT_KEY; } set { this._leftBattleNum = value ^ DATA_INT_KEY; } }

    // 购买次数
    public int buyTime = 0;
    // 排名
    public int areanRank = 1;
    /// <summary>
    /// This field holds the masked value, so always go through leftBattleNum. Before the first
    /// assignment the field is 0, and leftBattleNum reads back as DATA_INT_KEY (0 ^ K = K) rather
    /// than 0.
    /// </summary>
    private int _leftBattleNum;

    // 战斗的总次数
    public int totalBattleNum = 123;
    // 获胜的次数
    public int winNum = 32;
    // 是否已经同步过自己的最新数据
    public bool hasUpdateSelfData = false;

    /// <summary>
    /// The fixed start of the first season, in TimeUtils' integer time. Every season property below
    /// measures from this value.
    /// </summary>
    public long arenaStartTime;

    /// <summary>
    /// Converts a fixed calendar moment to integer time once per instance; none of the code shown
    /// changes it afterwards.
    /// </summary>
    public ArenaModel()
    {
        DateTime startDate = new DateTime(2017, 10, 1, 9, 0, 0);
        arenaStartTime = TimeUtils.ConvertDateTimeToInt(startDate);
    }

    /// <summary>
    /// Keeps the lowest positive rank seen so far. Because bestArenaRank starts at int.MaxValue,
    /// the first positive rank is always accepted, and 0 or negative values are ignored. Example:
    /// best 12, new 7 gives 7; a later 15 leaves 7.
    /// </summary>
    public void setBestArenaRank(int newRank) {
        if (newRank > 0 && newRank < bestArenaRank) {
            bestArenaRank = newRank;
        }
    }

    /// <summary>
    /// Buys a refill of challenges. It checks, in order, the daily buy limit, whether challenges
    /// are already full, and diamonds. Any failed check warns and returns before anything is spent.
    /// On success it deducts the price, counts the purchase, refills and notifies listeners.
    /// </summary>
    public void resetyChallengeTime()
    {
        if (buyTime >= GameManager.instance.cfgManager.arenaChallengeTimeBuyTime)
        {
            GameManager.instance.viewManager.showWarning("每日最多重置" + GameManager.instance.cfgManager.arenaChallengeTimeBuyTime + "次挑战次数");
            return;
        }

        // The check uses >=, so a count at or above the free allowance refuses the purchase.
        if (leftBattleNum >= GameManager.instance.cfgManager.arenaChallengeFreeTime)
        {
            GameManager.instance.viewManager.showWarning("挑战次数满，无需重置");
            return;
        }

        var needMoney = GameManager.instance.cfgManager.arenaChallengeBuyTimePrice;

        if (GameManager.instance.userModel.money < needMoney)
        {
            GameManager.instance.viewManager.showWarning("钻石不足" + needMoney);
            return;
        }

        // 购买次数
        GameManager.instance.userModel.reduceMoney(needMoney);
        buyTime++;
        // The count is set to the free allowance, not added to it. Example: free 5 with 2 left
        // becomes 5, not 7.
        leftBattleNum = GameManager.instance.cfgManager.arenaChallengeFreeTime;

        // Lets arena UI listeners refresh the displayed challenge count.
        EventsMgr.instance.TriggerEvent(GameEvents.ARENA_CHALLENGE_TIME_CHANGE);
    }

    /// <summary>
    /// Daily reset: clears purchases and restores the free challenges. Nothing is saved here;
    /// saveData must be called to keep the change.
    /// </summary>
    public void onDayChange()
    {
        buyTime = 0;
        leftBattleNum = GameManager.instance.cfgManager.arenaChallengeFreeTime;
    }

    /// <summary>
    /// Serializes only these four fields. areanRank, totalBattleNum and winNum are not stored here;
    /// loadArenaList sets them from the server. The same string goes to local storage and to the
    /// server upload.
    /// </summary>
    private string getProfileJsonData()
    {
        var jsonData = new JsonData();

        // Read through the property, so the unmasked count is written.
        jsonData["leftBattleNum"] = leftBattleNum;
        jsonData["buyTime"] = buyTime;
        jsonData["hasUpdateSelfData"] = hasUpdateSelfData;
        jsonData["bestArenaRank"] = bestArenaRank;
        return jsonData.ToJson();
    }

    /// <summary>
    /// A null profile means nothing has been stored: only leftBattleNum is reset to the free
    /// allowance, and the other fields keep their current values. Otherwise each key is passed,
    /// with its default, to the BaseModel reading helpers.
    /// </summary>
    private void loadProfileFromJsonData(JsonData profileJsonData)
    {
        if (profileJsonData == null)
        {
            leftBattleNum = GameManager.instance.cfgManager.arenaChallengeFreeTime;
            return;
        }

        getDefalutIntValue(profileJsonData, "leftBattleNum", GameManager.instance.cfgManager.arenaChallengeFreeTime, true);
        getDefalutIntValue(profileJsonData, "buyTime", 0);
        getDefaultBoolValueNew(profileJsonData, "hasUpdateSelfData", false);
        getDefalutIntValue(profileJsonData, "bestArenaRank", int.MaxValue);
    }

    public void saveData()
    {
        // Must use the same key as loadFromJson for a saved profile to be found again.
        saveToLocalJsonData(KEY_ARENA_PROFILE, getProfileJsonData());
    }

    public void loadFromJson()
    {
        loadProfileFromJsonData(getJsonDataFromLocalJsonData(KEY_ARENA_PROFILE));
    }

    public override void addUploadData(JsonData jsonData)
    {
        // Adds the profile into an outgoing server payload. setServerData reads it back under the
        // same key.
        saveToServerJsonData(jsonData, KEY_ARENA_PROFILE, getProfileJsonData());
    }

    public override void setServerData(JsonData jsonData)
    {
        loadProfileFromJsonData(getJsonDataFromServerJsonData(jsonData, KEY_ARENA_PROFILE));
    }

    // 失败次数
    public int failNum { get { return this.totalBattleNum - this.winNum; } }
    // 胜率
    public string sucRate { get { return this.totalBattleNum == 0 ? "--" : this.winNum * 100 / this.totalBattleNum + "%"; } }


    /// <summary>
    /// The player snapshot uploaded as "info", taken from myData.
    /// </summary>
    private string createUserArenaInfo()
    {
        return myData.getSelfDataJsonString();
    }

    public delegate void OnLoadBattleLogListHandle(bool isSuc, List<LogBattle> logList, int page, int totalPage);
    /// <summary>
    /// GETs one page of the current user's battle log. A network error warns, logs and reports
    /// failure with a null list and zeros. On success the handler is called without a null check,
    /// so callers must pass one. The casts on totalPage and page throw if those fields are missing
    /// or not ints.
    /// </summary>
    public IEnumerator loadBattleLogList(int page, OnLoadBattleLogListHandle handle)
    {
        StringBuilder sb = new StringBuilder();
        // http://127.0.0.1/android/battleLogList.php?userId=105&page=1
        sb.Append(Main.API_URL + "battleLogList.php");
        sb.Append("?userId=" + GameManager.instance.userModel.userId);
        sb.Append("&page=" + page);

        WWW www = new WWW(sb.ToString());
        // Suspends the coroutine until the request finishes; the method only works when run
        // through StartCoroutine.
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.viewManager.showWarning("加载竞技场记录失败:" + www.error);
            LogManager.instance.postMsg("加载竞技场记录失败:" + www.error);
            if (handle != null)
            {
                handle(false, null, 0, 0);
            }
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            var resultTotalPage = (int)json["totalPage"];
            var resultPage = (int)json["page"];
            var list = new List<LogBattle>();
            loadListFromJsonData<LogBattle>(json["list"], list);

            handle(true, list, resultPage, resultTotalPage);
        }
    }

    /// <summary>
    /// Walks the reward tiers in config order and returns the first with min_rank &lt;= rank and
    /// either rank &lt;= max_rank or max_rank == 0, which marks an open-ended tier. Example: tiers
    /// 1–1, 2–10 and 11–0; rank 57 matches the third. Returns null if nothing matches.
    /// </summary>
    public CfgArenaRank getCurArenaRankRewardInfo(int rank)
    {
        CfgArenaRank cfg = null;
        var list = arenaRankList;
        for (int i = 0, totalCount = list.Count; i < totalCount; i++)
        {
            cfg = list[i];
            if (rank >= cfg.min_rank)
            {
                if (rank <= cfg.max_rank || cfg.max_rank == 0)
                {
                    return cfg;
                }
            }
        }

        return null;
    }

    public delegate void OnGainSeasonRewardHandle(bool isSuc, int rank);
    /// <summary>
    /// Claims the season reward, with userId + KEY_ARENA as the request sign. A reply with state 1
    /// carries an error msg. Any other state must return a rank whose sign equals MD5(rank +
    /// KEY_ARENA_2); otherwise the claim is reported as failed.
    /// </summary>
    public IEnumerator gainSeasonReward(OnGainSeasonRewardHandle handle)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(Main.API_URL + "gainSeasonReward.php");
        sb.Append("?userId=" + GameManager.instance.userModel.userId);
        string sign = StringUtils.Md5(GameManager.instance.userModel.userId + KEY_ARENA);
        sb.Append("&sign=" + sign);

        WWW www = new WWW(sb.ToString());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.viewManager.showWarning("领取赛季奖励失败:" + www.error);
            LogManager.instance.postMsg("领取赛季奖励失败:" + www.error);
            if (handle != null)
            {
                handle(false, 0);
            }
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            var state = (int)json["state"];
            if (state == 1)
            {
                // 错误提示
                string msg = (string)json["msg"];
                GameManager.instance.viewManager.showWarning("领取赛季奖励错误:" + msg);
                LogManager.instance.postMsg("领取赛季奖励错误:" + msg);
                if (handle != null)
                {
                    handle(false, 0);
                }
            }
            else
            {
                var rank = (int)json["rank"];
                var resultSign = (string)json["sign"];
                // The int is turned into its decimal text before the key is appended. The server
                // must hash the same text.
                var checkSign = StringUtils.Md5(rank + KEY_ARENA_2);

                if (checkSign != resultSign)
                {
                    GameManager.instance.viewManager.showWarning("领取赛季奖励返回签名错误:" + GameManager.instance.userModel.userId);
                    LogManager.instance.postMsg("领取赛季奖励返回签名错误:" + GameManager.instance.userModel.userId);
                    if (handle != null)
                    {
                        handle(false, 0);
                    }
                }
                else
                {
                    handle(true, rank);
                }
            }
        }
    }

    public delegate void OnLoadLastSeasonInfoHandle(bool isSuc, int rank, bool hasGain);
    /// <summary>
    /// Fetches last season's rank and whether its reward was already claimed. A network failure
    /// reports hasGain as true, the same as an already-claimed season.
    /// </summary>
    public IEnumerator loadLastSeasonInfo(OnLoadLastSeasonInfoHandle handle)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(Main.API_URL + "lastSeasonInfo.php");
        sb.Append("?userId=" + GameManager.instance.userModel.userId);

        WWW www = new WWW(sb.ToString());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.viewManager.showWarning("加载竞技场上赛季排名失败:" + www.error);
            LogManager.instance.postMsg("加载竞技场上赛季排名失败:" + www.error);
            if (handle != null)
            {
                handle(false, 0, true);
            }
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            var rank = (int)json["rank"];
            var hasGain = (bool)json["hasGain"];
            handle(true, rank, hasGain);
        }
    }

    public delegate void OnLoaddArenaMyRankListHandle(bool isSuc, List<SysArenaRank> rankList, int page, int totalPage);
    /// <summary>
    /// Fetches the ranking page that contains the player. State 1 means the player has no rank:
    /// only a tip is shown and the handler is never called, so a caller waiting on it gets no reply
    /// in that case.
    /// </summary>
    public IEnumerator loadArenaMyRankList(OnLoaddArenaMyRankListHandle handle)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(Main.API_URL + "arenaMyRankList.php");
        sb.Append("?userId=" + GameManager.instance.userModel.userId);

        WWW www = new WWW(sb.ToString());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.viewManager.showWarning("加载竞技场我的排名页失败:" + www.error);
            LogManager.instance.postMsg("arenaMyRankList.php fail:" + www.error);
            if (handle != null)
            {
                handle(false, null, 0, 0);
            }
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            var state = (int)json["state"];
            if (state == 1)
            {
                GameManager.instance.viewManager.showTips("暂未入榜，继续加油");
            }
            else
            {
                var resultTotalPage = (int)json["totalPage"];
                var resultPage = (int)json["page"];
                var rankList = new List<SysArenaRank>();
                loadListFromJsonData<SysArenaRank>(json["list"], rankList);

                handle(true, rankList, resultPage, resultTotalPage);
            }
        }
    }

    /// <summary>
    /// Hashes userId followed by the current server time. Two battles ended at the same serverTime
    /// value get the same id.
    /// </summary>
    private string createBattleId()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(GameManager.instance.userModel.userId);
        sb.Append(TimeUtils.instance.serverTime);
        return StringUtils.Md5(sb.ToString());
    }

    public delegate void OnArenaBattleEndHandle(bool isSuc, int oriRank, int newRank);
    /// <summary>
    /// Reports a battle outcome: result is 1 for a win and 2 for a loss. The sign covers battleId,
    /// attacker, defender and result in that order, then KEY_ARENA_3. A network failure calls the
    /// handler without any warning. States 1 (bad sign) and 2 (unknown player) are only logged, and
    /// the handler is not called.
    /// </summary>
    public IEnumerator arenaBattleEnd(string defenderId, bool isWin, OnArenaBattleEndHandle handle)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(Main.API_URL + "arenaBattleEnd.php");
        var battleId = createBattleId();
        var attakcer = GameManager.instance.userModel.userId;
        var defender = defenderId;
        var result = isWin ? 1 : 2;
        StringBuilder signSb = new StringBuilder();
        signSb.Append(battleId);
        signSb.Append(attakcer);
        signSb.Append(defender);
        signSb.Append(result);
        signSb.Append(KEY_ARENA_3);
        var sign = StringUtils.Md5(signSb.ToString());

        // The query key is spelled "attakcer" and must stay that way to match what the server
        // reads.
        sb.Append("?battleId=" + battleId);
        sb.Append("&attakcer=" + attakcer);
        sb.Append("&defender=" + defender);
        sb.Append("&result=" + result);
        sb.Append("&sign=" + sign);

        WWW www = new WWW(sb.ToString());
        yield return www;
        if (www.error != null)
        {
            LogManager.instance.postMsg("arenaBattleEnd.php fail:" + www.error);
            if (handle != null)
            {
                // 上传战斗记录失败，不弹出提示，忽略此次错误
                handle(false, 0, 0);
            }
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            var state = (int)json["state"];
            if (state == 1)
            {
                LogManager.instance.postMsg("arenaBattleEnd.php sign fail userId:" + GameManager.instance.userModel.userId);
                // 签名校验失败，不提示，忽略此次错误
            }
            else if (state == 2)
            {
                LogManager.instance.postMsg("arenaBattleEnd.php target or selft not exist attakcer:" + attakcer + ",defender" + defender);
                // 目标或自己不存在，不提示，忽略此次错误
            }
            else
            {
                var oldRank = (int)json["attacker_rank_before"];
                var newRank = (int)json["attacker_rank_after"];
                // Only the in-memory best rank is updated here; persisting it needs saveData.
                setBestArenaRank(newRank);
                if (handle != null)
                {
                    handle(true, oldRank, newRank);
                }
            }
        }
    }

    public delegate void OnLoadArenaRankListHandle(bool isSuc, List<SysArenaRank> rankList, int page, int totalPage);
    /// <summary>
    /// Global ranking page, unsigned in both directions. On success the handler is called without a
    /// null check.
    /// </summary>
    public IEnumerator loadAreanRankList(int page, OnLoadArenaRankListHandle handle)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(Main.API_URL + "arenaRankList.php");
        sb.Append("?page=" + page);

        WWW www = new WWW(sb.ToString());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.viewManager.showWarning("加载竞技场排名失败:" + www.error);
            LogManager.instance.postMsg("加载竞技场排名失败:" + www.error);
            if (handle != null)
            {
                handle(false, null, 0, 0);
            }
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            var resultTotalPage = (int)json["totalPage"];
            var resultPage = (int)json["page"];
            var rankList = new List<SysArenaRank>();
            loadListFromJsonData<SysArenaRank>(json["list"], rankList);

            handle(true, rankList, resultPage, resultTotalPage);
        }
    }

    public delegate void OnLoadTargetInfoHandle(bool isSuc, string data);
    /// <summary>
    /// Fetches the opponent at a given rank, signing rank + KEY_ARENA. On success it returns the
    /// data string only when MD5(data + KEY_ARENA_4) equals the returned sign. Failures pass an
    /// error text in the same string parameter, so check isSuc before treating it as opponent info
    /// for battleWithPlayer.
    /// </summary>
    public IEnumerator loadTargetInfo(int rank, OnLoadTargetInfoHandle handle)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(Main.API_URL + "targetInfo.php");
        sb.Append("?rank=" + rank);
        string sign = StringUtils.Md5(rank + KEY_ARENA);
        sb.Append("&sign=" + sign);

        WWW www = new WWW(sb.ToString());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.viewManager.showWarning("加载竞技场对手失败:" + www.error);
            LogManager.instance.postMsg("加载竞技场对手失败:" + www.error);
            if (handle != null)
            {
                handle(false, "加载竞技场对手失败:" + www.error);
            }
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            var state = (int)json["state"];
            if (state == 1)
            {
                string msg = (string)json["msg"];
                GameManager.instance.viewManager.showWarning("加载竞技场对手失败2:" + msg);
                LogManager.instance.postMsg("加载竞技场对手失败2:" + msg);
                if (handle != null)
                {
                    handle(false, "加载竞技场对手失败2:" + msg);
                }
            }
            else
            {
                var resultSign = (string)json["sign"];
                var resultData = (string)json["data"];
                var checkSign = StringUtils.Md5(resultData + KEY_ARENA_4);

                if (checkSign != resultSign)
                {
                    GameManager.instance.viewManager.showWarning("加载竞技场对手签名错误:" + GameManager.instance.userModel.userId);
                    LogManager.instance.postMsg("加载竞技场对手签名错误:" + GameManager.instance.userModel.userId);
                    if (handle != null)
                    {
                        handle(false, "加载竞技场对手签名错误:" + GameManager.instance.userModel.userId);
                    }
                }
                else
                {
                    handle(true, resultData);
                }
            }
        }
    }

    public delegate void OnLoadArenaListHandle(bool isSuccess, string msg);
    /// <summary>
    /// Refreshes the arena screen, signing userId + KEY_ARENA. The reply is checked by hashing
    /// data.ToJson() + user.ToJson() + KEY_ARENA_4, so it passes only if LitJson's re-serialization
    /// here yields exactly the text the server hashed: key order and number format matter.
    /// </summary>
    public IEnumerator loadArenaList(OnLoadArenaListHandle handle)
    {
        StringBuilder sb = new StringBuilder();
        // http://127.0.0.1/android/arenalist.php?userId=105
        sb.Append(Main.API_URL + "arenalist.php");
        sb.Append("?userId=" + GameManager.instance.userModel.userId);
        string sign = StringUtils.Md5(GameManager.instance.userModel.userId + KEY_ARENA);
        sb.Append("&sign=" + sign);

        WWW www = new WWW(sb.ToString());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.viewManager.showWarning("竞技场刷新失败:" + www.error);
            LogManager.instance.postMsg("竞技场刷新失败:" + www.error);
            if (handle != null)
            {
                handle(false, "竞技场刷新失败:" + www.error);
            }
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            var state = (int)json["state"];
            if (state == 1)
            {
                string msg = (string)json["msg"];
                GameManager.instance.viewManager.showWarning("竞技场刷新失败2:" + msg);
                LogManager.instance.postMsg("竞技场刷新失败2:" + msg);
                if (handle != null)
                {
                    handle(false, "竞技场刷新失败2:" + msg);
                }
            }
            else
            {
                var resultSign = (string)json["sign"];
                var resultData = json["data"];
                var resultUser = json["user"];
                var checkSign = StringUtils.Md5(resultData.ToJson() + resultUser.ToJson() + KEY_ARENA_4);

                if (checkSign != resultSign)
                {
                    GameManager.instance.viewManager.showWarning("竞技场刷新签名错误:" + GameManager.instance.userModel.userId);
                    LogManager.instance.postMsg("竞技场刷新签名错误:" + GameManager.instance.userModel.userId);
                    if (handle != null)
                    {
                        handle(false, "竞技场刷新签名错误:" + GameManager.instance.userModel.userId);
                    }
                }
                else
                {
                    // These user fields arrive as JSON strings, and int.Parse throws on text that
                    // is not numeric.
                    this.areanRank = int.Parse((string)resultUser["rank"]);
                    this.totalBattleNum = int.Parse((string)resultUser["totalBattleNum"]);
                    this.winNum = int.Parse((string)resultUser["winNum"]);

                    // Rebuilds targetList before reporting success, so the handler already sees
                    // the new opponents.
                    createArenaTargetList(resultData["list1"], resultData["list2"]);
                    handle(true, null);
                }
            }
        }
    }

    public delegate void OnUploadArenaInfoHandle(bool isSuccess, string msg);
    /// <summary>
    /// POSTs the player snapshot. The sign covers userId, info, lv, hp and skills in that order
    /// plus KEY_ARENA_5; name and type are outside the sign. Failures warn the player only for
    /// TYPE_UPLOAD. An INIT reply that carries a sign is rank-checked with KEY_ARENA_6 before the
    /// best rank is updated.
    /// </summary>
    public IEnumerator uploadArenaInfo(int type, OnUploadArenaInfoHandle handle)
    {
        var userId = GameManager.instance.userModel.userId;
        var info = createUserArenaInfo();
        var lv = userModel.userLv;
        var hp = this.myData.getSelfHp();
        var userName = GameManager.instance.userModel.name;
        var skills = this.myData.getSelfSkills();

        WWWForm form = new WWWForm();
        form.AddField("userId", userId);
        form.AddField("info", info);
        // Prepending string.Empty turns the numbers into text. That is the same text the sign
        // below concatenates, so the form field and the hash stay in step.
        form.AddField("lv", string.Empty + lv);
        form.AddField("hp", string.Empty + hp);
        form.AddField("skills", skills);
        var sign = StringUtils.Md5(userId + info + lv + hp + skills + KEY_ARENA_5);
        form.AddField("sign", sign);
        form.AddField("name", userName);
        form.AddField("type", type);

        WWW www = new WWW(Main.API_URL + "uploadArenaInfo.php", form);
        yield return www;
        if (www.error != null)
        {
            LogManager.instance.postMsg("上传竞技场信息失败:" + www.error);
            if (type == UPLOAD_ARENA_INFO_TYPE_UPLOAD)
            {
                GameManager.instance.viewManager.showWarning("上传竞技场信息失败");
            }
            if (handle != null)
            {
                handle(false, www.error);
            }
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            var state = (int)json["state"];
            if (state == 1)
            {
                string msg = (string)json["msg"];
                LogManager.instance.postMsg("上传竞技场信息失败2:" + msg);
                if (type == UPLOAD_ARENA_INFO_TYPE_UPLOAD)
                {
                    GameManager.instance.viewManager.showWarning(msg);
                }
                if (handle != null)
                {
                    handle(false, msg);
                }
            }
            else if (type == UPLOAD_ARENA_INFO_TYPE_INIT)
            {
                // An INIT reply without a sign still counts as success, but the best rank is left
                // alone.
                if (json.Contains("sign"))
                {
                    var resultSign = (string)json["sign"];
                    var resultRank = (int)json["rank"];
                    var checkSign = StringUtils.Md5(resultRank + KEY_ARENA_6);

                    if (checkSign != resultSign)
                    {
                        LogManager.instance.postMsg("上传竞技场信息失败返回签名错误:" + GameManager.instance.userModel.userId);
                        if (handle != null)
                        {
                            handle(false, null);
                        }
                    }
                    else
                    {
                        setBestArenaRank(resultRank);
                        handle(true, null);
                    }
                }
                else
                {
                    handle(true, null);
                }

            }
            else
            {
                handle(true, null);
            }
        }
    }

    public long firstSeasonStartTime { get { return arenaStartTime; } }
    /// <summary>
    /// Each season lasts 518400 + 43200 = 561600 units within a 604800 period, leaving a 43200 gap
    /// before the next one starts.
    /// </summary>
    public long firstSeasonEndTime { get { return firstSeasonStartTime + 518400L + 43200L; } }
    public long curSeasonStartTime
    {
        get
        {
            // Example: delta 1,300,000 gives 1300000 / 604800 = 2 whole periods, so the season
            // starts at arenaStartTime + 1,209,600. The division is already integer long division;
            // a negative delta truncates toward zero, so before the first start this returns
            // arenaStartTime.
            var delta = TimeUtils.instance.serverTime - arenaStartTime;
            int times = (int)Mathf.Floor(delta / 604800L);
            return arenaStartTime + times * 604800;
        }
    }
    /// <summary>
    /// True from the first start through the current season's end. It is false before
    /// arenaStartTime and during the 43200 gap after curSeasonEndTime.
    /// </summary>
    public bool isSeasonOpening { get { return TimeUtils.instance.serverTime >= firstSeasonStartTime && TimeUtils.instance.serverTime <= curSeasonEndTime; } }
    public long curSeasonEndTime { get { return curSeasonStartTime + 518400L + 43200L; } }
    public long nextSeasonStartTime { get { return curSeasonStartTime + 604800L; } }
    public long nextSeasonEndTime { get { return nextSeasonStartTime + 518400L + 43200L; } }

    private List<CfgArenaRank> _arenaRankList;
    /// <summary>
    /// Parsed once from the CfgArenaRewards config and cached. The entry order in that config
    /// decides which tier getCurArenaRankRewardInfo matches first.
    /// </summary>
    public List<CfgArenaRank> arenaRankList
    {
        get
        {
            if (_arenaRankList == null)
            {
                this._arenaRankList = new List<CfgArenaRank>();
                JsonData jsonData = JsonMapper.ToObject(CfgManager.loadJson("CfgArenaRewards"));

                CfgManager.loadListFromJsonArray<CfgArenaRank>(jsonData, this._arenaRankList);
            }
            return _arenaRankList;
        }
    }
    /// <summary>
    /// myData supplies the local player's snapshot, HP and skills for uploads.
    /// </summary>
    BattlePlayerData myData = new BattlePlayerData();
    Dictionary<int, SysArenaPet> _petDic = new Dictionary<int, SysArenaPet>();
    Dictionary<int, SysArenaSkill> _skillDic = new Dictionary<int, SysArenaSkill>();

    /// <summary>
    /// Filled from opponent info by battleWithPlayer and passed into the arena battle.
    /// </summary>
    BattlePlayerData targetData = new BattlePlayerData();

    List<SysArenaRank> _targetList = new List<SysArenaRank>();

    /// <summary>
    /// Parses the opponent, fires the battle start event, spends one challenge, notifies listeners,
    /// then starts the arena battle. The count is not checked here, so callers must confirm a
    /// challenge remains; the decrement has no floor.
    /// </summary>
    public void battleWithPlayer(SysArenaRank target, string info)
    {
        targetData.fromJsonString(info);
        EventsMgr.instance.TriggerEvent(GameEvents.ARENA_BATTLE_START);
        // Goes through the property, so the mask is removed and reapplied.
        leftBattleNum--;
        EventsMgr.instance.TriggerEvent(GameEvents.ARENA_CHALLENGE_TIME_CHANGE);
        BattleLogic.instance.initBattleData(BattleLogic.BATTLE_TYPE.ARENA, new ArenaBattleData(this.targetData, target));
    }

    private void createArenaTargetList(JsonData list1JsonData, JsonData list2JsonData)
    {
        var list1 = new List<SysArenaRank>();
        loadListFromJsonData<SysArenaRank>(list1JsonData, list1);
        var list2 = new List<SysArenaRank>();
        loadListFromJsonData<SysArenaRank>(list2JsonData, list2);

        createArenaTargetByList(list1, list2);
    }

    /// <summary>
    /// Clears and refills targetList from two lists, each sorted by ascending rank number. list1
    /// positions 0–4 get grades 5, 4, 3, 2, 1 and winMoney 5, 3, 2, 2, 1; later positions get grade
    /// 1 and winMoney 1. list2 gives grade 2 and winMoney 2 to its first entry, then 1. The result
    /// is list1 followed by list2.
    /// </summary>
    public void createArenaTargetByList(List<SysArenaRank> list1, List<SysArenaRank> list2)
    {
        if (this._targetList == null)
        {
            this._targetList = new List<SysArenaRank>();
        }
        this._targetList.Clear();

        // Sorts in place, so the caller's lists come back reordered.
        list1.Sort(new Comparison<SysArenaRank>(SortArenaTarget));
        list2.Sort(new Comparison<SysArenaRank>(SortArenaTarget));

        int totalCount1 = list1.Count;
        int grade = 0;
        // 前面5个，grade算出
        for (int i = 0; i < totalCount1; i++)
        {
            grade = 5 - i;
            grade = grade <= 0 ? 1 : grade;
            list1[i].grade = grade;
            if (grade == 5)
            {
                list1[i].winMoney = 5;
            }
            else if (grade == 4)
            {
                list1[i].winMoney = 3;
            }
            else if (grade == 3)
            {
                list1[i].winMoney = 2;
            }
            else
            {
                list1[i].winMoney = grade;
            }
        }
        int totalCount2 = list2.Count;
        for (int i = 0; i < totalCount2; i++)
        {
            grade = 2 - i;
            grade = grade <= 0 ? 1 : grade;
            list2[i].grade = grade;
            list2[i].winMoney = grade;
        }

        this._targetList.AddRange(list1);
        this._targetList.AddRange(list2);
    }

    private int SortArenaTarget(SysArenaRank a, SysArenaRank b)
    {
        return a.rank - b.rank;
    }

    /// <summary>
    /// Returns the live list, not a copy. The next refresh clears and refills this same instance.
    /// </summary>
    public List<SysArenaRank> targetList { get { return this._targetList; } }
}

/// <summary>
/// A pet placed in a slot. It round-trips pos, percentValue and cfgPetId through JSON; fromJson's
/// int casts throw if a field is missing.
/// </summary>
public class SysArenaPet : IMetaData
{
    public int pos = 1;
    public int percentValue;
    public int cfgPetId;

    public SysArenaPet() { }

    public void fromJson(JsonData data)
    {
        pos = (int)data["pos"];
        percentValue = (int)data["percentValue"];
        cfgPetId = (int)data["cfgPetId"];
    }

    public JsonData toJsonData()
    {
        var data = new JsonData();
        data["pos"] = pos;
        data["percentValue"] = percentValue;
        data["cfgPetId"] = cfgPetId;
        return data;
    }

    /// <summary>
    /// Keys the record by slot, so two pets with the same pos share one key.
    /// </summary>
    public int getIntKey()
    {
        return pos;
    }
}

/// <summary>
/// A skill in a slot, round-tripping pos, cfgSkillId, cd and level through JSON.
/// </summary>
public class SysArenaSkill : IMetaData
{
    public int pos;
    public int cfgSkillId;
    public int cd;
    public int level;

    public SysArenaSkill() { }

    /// <summary>
    /// cd is an integer scaled by 10000 and floored at 0.1. Example: 25000 gives 2.5; 500 gives
    /// 0.05, which is raised to 0.1.
    /// </summary>
    public float realCd { get { return Mathf.Max(0.1f, this.cd * 0.0001f); } }
    /// <summary>
    /// Looked up in the config on every access, not cached.
    /// </summary>
    public CfgManager.CfgSkill cfgSkill { get { return GameManager.instance.cfgManager.getSkill(cfgSkillId); } }

    public void fromJson(JsonData data)
    {
        pos = (int)data["pos"];
        cfgSkillId = (int)data["cfgSkillId"];
        cd = (int)data["cd"];
        level = (int)data["level"];
    }

    public JsonData toJsonData()
    {
        var data = new JsonData();
        data["pos"] = pos;
        data["cfgSkillId"] = cfgSkillId;
        data["cd"] = cd;
        data["level"] = level;
        return data;
    }

    /// <summary>
    /// Keyed by slot position, the same way as SysArenaPet.
    /// </summary>
    public int getIntKey()
    {
        return pos;
    }
}
