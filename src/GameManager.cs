/*
 * Holds the game-wide state behind a lazily created singleton: the config manager, the view, drag
 * and resource managers, and the player's data models. Loading, saving and upload serialization
 * each walk over the same models in a fixed sequence, and both load paths finish by recomputing
 * hero attributes and running the shop and daily checks. Saving and the idle-reward paths run only
 * after data has been loaded and onLoginHandle has been called. The expected order is therefore
 * init and setCfgManager, then a local or server load, then login. Resuming from pause fetches
 * server time first and acts only in its callback.
 */
using UnityEngine;
using System.Security.Cryptography;

public class GameManager
{
    private static GameManager _instance = null;

    private CfgManager _cfgManager;

    private const string DATA_KEY = "DATA_KEY_PLACEHOLDER";
    private bool isGameDataLoaded = false;//sdk init后加载数据,防止sdk没初始化完成,游戏数据就赋初值
    private bool isLogin = false;//是否已经登陆


    /// <summary>
    /// Builds every model up front, so the model properties are non-null from the first access,
    /// before any data is loaded.
    /// </summary>
    private GameManager()
    {
        _userModel = new UserModel();
        _secretModel = new SecretModel();
        _armorModel = new ArmorModel();
        _cloudDocumentModel = new CloudDocumentModel();
        _signModel = new SignModel();
        _arenaModel = new ArenaModel();
        _runeModel = new RuneModel();
        _talentModel = new Assets.Scripts.model.TalentModel();
        _activityModel = new AssemblyCSharp.Scripts.model.ActivityModel();
        _vipMode = new VipModel();
    }

