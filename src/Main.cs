/*
 * Boots the game and links its startup steps. Start registers the singleton, adds the view, drag,
 * time and resource managers to the Canvas, registers views and starts GameManager. startGame or
 * startFromServerData then loads saved data, repairs armor when the config asks for it, and asks
 * the server to check the user; only a successful check shows the main UI and uploads arena data.
 * Pausing or quitting records the hang-up start time and saves, and resuming grants the hang-up
 * reward.
 */
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class Main : MonoBehaviour {
    /// <summary>
    /// Taken from an environment variable when it is set, otherwise from a built-in address.
    /// </summary>
    public static readonly string SERVER_URL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://203.0.113.49/android/";
    public static readonly string API_URL = Environment.GetEnvironmentVariable("GAME_API_URL") ?? "http://203.0.113.10/android/";
    public const string RES_URL = "http://gameres.example/android/";
    public GameObject bloodPrefab;
    public GameObject tipsPrefab;
    public Material spriteGrayMaterial;
    public Sprite[] priceTypeSprite;
    public Sprite[] vipTypeSprite;
    private static Main _instance = null;
       public static Main instance
    {
        get
        {
            return _instance;
        }
    }
    public Sprite normalVipSprite
    {
        get
        {
            // vipTypeSprite needs at least two entries: index 0 is normal, index 1 is super.
            return vipTypeSprite[0];
        }
    }

    public Sprite superVipSprite
    {
        get
        {
            return vipTypeSprite[1];
        }
    }
    public GameObject rootCanvas;
    public ShareSDKUtils ssdkUtils;
	// Use this for initialization
	void Start () {
        // Set here, so instance is null until Start has run.
        _instance = this;
        GameObject canvas = GameObject.Find("Canvas");
        rootCanvas = canvas.gameObject;
        ssdkUtils = GameObject.Find("Main Camera").GetComponent<ShareSDKUtils>();
        old.ViewManager viewManager = canvas.AddComponent<old.ViewManager>();
        DragManager dragManager = canvas.AddComponent<DragManager>();
        NewViewReg.instance.registerViews();
        TimeUtils timeUtils = canvas.AddComponent<TimeUtils>();
        ResouceLoadManager resManager = canvas.AddComponent<ResouceLoadManager>();
        // The managers must exist before init receives them, and init must come before start.
        GameManager.instance.init(viewManager, dragManager,resManager);
        GameManager.instance.start();
    }

    public void startFromServerData(OnCheckStateErrorHandle handle)
    {
        // A failed load returns without calling handle.
        if(!GameManager.instance.loadGameDataFromServer())
        {
            return;
        }
        repairArmor();
        StartCoroutine(checkUserId(handle));
    }

    public void startGame(OnCheckStateErrorHandle handle)
    {
        if(!GameManager.instance.loadGameDataFromLocal())
        {
            return;
        }
        repairArmor();
        StartCoroutine(checkUserId(handle));
    }

    private void repairArmor()
    {
        if(GameManager.instance.cfgManager.needRepairArmor)
        {
            GameManager.instance.userModel.repairArmor();
        }
    }

    private IEnumerator checkUserId(OnCheckStateErrorHandle handle)
    {
        StringBuilder url = new StringBuilder();
        url.Append(SERVER_URL + "checkuserId.php");
        string userId = GameManager.instance.userModel.userId;
        string userName = WWW.EscapeURL(GameManager.instance.userModel.name);
        int gold = GameManager.instance.userModel.gold;
        int money = GameManager.instance.userModel.money;
        int vipdays = GameManager.instance.userModel.vipLeftDays;
        // The query carries the id, escaped name, gold, money and vip days. The sign hashes the
        // id, gold, money and vip days in that order with a fixed key so the server can check
        // them.
        url.Append("?document_id=" + userId);
        url.Append("&user_name=" + userName);
        url.Append("&gold=" + gold);
        url.Append("&money=" + money);
        url.Append("&vip_days=" + vipdays);
        string sign = StringUtils.Md5(userId + gold + money + vipdays + "YOUR_SIGN_KEY");
        url.Append("&sign=" + sign);
        WWW www = new WWW(url.ToString());
        yield return www;
        if(www.error != null)
        {
            handle.Invoke("网络连接异常");
            LogManager.instance.postMsg("检测玩家状态失败:" + www.error);
        }
        else
        {
            // The reply is pipe-separated: signature error flag, data error flag, permission,
            // message. For example, "0|0|0|ok" counts as a normal login. Fewer than four fields,
            // or a non-numeric flag, makes this parsing throw.
            string[] result = www.text.Split('|');
            int getindex = 0;
            bool isMd5Error = 1 == int.Parse(result[getindex++]);
            bool isDataError = 1 == int.Parse(result[getindex++]);
            int permission = int.Parse(result[getindex++]);
            string msg = result[getindex++];
            if(isMd5Error)
            {
                handle.Invoke(msg);
                LogManager.instance.postMsg("玩家签名错误:" + msg);
            }
            else
            {
                // Any non-zero permission passes the server message to handle instead of logging
                // in.
                bool isNormal = 0 == permission;
                if(isNormal)
                {
                    GameManager.instance.onLoginHandle();
                    GameManager.instance.viewManager.showMainUI();
                    GameManager.instance.onShowMainUI();
                    onLoginHandle();
                }
                else
                {
                    handle.Invoke(msg);
                }
            }
        }
    }

    private void onLoginHandle()
    {
        // The flag is set only in the success callback, so later logins retry the upload until one
        // succeeds.
        if(!GameManager.instance.arenaModel.hasUpdateSelfData)
        {
            StartCoroutine(GameManager.instance.arenaModel.uploadArenaInfo(1, onArenaInfoUpdated));
        }
    }

    private void onArenaInfoUpdated(bool isSuc,string msg)
    {
        if(isSuc)
        {
            GameManager.instance.arenaModel.hasUpdateSelfData = true;
        }
    }

    private void onSureQuitGame(object sureParams)
    {
        Application.Quit();
    }

	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Sure quits. No cancel handler is given, so closing only dismisses the alert.
            GameManager.instance.viewManager.showAlert("确定退出游戏?", onSureQuitGame, null, null);
        }
	}

    ////测试代码
    private void onTestServerTime(object data)
    {
        Debug.Log("onTestServerTime");
    }

    private IEnumerator uploadInfo()
    {
        WWWForm form = new WWWForm();
        form.AddField("name", "中文");
        WWW www = new WWW(SERVER_URL + "ttt.php", form);
        yield return www;
        Debug.Log(www.text);
    }

    private List<T> RandomSortList<T>(List<T> ListT)
    {
        List<T> newList = new List<T>();
        foreach (T item in ListT)
        {
            // Inserting each element at a random index from 0 to the current count shuffles into a
            // new list; the input list is left unchanged.
            newList.Insert(UnityEngine.Random.Range(0, newList.Count + 1), item);
        }
        return newList;
    }

    void OnApplicationQuit()
    {
        LogManager.instance.Log("OnApplicationQuit");
        // The hang-up start time is recorded before saving so the saved data holds it.
        GameManager.instance.logHangupStarttime();
        LogManager.instance.Log("OnApplicationQuit:" + GameManager.instance.userModel.lastHangupStartTime);
        LogManager.instance.Log("OnApplicationQuit:" + TimeUtils.instance.getTimeFormatByTimeStamp(GameManager.instance.userModel.lastHangupStartTime));
        GameManager.instance.saveGameData();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            LogManager.instance.Log("OnApplicationPause");
            GameManager.instance.logHangupStarttime();
            GameManager.instance.saveGameData();
            LogManager.instance.Log("暂停");
        }
        else
        {
            LogManager.instance.Log("重新进");
            // Resuming does not save; it only grants the reward for the time spent paused.
            GameManager.instance.gainHangupRewardFromPause();
        }
    }
    public delegate void OnCheckStateErrorHandle(string error);
}
