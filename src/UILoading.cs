/*
 * Runs the startup screen that gets the game from launch to a playable session. Start wires the
 * buttons and points FileUtils at the temporary cache, then startFlow runs three steps in order:
 * it copies bundled resources out of StreamingAssets when the stored client version differs from
 * Application.version, it shows or hides the document button, and it fetches a signed server
 * config. If the signature matches, the config is kept in serverCfg and VersionManager runs its
 * check, whose callbacks decide whether Start or Update is shown. Pressing Start fetches server
 * time, applies serverCfg to a fresh CfgManager, loads the asset bundles and audio, and then
 * reports to whichever OnLoginHandle was stored for that run.
 */
using AssemblyCSharp.Scripts.utils;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UILoading : MonoBehaviour
{
	private Button buttonStart;
	private Button ButtonDel;
	private Text textNotice;
	private Image loading;
	private Text TextMsg;
	private Button ButtonDelCache;
	private Button ButtonDownloadDocument;
	private Button ButtonUpdate;
	private Text TextVersion;
	/// <summary>
	/// Secret appended to the config text before hashing, so the sign the server sends can be
	/// checked against a local MD5.
	/// </summary>
	public static string KEY_SERV_DATA = "YOUR_SERVER_DATA_KEY";
	/// <summary>
	/// Bundle names that initResouce queues for loading after login.
	/// </summary>
	public const string ASSETSBUNDLE_NPC = "npc.bundle";
	public const string ASSETSBUNDLE_GOODS = "goods.bundle";
	public const string ASSETSBUNDLE_ARMORS = "armors.bundle";
	public const string ASSETSBUNDLE_DISCOUNT = "discount.bundle";
	public const string ASSETSBUNDLE_SECRET = "secret.bundle";
	public const string ASSETSBUNLDE_RUNES = "runes.bundle";
	public const string ASSETSBUNDLE_ACTIVITYS = "activitys.bundle";
	public const string ASSETSBUNLDE_TALENTS = "talents.bundle";
	public const string ASSETSBUNLDE_MAINUI = "mainui.bundle";
	private const string KEY_INIT_RES = "GUIXIUXIAN_KEY_INIT_RES";
	/// <summary>
	/// PlayerPrefs key for the last client version whose resources were copied; the version helpers
	/// below spell out the same literal.
	/// </summary>
	private const string KEY_CLIENT_VERSION = "GUIXIUXIAN_KEY_CLIENT_VERSION_1";
	/// <summary>
	/// Parsed server config; null until loadNotice gets a response and parses it, and read later by
	/// onUpdateComplete, jumpToAppstore and initResouce.
	/// </summary>
	private JsonData serverCfg;
	/// <summary>
	/// Callback for the login run in progress; startLoginFlow overwrites it, so only the most
	/// recent caller is told the result.
	/// </summary>
	private UILoading.OnLoginHandle onLoginHandle;
	private void Start()
	{
		// Forwards every Unity log entry to onHandleLog from here on, so errors raised during the
		// loading steps below are reported as well.
		Application.logMessageReceived += new Application.LogCallback(this.onHandleLog);
		this.buttonStart = base.transform.Find("ButtonStart").GetComponent<Button>();
		this.ButtonDel = base.transform.Find("ButtonDel").GetComponent<Button>();
		this.ButtonUpdate = base.transform.Find("ButtonUpdate").GetComponent<Button>();
		this.ButtonDelCache = base.transform.Find("ButtonDelCache").GetComponent<Button>();
		this.ButtonDownloadDocument = base.transform.Find("ButtonDownloadDocument").GetComponent<Button>();
		this.textNotice = base.transform.Find("Scroll View/Viewport/Content").GetComponent<Text>();
		this.loading = base.transform.Find("ImageLoading").GetComponent<Image>();
		this.TextMsg = base.transform.Find("TextMsg").GetComponent<Text>();
		this.TextMsg.text = string.Empty;
		this.TextVersion = base.transform.Find("TextVersion").GetComponent<Text>();
		this.TextVersion.text = string.Empty;
		this.buttonStart.onClick.AddListener(delegate()
		{
			this.OnBtnStartClick();
		});
		this.ButtonDel.onClick.AddListener(delegate()
		{
			this.OnBtnDelClick();
		});
		this.ButtonUpdate.onClick.AddListener(new UnityEngine.Events.UnityAction(this.onButtonUpdateClick));
		this.ButtonDelCache.onClick.AddListener(delegate()
		{
			this.OnButtonDelCache();
		});
		// Start and Update stay hidden until the version check or the update callbacks decide
		// which one to show.
		this.buttonStart.gameObject.SetActive(false);
		this.ButtonUpdate.gameObject.SetActive(false);
		this.ButtonDownloadDocument.onClick.AddListener(delegate()
		{
			this.OnButtonDownloadDocumentCache();
		});
		this.textNotice.text = string.Empty;
		this.loading.fillAmount = 1f;
		LogManager.instance.Log("SystemInfo.deviceUniqueIdentifier:" + SystemInfo.deviceUniqueIdentifier);
		LogManager.instance.Log("Application.temporaryCachePath:" + Application.temporaryCachePath);
		LogManager.instance.Log("Application.dataPath:" + Application.dataPath);
		LogManager.instance.Log("Application.streamingAssetsPath:" + Application.streamingAssetsPath);
		// Must be set before startFlow, because FileUtils writes and reads copied resources
		// relative to this base path.
		FileUtils.BasePath = Application.temporaryCachePath + Path.DirectorySeparatorChar;
		Debug.Log("UNITY_ANDROID");
		base.StartCoroutine(this.startFlow());
	}
	private IEnumerator startFlow()
	{
		// The resource copy has to finish first, since the version check and later loading read
		// files from the cache.
		yield return this.checkAndCopyClientSelfRes();
		this.refreshDocument();
		base.StartCoroutine(this.loadNotice());
	}
	private IEnumerator checkAndCopyClientSelfRes()
	{
		// When the stored version matches the running one, the cache already holds this build's
		// resources and nothing is copied.
		if (!this.needCopyStreamAssets)
		{
			yield return null;
		}else{
			yield return base.StartCoroutine(this.copyStreamAssetsFiles2TmpCacheForAndroid());
		}
	}
	/// <summary>
	/// True when the saved version differs from Application.version. A first install has no key, so
	/// the empty string never matches; for example, a stored "1.0.3" against a running "1.0.4"
	/// forces a copy.
	/// </summary>
	private bool needCopyStreamAssets
	{
		get
		{
			return this.getLastClientVersion() != Application.version;
		}
	}
	
	/// <summary>
	/// Copies every file in StreamingAssets/res straight into the cache using file IO. The version
	/// is saved and version.update is handed to VersionManager only when at least one file was
	/// found.
	/// </summary>
	private IEnumerator copyStreamAssetsFiles2TmpCacheForNormal()
	{
		string localResPath = string.Concat(new object[]
		                                    {
				Application.streamingAssetsPath,
				Path.DirectorySeparatorChar,
				"res",
				Path.DirectorySeparatorChar
			});
		string[] resFiles = Directory.GetFiles(localResPath);
		int resFileNum = resFiles.Length;
		if (resFileNum > 0)
		{
			this.onUpdateMsg("资源解压中...");
			this.CopyFile(localResPath, FileUtils.BasePath);
			this.saveCurClientVersion();
			string content = FileUtils.ReadTextFile("version.update");
			VersionManager.instance.saveClientBuildFile(content);
			this.onUpdateMsg("资源解压完成");
		}
		yield return null;
	}
	/// <summary>
	/// Copies each file listed in StreamAssetsNames one at a time, then records the current version
	/// so the next launch skips this step, and passes the copied version.update to VersionManager.
	/// </summary>
	private IEnumerator copyStreamAssetsFiles2TmpCacheForAndroid()
	{
		this.onUpdateMsg("资源解压中...");
		string[] files = StreamAssetsNames.FILE_NAME_ARRAY;
		int len = files.Length;
		for (int i = 0; i < len; i++)
		{
			// Each read is awaited before the next starts, so the version is saved only after
			// every file has been written.
			yield return base.StartCoroutine(this.readUseWWW(files[i]));
		}
		this.saveCurClientVersion();
		string versionContent = FileUtils.ReadTextFile("version.update");
		VersionManager.instance.saveClientBuildFile(versionContent);
		this.onUpdateMsg("资源解压完成");
	}
	/// <summary>
	/// Reads through WWW rather than File, because on Android the StreamingAssets path points
	/// inside the package and plain file IO cannot open it. The bytes are then written to the cache
	/// under the same file name.
	/// </summary>
	private IEnumerator readUseWWW(string fileName)
	{
		string localResPath = Application.streamingAssetsPath + Path.DirectorySeparatorChar + "res" + Path.DirectorySeparatorChar + fileName;
		WWW loadDB = new WWW(localResPath);
		yield return loadDB;
		FileUtils.CreateBinFile(fileName, loadDB.bytes);
		loadDB.Dispose();
		yield break;
	}
	private void saveCurClientVersion()
	{
		MyPrefs.SetString("GUIXIUXIAN_KEY_CLIENT_VERSION_1", Application.version);
	}
	private void removeCurClientVersion()
	{
		MyPrefs.DeleteKey("GUIXIUXIAN_KEY_CLIENT_VERSION_1");
	}
	private string getLastClientVersion()
	{
		if (MyPrefs.HasKey("GUIXIUXIAN_KEY_CLIENT_VERSION_1"))
		{
			return MyPrefs.GetString("GUIXIUXIAN_KEY_CLIENT_VERSION_1", string.Empty);
		}
		return string.Empty;
	}
	/// <summary>
	/// Mirrors the flat file list of srcPath into tarPath by replacing the source prefix of each
	/// path with tarPath, overwriting files that already exist. Subfolders are not copied.
	/// </summary>
	private void CopyFile(string srcPath, string tarPath)
	{
		string[] paths = Directory.GetFiles(srcPath);
		string[] array = paths;
		for (int i = 0; i < array.Length; i++)
		{
			string path2 = array[i];
			string destFileName = tarPath + path2.Substring(srcPath.Length);
			if (File.Exists(destFileName))
			{
				File.Copy(path2, destFileName, true);
			}else{

				File.Copy(path2, destFileName);
		}
	}
	}
	/// <summary>
	/// Only errors and exceptions are posted to the server; ordinary logs and warnings are ignored.
	/// </summary>
	private void onHandleLog(string logString, string stackTrace, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception){
			LogManager.instance.postError(logString, stackTrace);
	}
	}
	private IEnumerator loadNotice()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			this.onUpdateMsg("本地网络不通");
			yield break;
		}
		this.onUpdateMsg("检测版本内容..");
		// The reply is expected as config JSON, a '$', then a sign; for example "{...}$ABC" splits
		// into the content and "ABC".
		string getDocumentUrl = Main.API_URL + "getNoticeNew2.php?version=" + Application.version;
		WWW www = new WWW(getDocumentUrl);
		yield return www;
		if (www.error != null)
		{
			this.onUpdateMsg("网络连接失败");
			LogManager.instance.postMsg("获取公告失败:" + www.error);
			yield break;
		}
		string[] strs = www.text.Split(new char[]
		                               {
			'$'
		});
		if (strs.Length < 2)
		{
			this.onUpdateMsg("网络连接失败");
			yield break;
		}
		string sign = strs[1];
		string noticeContent = strs[0];
		// The config is parsed before the sign is checked, so serverCfg holds the parsed text even
		// when the check below fails.
		this.serverCfg = JsonMapper.ToObject(noticeContent);
		string md5Str = PanelCDKey.Md5(noticeContent + UILoading.KEY_SERV_DATA);
		// The received sign is upper-cased and must equal the MD5 of content plus key exactly. On
		// a mismatch the flow stops here, the version check never starts, and Start stays hidden.
		if (!sign.ToUpper().Equals(md5Str))
		{
			this.onUpdateMsg("修改了配置");
			this.textNotice.text = "修改了配置";
			yield break;
		}
		this.textNotice.text = (string)this.serverCfg["noticeContnte"];
		// The handlers must be in place before check() runs, since VersionManager reports
		// progress, completion and failure through them.
		VersionManager.instance.OnProgressHandle = new VersionManager.OnProgress(this.onVerionProgress);
		VersionManager.instance.OnUpdateCompleteHandle = new VersionManager.OnUpdateComplete(this.onUpdateComplete);
		VersionManager.instance.OnCheckForVersionFail = new VersionManager.OnCheckFromVersionFail(this.onVersionCheckFail);
		VersionManager.instance.ClientVersionNewerThanCDNHandler = new VersionManager.NormalCallback(this.onClientVersionNewerThanCDN);
		VersionManager.instance.check();
	}
	private void onClientVersionNewerThanCDN()
	{
		this.onUpdateMsg("检测完成，无需更新，请点击进入游戏");
		this.buttonStart.gameObject.SetActive(true);
	}
	private void onVerionProgress(string msg, float rate)
	{
		this.onUpdateMsg(msg);
		this.loading.fillAmount = rate;
	}
	private void onUpdateMsg(string msg)
	{
		this.TextMsg.text = msg;
	}
	/// <summary>
	/// A failed version check still lets the player start with the resources already cached.
	/// </summary>
	private void onVersionCheckFail()
	{
		this.buttonStart.gameObject.SetActive(true);
	}
	/// <summary>
	/// Runs after resources are up to date. It compares the server's lastestVersion with the app
	/// version; a newer build shows newVersionTip and makes the message clickable to open the
	/// store. forceUpdate equal to "true" swaps Start for Update, and any other value keeps Start.
	/// </summary>
	private void onUpdateComplete()
	{
		this.buttonStart.gameObject.SetActive(true);
		this.loading.fillAmount = 1f;
		string newVersion = (string)this.serverCfg["lastestVersion"];
		string currVersion = Application.version;
		bool hasNeVersion = VersionManager.hasNewVersion(newVersion, currVersion);
		if (hasNeVersion)
		{
			this.onUpdateMsg((string)this.serverCfg["newVersionTip"]);
			bool forceUpdate = "true" == (string)this.serverCfg["forceUpdate"];
			if (forceUpdate)
			{
				this.buttonStart.gameObject.SetActive(false);
				this.ButtonUpdate.gameObject.SetActive(true);
				EventTriggerListener.Get(this.TextMsg.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.onTextMsgClick);
			}
			else
			{
				this.buttonStart.gameObject.SetActive(true);
				this.ButtonUpdate.gameObject.SetActive(false);
				EventTriggerListener.Get(this.TextMsg.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.onTextMsgClick);
			}
		}
		if (hasNeVersion)
		{
			this.TextVersion.text = string.Concat(new string[]
			                                      {
				"当前版本:",
				currVersion,
				"  最新版本:",
				newVersion
			});
		}
		else
		{
			// With no newer build, the current version fills both slots so the label never shows a
			// stale server value.
			this.TextVersion.text = string.Concat(new string[]
			                                      {
				"当前版本:",
				currVersion,
				"  最新版本:",
				currVersion
			});
	}
	}
	private void onTextMsgClick(GameObject obj){
		this.jumpToAppstore();
	}
	private void onButtonUpdateClick()
	{
		this.jumpToAppstore();
	}
	private void jumpToAppstore()
	{
		// Reads newVersionUrl from the server config, so this only works after loadNotice has
		// parsed it.
		string newVersionUrl = (string)this.serverCfg["newVersionUrl"];
		Application.OpenURL(newVersionUrl);
	}
	/// <summary>
	/// Opens the document download panel and gives it a callback, so a successful download
	/// continues into the login flow.
	/// </summary>
	public void OnButtonDownloadDocumentCache()
	{
		GameManager.instance.viewManager.showPanel<PanelDownloadDocument>();
		PanelDownloadDocument panel = GameManager.instance.viewManager.getPanel<PanelDownloadDocument>() as PanelDownloadDocument;
		panel.setHandle(new PanelDownloadDocument.OnDownloadDocumentHandle(this.onDownLoadDocumentHandle));
	}
	/// <summary>
	/// Panel callback. On success it runs the login flow with the two-argument overload below as
	/// the result handler; on failure nothing happens.
	/// </summary>
	private void onDownLoadDocumentHandle(bool isSuccess)
	{
		if (!isSuccess)
		{
			return;
		}
		this.startLoginFlow(new UILoading.OnLoginHandle(this.onDownLoadDocumentHandle));
	}
	/// <summary>
	/// Login result for the document path. Once resources and config are loaded, the game starts
	/// from server data, and errors are shown in TextMsg.
	/// </summary>
	private void onDownLoadDocumentHandle(bool isSuccess, string msg)
	{
		if (!isSuccess)
		{
			return;
		}
		Main.instance.startFromServerData(new Main.OnCheckStateErrorHandle(this.onUpdateMsg));
	}
	private void refreshDocument()
	{
		// The download option is offered only while no local player data exists.
		this.ButtonDownloadDocument.gameObject.SetActive(!GameManager.instance.hasPlayerData);
	}
	public void OnButtonDelCache()
	{
		// Deleting the saved version makes needCopyStreamAssets true, so the flow below copies the
		// bundled resources again before re-running the version check.
		this.removeCurClientVersion();
		base.StartCoroutine(this.delCacheFlow());
	}
	private IEnumerator delCacheFlow()
	{
		yield return base.StartCoroutine(this.checkAndCopyClientSelfRes());
		VersionManager.instance.check();
		this.textNotice.text = "缓存刷新成功";
		yield break;
	}
	public void OnBtnDelClick()
	{
		GameManager.instance.viewManager.showAlert("确认删除原有存档?", new PanelAlert.SureHandler(this.onSureDelete), new PanelAlert.CancelHandler(this.onCancelDelete));
	}
	private void onSureDelete(object param)
	{
		LogManager.instance.Log("onSureDelete");
		// A matching saved version would be wiped by DeleteAll, which would force a needless
		// re-copy on the next launch, so it is written back. A version that was already stale
		// stays deleted so the copy still happens.
		bool needDelClientVersion = !this.needCopyStreamAssets;
		MyPrefs.DeleteAll();
		if (needDelClientVersion)
		{
			this.saveCurClientVersion();
		}
		this.refreshDocument();
	}
	private void onCancelDelete()
	{
		LogManager.instance.Log("onCancelDelete");
	}
	public void OnBtnStartClick()
	{
		LogManager.instance.Log("OnBtnStartClick");
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameManager.instance.viewManager.showTips("请连接网络");
			return;
		}
		// Hidden while login runs so it can't be pressed twice; onNormalStartGameHandle shows it
		// again on failure.
		this.buttonStart.gameObject.SetActive(false);
		this.startLoginFlow(new UILoading.OnLoginHandle(this.onNormalStartGameHandle));
	}
	private void onNormalStartGameHandle(bool isSuccess, string msg)
	{
		if (!isSuccess)
		{
			this.buttonStart.gameObject.SetActive(true);
			return;
		}
		// Existing players go straight into the game. New players first get the role creation
		// screen, and the game starts from onRoleCreated once ROLE_CREATED fires.
		if (GameManager.instance.hasPlayerData)
		{
			Main.instance.startGame(new Main.OnCheckStateErrorHandle(this.onUpdateMsg));
		}
		else
		{
			EventsMgr.instance.AttachEvent(GameEvents.ROLE_CREATED, new EventsMgr.CommonEvent(this.onRoleCreated));
			GameManager.instance.viewManager.showCreateRoleUI();
		}
	}
	private void onRoleCreated(object data)
	{
		// The new role is saved and a creation marker is set in prefs before the game starts;
		// errors during start are shown as tips.
		GameManager.instance.userModel.saveData();
		MyPrefs.SetString("CREATE_ROLE_KEY_2", "oh");
		Main.instance.startGame(new Main.OnCheckStateErrorHandle(GameManager.instance.viewManager.showTips));
	}
	/// <summary>
	/// Stores the result callback and begins with a server time fetch. Resource loading starts only
	/// once that fetch succeeds, and a failed fetch reports false to the stored callback.
	/// </summary>
	private void startLoginFlow(UILoading.OnLoginHandle onLoginHandle)
	{
		this.onLoginHandle = onLoginHandle;
		TimeUtils.instance.loadTimeFromServer(new TimeUtils.LoadServerTimeHandler(this.onLoadServerTimeHandler));
	}
	private void onLoadServerTimeHandler(bool isError, string errorMsg)
	{
		if (isError)
		{
			GameManager.instance.viewManager.showTips(errorMsg);
			LogManager.instance.postMsg("获取系统时间失败1:" + errorMsg);
			this.onLoginHandle(false, "系统时间获取失败");
			return;
		}
		base.StartCoroutine(this.initResouce());
	}
	/// <summary>
	/// Overwrites the value only when the key is present, so missing keys keep CfgManager's
	/// defaults. The entry is turned into text and parsed with int.Parse, so a non-integer value
	/// throws; for example, vipDays of 30 becomes "30" and then 30.
	/// </summary>
	private void setServerCfgValue(string attriName, ref int defalutValue)
	{
		if (this.serverCfg.Contains(attriName))
		{
			defalutValue = int.Parse(string.Empty + this.serverCfg[attriName]);
		}
	}
	/// <summary>
	/// Like setServerCfgValue, but casts the entry to string; absent keys leave the default
	/// untouched.
	/// </summary>
	private void setServerCfgStringValue(string attriName, ref string defalutValue)
	{
		if (this.serverCfg.Contains(attriName))
		{
			defalutValue = (string)this.serverCfg[attriName];
		}
	}
	/// <summary>
	/// Builds the runtime config from serverCfg, registers it with GameManager, and only then runs
	/// its own loadFromJson and init. Next it loads the asset bundles and audio clips, and it
	/// signals success to the stored login callback after both have finished.
	/// </summary>
	private IEnumerator initResouce()
	{
		CfgManager cm = new CfgManager();
		this.setServerCfgValue("vipPrice", ref cm.vipPrice);
		this.setServerCfgValue("vipDays", ref cm.vipDays);
		this.setServerCfgValue("vipOfflineGoldAdd", ref cm.vipOfflineGoldAdd);
		this.setServerCfgValue("vipOnlineGoldAdd", ref cm.vipOnlineGoldAdd);
		this.setServerCfgValue("vipOfflineExpAdd", ref cm.vipOfflineExpAdd);
		this.setServerCfgValue("vipOnlineExpAdd", ref cm.vipOnlineExpAdd);
		this.setServerCfgValue("vipDailyMoney", ref cm.vipDailyMoney);
		this.setServerCfgValue("vipMoneyBonus", ref cm.vipMoneyBonus);
		this.setServerCfgValue("vipOfflineHangupDuration", ref cm.vipOfflineHangupDuration);
		this.setServerCfgValue("vipSecretChallengeNumAdded", ref cm.vipSecretChallengeNumAdded);
		this.setServerCfgValue("vipBlackShopFreeRefreshNum", ref cm.vipBlackShopFreeRefreshNum);
		this.setServerCfgValue("sVipPrice", ref cm.sVipPrice);
		this.setServerCfgValue("sVipDays", ref cm.sVipDays);
		this.setServerCfgValue("sVipOfflineGoldAdd", ref cm.sVipOfflineGoldAdd);
		this.setServerCfgValue("sVipOnlineGoldAdd", ref cm.sVipOnlineGoldAdd);
		this.setServerCfgValue("sVipOfflineExpAdd", ref cm.sVipOfflineExpAdd);
		this.setServerCfgValue("sVipOnlineExpAdd", ref cm.sVipOnlineExpAdd);
		this.setServerCfgValue("sVipDailyMoney", ref cm.sVipDailyMoney);
		this.setServerCfgValue("sVipMoneyBonus", ref cm.sVipMoneyBonus);
		this.setServerCfgValue("sVipOfflineHangupDuration", ref cm.sVipOfflineHangupDuration);
		this.setServerCfgValue("sVipSecretChallengeNumAdded", ref cm.sVipSecretChallengeNumAdded);
		this.setServerCfgValue("sVipBlackShopFreeRefreshNum", ref cm.sVipBlackShopFreeRefreshNum);
		this.setServerCfgValue("battleDelaySec", ref cm.battleDelaySec);
		this.setServerCfgValue("offlineHangupDuration", ref cm.offlineHangupDuration);
		this.setServerCfgValue("shopAutoRefreshDuration", ref cm.shopAutoRefreshDuration);
		this.setServerCfgValue("goldShopUnlockLevel", ref cm.goldShopUnlockLevel);
		this.setServerCfgValue("adsMoney", ref cm.adsMoney);
		this.setServerCfgValue("maxAdsNumPerDay", ref cm.maxAdsNumPerDay);
		this.setServerCfgValue("adsDuration", ref cm.adsDuration);
		this.setServerCfgValue("maxHangupTime", ref cm.maxHangupTime);
		this.setServerCfgValue("bossLimitTime", ref cm.bossLimitTime);
		this.setServerCfgValue("shareMoney", ref cm.shareMoney);
		this.setServerCfgValue("starMoney", ref cm.starMoney);
		this.setServerCfgValue("commentEnable", ref cm.commentEnable);
		this.setServerCfgValue("unityAdsTestMode", ref cm.unityAdsTestMode);
		this.setServerCfgStringValue("unityAdsGameId", ref cm.unityAdsGameId);
		this.setServerCfgValue("signMoney", ref cm.signMoney);
		this.setServerCfgValue("checkForResourceUpdate", ref cm.checkForResourceUpdate);
		this.setServerCfgValue("postMoneyLog", ref cm.postMoneyLog);
		this.setServerCfgValue("armorAttriResetNum", ref cm.armorAttriResetNum);
		this.setServerCfgStringValue("shareTitle", ref cm.shareTitle);
		this.setServerCfgStringValue("shareUrl", ref cm.shareUrl);
		this.setServerCfgStringValue("shareIconUrl", ref cm.shareIconUrl);
		this.setServerCfgStringValue("newChargePack", ref cm.newChargePack);
		this.setServerCfgStringValue("PACK2_CONTENT", ref cm.PACK2_CONTENT);
		this.setServerCfgStringValue("PACK3_CONTENT", ref cm.PACK3_CONTENT);
		this.setServerCfgValue("arenaChallengeFreeTime", ref cm.arenaChallengeFreeTime);
		this.setServerCfgValue("arenaChallengeTimeBuyTime", ref cm.arenaChallengeTimeBuyTime);
		this.setServerCfgValue("arenaChallengeBuyTimePrice", ref cm.arenaChallengeBuyTimePrice);
		this.setServerCfgValue("arenaTimeLimit", ref cm.arenaTimeLimit);
		this.setServerCfgValue("arenaUserLvLimit", ref cm.arenaUserLvLimit);
		this.setServerCfgValue("repairArmor", ref cm.repairArmor);
		this.setServerCfgValue("autoUploadArenaInfo", ref cm.autoUploadArenaInfo);
		this.setServerCfgValue("isCdkeyVisibleValue", ref cm.isCdkeyVisibleValue);
		this.setServerCfgStringValue("arenaTips", ref cm.arenaTips);
		this.setServerCfgStringValue("adsDrops", ref cm.adsDrops);
		this.setServerCfgStringValue("lockArmorAttriGolds", ref cm.lockArmorAttriGolds);
		this.setServerCfgStringValue("lockArmorAttriMoneys", ref cm.lockArmorAttriMoneys);
		this.setServerCfgStringValue("mixRuneGolds", ref cm.mixRuneGolds);
		this.setServerCfgStringValue("mixRuneMoneys", ref cm.mixRuneMoneys);
		this.setServerCfgStringValue("doubleClickCheckTime", ref cm.doubleClickCheckTime);
		this.setServerCfgValue("mixRuneFactor", ref cm.mixRuneFactor);
		// Each group is keyed on its first entry only; when bagPrice1 exists, bagPrice2 and
		// bagPrice3 are read without their own presence checks, giving a three-slot price array.
		if (this.serverCfg.Contains("bagPrice1"))
		{
			int bagPrice3 = (int)this.serverCfg["bagPrice1"];
			int bagPrice4 = (int)this.serverCfg["bagPrice2"];
			int bagPrice5 = (int)this.serverCfg["bagPrice3"];
			int[] unlockBagPriceAry = new int[]
			{
				bagPrice3,
				bagPrice4,
				bagPrice5
			};
			cm.unlockBagPriceAry = unlockBagPriceAry;
		}
		if (this.serverCfg.Contains("stonePrice1"))
		{
			int stonePrice1 = (int)this.serverCfg["stonePrice1"];
			int stonePrice2 = (int)this.serverCfg["stonePrice2"];
			int[] unlockGemstoneHolePriceAry = new int[]
			{
				stonePrice1,
				stonePrice2
			};
			cm.unlockGemstoneHolePriceAry = unlockGemstoneHolePriceAry;
		}
		if (this.serverCfg.Contains("stoneUnlockUserLv1"))
		{
			int stoneUnlockUserLv = (int)this.serverCfg["stoneUnlockUserLv1"];
			int stoneUnlockUserLv2 = (int)this.serverCfg["stoneUnlockUserLv2"];
			int[] autoUnlockGemstoneHoleUserLevelAry = new int[]
			{
				stoneUnlockUserLv,
				stoneUnlockUserLv2
			};
			cm.autoUnlockGemstoneHoleUserLevelAry = autoUnlockGemstoneHoleUserLevelAry;
		}
		// initActivity is always called, receiving null when the config carries no activity data.
		if (this.serverCfg.Contains("sysActivity"))
		{
			GameManager.instance.activityModel.initActivity(this.serverCfg["sysActivity"]);
		}else{

			GameManager.instance.activityModel.initActivity(null);
		}
		// Function locks are initialised only when the config provides them; otherwise
		// FuncLockUtils keeps whatever state it already had.
		if (this.serverCfg.Contains("funcLock"))
		{
			FuncLockUtils.instance.init(this.serverCfg["funcLock"]);
		}
		GameManager.instance.setCfgManager(cm);
		cm.loadFromJson();
		cm.init();
		List<LoadItem> resList = new List<LoadItem>();
		resList.Add(new LoadItemAssetBundle(UILoading.ASSETSBUNDLE_NPC));
		resList.Add(new LoadItemAssetBundle(UILoading.ASSETSBUNDLE_GOODS));
		resList.Add(new LoadItemAssetBundle(UILoading.ASSETSBUNDLE_DISCOUNT));
		resList.Add(new LoadItemAssetBundle(UILoading.ASSETSBUNDLE_ARMORS));
		resList.Add(new LoadItemAssetBundle(UILoading.ASSETSBUNDLE_SECRET));
		resList.Add(new LoadItemAssetBundle(UILoading.ASSETSBUNLDE_RUNES));
		resList.Add(new LoadItemAssetBundle(UILoading.ASSETSBUNDLE_ACTIVITYS));
		resList.Add(new LoadItemAssetBundle(UILoading.ASSETSBUNLDE_TALENTS));
		resList.Add(new LoadItemAssetBundle(UILoading.ASSETSBUNLDE_MAINUI));
		// Bundles load in the order listed, reporting progress text to TextMsg; audio loads
		// afterwards, and the login callback fires only after both complete.
		yield return base.StartCoroutine(GameManager.instance.resLoadManager.loadRes(resList, new ResouceLoadManager.OnProgressHandle(this.onProgress)));
		yield return base.StartCoroutine(AudioPlayer.instance.loadClips());
		this.onLoginHandle(true, null);
	}
	private void onProgress(string msg)
	{
		this.onUpdateMsg(msg);
	}
	private void Update()
	{
	}
	/// <summary>
	/// Login result callback: whether resources and config finished loading, plus an optional
	/// message.
	/// </summary>
	public delegate void OnLoginHandle(bool isSuccess, string msg);
}