    /// <summary>
    /// Creates the manager on first read. The constructor is private, so this property is the only
    /// way to obtain an instance.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new GameManager();
            }
            return _instance;
        }
    }

    public void setCfgManager(CfgManager cm)
    {
        _cfgManager = cm;
    }

    public CfgManager cfgManager
    {
        get
        {
            return _cfgManager;
        }
    }

    /// <summary>
    /// True once the role key exists in MyPrefs; loadGameDataFromServer writes that key.
    /// </summary>
    public bool hasPlayerData
    {
        get
        {
            return MyPrefs.HasKey("CREATE_ROLE_KEY_2");
        }
    }

    /// <summary>
    /// Both hangup calls are ignored until data is loaded and login is flagged, so calls made
    /// earlier are dropped rather than queued.
    /// </summary>
    public void showHangUpReward()
    {
        if(isGameDataLoaded && isLogin)
        {
            _userModel.showHangUpReward();
        }
    }

    public void logHangupStarttime()
    {
        if(isGameDataLoaded && isLogin)
        {
            _userModel.logHangupStarttime();
        }
    }

    //离线有聊
    public void gainHangupRewardFromPause()
    {
        // The reward is not granted here. The server time request is asynchronous, and
        // onLoadServerTimeHandler does the work when the answer arrives.
        if (isGameDataLoaded && isLogin)
        {
            LogManager.instance.Log("lastHangupStartTime:" + TimeUtils.instance.getTimeFormatByTimeStamp(instance.userModel.lastHangupStartTime));
            TimeUtils.instance.loadTimeFromServer(onLoadServerTimeHandler);
        }
    }

    /// <summary>
    /// A failed time request shows the error and returns to the login screen. On success, the
    /// hangup reward, shop refresh checks and daily checks run against the new time.
    /// RESTART_FROM_PAUSE is raised last, so listeners see the updated data.
    /// </summary>
    private void onLoadServerTimeHandler(bool isError, string errorMsg)
    {
        if(isError)
        {
            instance.viewManager.showTips(errorMsg);
            instance.viewManager.quitToLoginUI();
        }
        else
        {
            LogManager.instance.Log("curTime:" + TimeUtils.instance.getTimeformat());
            instance.showHangUpReward();
            userModel.checkAutoRefreshShop();
            userModel.checkShopRefreshByMoneyDailyNum();
            userModel.checkDailyDataWhenLoginOrFromPauseOrPassedNewDay();
            EventsMgr.instance.TriggerEvent(GameEvents.RESTART_FROM_PAUSE, null);
        }
    }

    public void saveGameData()
    {
        LogManager.instance.Log("saveGameData isGameDataLoaded:"+isGameDataLoaded);
        if(isGameDataLoaded && isLogin)
        {
            realSaveGameData();
			LogManager.instance.Log("saveGameData success");
        }
    }

    /// <summary>
    /// Writes all models without the loaded and login checks, so it can run right after server data
    /// has been applied.
    /// </summary>
    public void saveByLoadFromServerData()
    {
        realSaveGameData();
    }

    /// <summary>
    /// Each model writes its own entries, and MyPrefs.Save runs last to persist them together.
    /// </summary>
    private void realSaveGameData()
    {
        _userModel.saveData();
        _cloudDocumentModel.saveData();
        _secretModel.saveData();
        _signModel.saveData();
        _armorModel.saveData();
        _arenaModel.saveData();
        _runeModel.saveData();
        _talentModel.saveData();
        _activityModel.saveData();
        MyPrefs.Save();
    }

    /// <summary>
    /// Every model adds its fields to one shared JsonData object, which is then serialized into a
    /// single string. loadDataFromServer parses a string of the same kind.
    /// </summary>
    public string createUploadData()
    {
        LitJson.JsonData json = new LitJson.JsonData();
        _userModel.addUploadData(json);
        _secretModel.addUploadData(json);
        _signModel.addUploadData(json);
        _armorModel.addUploadData(json);
        _cloudDocumentModel.addUploadData(json);
        _arenaModel.addUploadData(json);
        _runeModel.addUploadData(json);
        _talentModel.addUploadData(json);
        _activityModel.addUploadData(json);
        string returns = json.ToJson();
        return returns;
    }

    /// <summary>
    /// Each model picks its own part out of the parsed object, then resetAllData recomputes the
    /// derived values. This method does not set isGameDataLoaded; loadGameDataFromServer does.
    /// </summary>
    public void loadDataFromServer(string info)
    {
        LitJson.JsonData json = LitJson.JsonMapper.ToObject(info);
        _userModel.setServerData(json);
        _secretModel.setServerData(json);
        _signModel.setServerData(json);
        _armorModel.setServerData(json);
        _cloudDocumentModel.setServerData(json);
        _arenaModel.setServerData(json);
        _runeModel.setServerData(json);
        _talentModel.setServerData(json);
        _activityModel.setServerData(json);
        resetAllData();
    }

    /// <summary>
    /// Applies the server document held by cloudDocumentModel and marks that a role exists, so
    /// hasPlayerData turns true. It then stamps the current device identifier into the user data
    /// before flagging the data as loaded, and always returns true.
    /// </summary>
    public bool loadGameDataFromServer()
    {
        loadDataFromServer(instance.cloudDocumentModel.serverJsonString);
        MyPrefs.SetString("CREATE_ROLE_KEY_2", "oh");
        _userModel.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;//将设备号记录到游戏记录文件中
        isGameDataLoaded = true;
        return true;
    }

    /// <summary>
    /// Models read their local data in the same order that realSaveGameData writes it, and the
    /// derived values are recomputed afterwards. Always returns true.
    /// </summary>
    public bool loadGameDataFromLocal()
    {
        LogManager.instance.Log("loadGameData");
        _userModel.loadFromJson();
        _cloudDocumentModel.loadFromJson();
        _secretModel.loadFromJson();
        _signModel.loadFromJson();
        _armorModel.loadFromJson();
        _arenaModel.loadFromJson();
        _runeModel.loadFromJson();
        _talentModel.loadFromJson();
        _activityModel.loadFromJson();
        resetAllData();
        isGameDataLoaded = true;
        return true;
    }

    /// <summary>
    /// for re-login
    /// </summary>
    private void resetAllData()
    {
        // Recomputes hero attributes from the loaded data and runs the shop and daily checks, so
        // time-based state is brought up to date after either load path.
        _userModel.role.resetHeroAttri();
        _userModel.checkAutoRefreshShop();
        _userModel.checkShopRefreshByMoneyDailyNum();
        _userModel.checkDailyDataWhenLoginOrFromPauseOrPassedNewDay();
    }

    public void onLoginHandle()
    {
        isLogin = true;
    }

    public void onShowMainUI()
    {
        // The daily flag is set right after the notice panel opens, so the panel shows at most
        // once per day.
        if(userModel.isTodayNeedShowNotice)
        {
            instance.viewManager.showPanel<PanelNotice>(null);
            userModel.setDailyFlag(UserModel.DAILY_FLAG_SHOW_NOTICE);
        }
    }

    /// <summary>
    /// Hashes the UTF-16 little-endian bytes of the string (Encoding.Unicode), so the result
    /// matches only digests computed over that same encoding. The 16 digest bytes become 32
    /// lowercase hex characters.
    /// </summary>
    public static string GetMD5(string myString)
    {
        MD5CryptoServiceProvider fmd5 = new MD5CryptoServiceProvider();
        byte[] byteNew = System.Text.Encoding.Unicode.GetBytes(myString);
        byte[] byteMD5 = fmd5.ComputeHash(byteNew);
        string resultString = null;
        for (int i = 0; i < byteMD5.Length; i++)
            resultString = resultString + byteMD5[i].ToString("x2");
        return resultString;
    }

    /// <summary>
    /// Dispatches on the item's runtime type. Goods go by goodType to their panel, armor goes to
    /// the armor panel with the hero, and pet fragments go to the buff panel. An unlisted good type
    /// also opens the buff panel, while an item of any other type, or null, matches no branch and
    /// does nothing.
    /// </summary>
    public void onClickGood(UserModel.SysHero hero, UserModel.SysPackItem item)
    {
        if (item is UserModel.SysGood)
        {
            UserModel.SysGood good = item as UserModel.SysGood;
            if (good.goodType == CfgManager.CfgGood.TYPE_BOX)
            {
                instance.viewManager.showGoodBox(good);
            }
            else if (good.goodType == CfgManager.CfgGood.TYPE_BUFF)
            {
                instance.viewManager.showGoodBuff(good);
            }
            else if (good.goodType == CfgManager.CfgGood.TYPE_PACK)
            {
                instance.viewManager.showGoodPack(good);
            }
            else if (good.goodType == CfgManager.CfgGood.TYPE_STRONG_STONE)
            {
                instance.viewManager.showGoodStrongStone(good);
            }
            else if (good.goodType == CfgManager.CfgGood.TYPE_UPGRADE_STONE)
            {
                instance.viewManager.showGoodUpgradeStone(good);
            }
            else if (good.goodType == CfgManager.CfgGood.TYPE_GEMSTONE)
            {
                instance.viewManager.showGoodGemstone(good);
            }
            else if (good.goodType == CfgManager.CfgGood.TYPE_IDENTIFY_SCROLL)
            {
                instance.viewManager.showGoodIdentifyScroll(good);
            }
            else
            {
                instance.viewManager.showGoodBuff(good);
            }
        }
        else if (item is UserModel.SysArmor)
        {
            UserModel.SysArmor armor = item as UserModel.SysArmor;
            instance.viewManager.showArmor(armor, hero);
        }
        else if(item is UserModel.SysPetFragment)
        {
            UserModel.SysPetFragment sysFragment = item as UserModel.SysPetFragment;
            instance.viewManager.showGoodBuff(sysFragment);
        }
    }

    private old.ViewManager _viewManager;
    private DragManager _dragManager;
    private ResouceLoadManager _resLoadManager;

    public old.ViewManager viewManager
    {
        get
        {
            return _viewManager;
        }
    }

    public DragManager dragManager
    {
        get
        {
            return _dragManager;
        }
    }

    public ResouceLoadManager resLoadManager
    {
        get
        {
            return _resLoadManager;
        }
    }

    /// <summary>
    /// The view manager is initialized with this instance and the resource manager is initialized
    /// right away; the drag manager is only stored.
    /// </summary>
    public void init(old.ViewManager viewManager, DragManager dragManager, ResouceLoadManager resLoadManager)
    {
        this._viewManager = viewManager;
        _viewManager.init(this);
        this._dragManager = dragManager;
        this._resLoadManager = resLoadManager;
        _resLoadManager.init();
    }

    /// <summary>
    /// Requires init to have run, because it calls into the stored view manager.
    /// </summary>
    public void start()
    {
        _viewManager.startGame();
    }

    private UserModel _userModel;
    private SecretModel _secretModel;
    private ArmorModel _armorModel;
    private CloudDocumentModel _cloudDocumentModel;
    private SignModel _signModel;
    private ArenaModel _arenaModel;
    private RuneModel _runeModel;
    private Assets.Scripts.model.TalentModel _talentModel;
    private AssemblyCSharp.Scripts.model.ActivityModel _activityModel;
    private VipModel _vipMode;

    public UserModel userModel
    {
        get
        {
            return _userModel;
        }
    }

    public SecretModel secretModel
    {
        get
        {
            return _secretModel;
        }
    }

    public ArmorModel armorModel
    {
        get
        {
            return _armorModel;
        }
    }

    public CloudDocumentModel cloudDocumentModel
    {
        get
        {
            return _cloudDocumentModel;
        }
    }

    public SignModel signModel
    {
        get
        {
            return _signModel;
        }
    }

    public ArenaModel arenaModel
    {
        get
        {
            return _arenaModel;
        }
    }

    public RuneModel runeModel
    {
        get
        {
            return _runeModel;
        }
    }

    public Assets.Scripts.model.TalentModel talentModel
    {
        get
        {
            return _talentModel;
        }
    }

    public AssemblyCSharp.Scripts.model.ActivityModel activityModel
    {
        get
        {
            return _activityModel;
        }
    }

    public VipModel vipMode
    {
        get
        {
            return _vipMode;
        }
    }
}
