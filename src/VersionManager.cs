/*
 * Keeps a local cache of downloadable resources in step with a CDN. check() fetches the CDN
 * version string and compares it with the bundled client version plus the locally saved build
 * number. Depending on the result, it signals that the client is newer, asks for an app-store
 * update, verifies the cached files, or downloads the CDN checklist. The checklist holds
 * "name=hash" lines; diffing it against the saved copy fills a queue of RessourceInfo entries,
 * which startLoad downloads one at a time through chained HTTP callbacks. Only after every
 * download succeeds are stale files deleted and the new checklist and build number saved, and
 * progress and outcome are reported through the settable delegates.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using BestHTTP; // Include the plugin's namespace
using System.Security.Cryptography;


public class VersionManager
{
	
	public delegate void OnCheckFromVersionFail();
	
	private OnCheckFromVersionFail _OnCheckForVersionFail;
	
	private OnUpdateComplete _OnUpdateCompleteHandle;
	private OnProgress _OnProgressHandle;//更新进度

	//判断是否有新版本
	private NormalCallback _ClientVersionNewerThanCDNHandler;
	/// <summary>
	/// Shared instance returned by the instance property and created on its first read.
	/// </summary>
	private static VersionManager _instance = null;
	public delegate void OnUpdateComplete();
	public delegate void OnProgress(string info,float rate);
	public delegate void NormalCallback();
	/// <summary>
	/// Maps each relative file name to its hash string, parsed from the saved local checklist;
	/// _newFileDic holds the same for the checklist just downloaded.
	/// </summary>
	private Dictionary<string,string> _oldFileDic = new Dictionary<string, string>();//旧文件
	private Dictionary<string,string> _newFileDic = new Dictionary<string, string>();//新文件
	/// <summary>
	/// Always ends with a separator, so getFilePath can simply concatenate a relative path onto it.
	/// </summary>
	private string _basePath = Application.temporaryCachePath+Path.DirectorySeparatorChar;//资源根目录
	/// <summary>
	/// Read once when the object is built; getFileUrl appends relative paths directly, so the value
	/// must end with '/'.
	/// </summary>
	private string _baseUrl = Environment.GetEnvironmentVariable("GAME_CDN_URL") ?? "http://gameres.cdn.example/android/"; //资源下载的根目录
	public delegate void LoadedComplete();
	
	public const string RESOUCE_VERSION_FILE = "version.update";
	private const string RESOUCE_FILE = "resources.update";//checklist文件,用md5做为判断是否已經取下的依据
	private const string CLIENT_VERSION_FILE = "version"; //客户端版本文件
	private const string CLIENT_BUILD_FILE = "build"; //客户端版本文件
	
	private LoadedComplete onComplete;
	/// <summary>
	/// totalNum and curIdx give the progress ratio, and _loadFailed is set by any failed download
	/// in the current run and checked in onFileUpdated.
	/// </summary>
	private int totalNum;
	private int curIdx;
	private bool _loadFailed;
	
	/// <summary>
	/// Names present in the old checklist but absent from the new one; they are deleted only after
	/// a fully successful download run.
	/// </summary>
	private List<string> removeFileList = new List<string>();
	
	/// <summary>
	/// CDN build number as text, written to the build file when an update finishes.
	/// </summary>
	private string _serverBuildNo;
	/// <summary>
	/// Raw checklist text kept until onFileUpdated writes it, so the saved checklist changes only
	/// after a successful run.
	/// </summary>
	private string newCheckListContent;
	
	/// <summary>
	/// FIFO queue consumed by loadFile; entries must be added before startLoad, because totalNum is
	/// taken from its count there.
	/// </summary>
	private List<RessourceInfo> _resList = new List<RessourceInfo>();//待加载的资源
	
	public VersionManager()
	{
		
	}
	
	public static VersionManager instance{
		
		get {
			if(_instance==null)
				_instance = new VersionManager();
			return _instance;
		}
	}
	
	//获取ClientVersionNewerThanCDNHandler的回调方法
	public NormalCallback ClientVersionNewerThanCDNHandler{
		set { _ClientVersionNewerThanCDNHandler = value; }
	}
	
	//客户点版本比CDN新，通知回调
	private void OnClientVersionNewerThanCDNHandler(){
		if(_ClientVersionNewerThanCDNHandler!=null)
			_ClientVersionNewerThanCDNHandler();
	}

	public OnUpdateComplete OnUpdateCompleteHandle {
		set { _OnUpdateCompleteHandle = value; }
	}
	
	//获取处理进度的回调
	public OnProgress OnProgressHandle {
		set { _OnProgressHandle = value; }
	}
	
	
	public OnCheckFromVersionFail OnCheckForVersionFail {
		set { _OnCheckForVersionFail = value; }
	}
	
	
	private void onUpdateFinish()
	{
		if(_OnUpdateCompleteHandle!=null)
		_OnUpdateCompleteHandle();
	}
	
	public void  check ()
	{
		// The response arrives asynchronously in onReouceVersionLoaded.
		HTTPRequest request = new HTTPRequest (new Uri(getFileUrl(RESOUCE_VERSION_FILE)),onReouceVersionLoaded);
		request.Send ();
	}
	
	private void onReouceVersionLoaded (HTTPRequest req, HTTPResponse resp)
	{
		if (req.State == HTTPRequestStates.Finished && resp.IsSuccess) {
			string clientVersion = computeClientVersion();
			string resouceVersion = resp.DataAsText;
			checkVersion(clientVersion,resouceVersion);
		} else {
			onUpdateMsg("版本号获取失败，请联系管理员(不影响正常游戏)");
			// resp can be null when no response was received, hence the null guards in the
			// message.
			LogManager.instance.postMsg(
				"版本号获取失败 state:" + req.State +
				",resp.IsSuccess:" + (resp != null && resp.IsSuccess) +
				","+req.Timeout +
				",resp:" + (resp != null ? resp.StatusCode : 0));
			if(_OnCheckForVersionFail!=null)
			_OnCheckForVersionFail();
		}
	}
	
	
	/// <summary>
	/// Joins the bundled version text with the cached build number, or "0" if none is saved; a
	/// bundled "1.2" on a first run gives "1.2.0", the three-part form checkVersion expects.
	/// </summary>
	private string computeClientVersion()
	{
		TextAsset versionAsset = (TextAsset)Resources.Load(CLIENT_VERSION_FILE);
		string version = versionAsset.text;
		string build = "0";
		string buildFilePath = getFilePath(CLIENT_BUILD_FILE);
		if(IsFileExist(buildFilePath))
			build = ReadStringFromFileByFilePath(buildFilePath);
			return version + "." + build;
	}
	
	
	
	
	
	/// <summary>
	/// Both strings are parsed as three dot fields, and int.Parse or long.Parse throws on missing
	/// or non-numeric parts. The first two fields decide first, and the build only matters when
	/// they match. For example, client "1.2.5" against CDN "1.3.0" only shows the app-store
	/// message, while "1.2.5" against "1.2.7" downloads the checklist.
	/// </summary>
	private void checkVersion(string clientVersion,string resouceVersion)
	{
		LogManager.instance.Log("clientVersion:"+clientVersion+",resouceVersion" + resouceVersion);
		string[] clientArr = (clientVersion).Split('.');
		
		int clientMinor = int.Parse(clientArr[0]);
		int clientFactoring = int.Parse(clientArr[1]);
		long clientBuild = long.Parse(clientArr[2]);

		string[] cdnArr = (resouceVersion).Split('.');
		int cdnMinor = int.Parse(cdnArr[0]);
		int cdnFactoring = int.Parse(cdnArr[1]);
		long cdnBuild = long.Parse(cdnArr[2]);
		// Stored before branching so that onFileUpdated can later save it as the local build
		// number.
		_serverBuildNo = "" + cdnBuild;
		if (clientMinor != cdnMinor || clientFactoring != cdnFactoring) {
			
						if (clientMinor > cdnMinor) {
								OnClientVersionNewerThanCDNHandler ();
						} else if (clientMinor < cdnMinor) {
								onUpdateMsg("版本已更新，请去appstore更新");
						} else if (clientFactoring > cdnFactoring) {
								OnClientVersionNewerThanCDNHandler ();
						} else if (clientFactoring < cdnFactoring) {
								onUpdateMsg("版本已更新，请去appstore更新");
						}
				} else {
						// With equal builds, only the files listed in the saved checklist are
						// checked for presence; their hashes are not compared.
						if (clientBuild == cdnBuild) {
								//版本号和文件内的build号相同时，检查是否缺少文件
								//缺少的话只下载缺少的文件，可能防止本地文件被系统或用户删除
				
								string localCheckListFilePath = getFilePath (RESOUCE_FILE);
								if (IsFileExist (localCheckListFilePath)) {
					onUpdateMsg("检测完成缓存文件");
										_oldFileDic.Clear ();
										createDicFromText (ReadStringFromFileByFilePath (localCheckListFilePath), _oldFileDic);
										string fileName = null;
										string filePath = null;
										List<string> lostFileList = new List<string> ();
										foreach (KeyValuePair<string,string> pair in _oldFileDic) {
												fileName = pair.Key;
												filePath = getFilePath (fileName);
												if (!File.Exists (filePath)) {
														lostFileList.Add (fileName);
												}
										}
					int lostLen =  lostFileList.Count;
										if (lostLen > 0) {
										onUpdateMsg("缓存文件被清，重新更新");
												string url = null;
												for (int i=0; i<lostLen; i++) {
														fileName = lostFileList [i];
														url = getFileUrl (fileName);
														addFileToLoad (new RessourceInfo (url, fileName));
												}
												// The checklist and build number are unchanged in
												// this path, so onCacheFileReload writes neither.
												startLoad (onCacheFileReload);
										} else {
											onUpdateMsg("检测完成，没有更新，请点击进入游戏");
											onUpdateFinish();
									}
								} else {
						onUpdateMsg("缓存文件被清，重新下载");
						 //如果文件整个被删了，就从cdn下载文件列表，重新取得每个文件，
										LogManager.instance.postMsg("resources.update 文件缓存被删，重新下载checklist文件");
										// With no saved checklist, onCheckListLoaded finds
										// _oldFileDic empty and queues every listed file.
										downloadCheckListFile ();
								}
							 
				
						} else {
								if (clientBuild > cdnBuild)
										OnClientVersionNewerThanCDNHandler ();
								else {
										//客户端资源比服务器上的编译号低，下载checkList文件，与现有文件进行比较
										downloadCheckListFile ();
								}
						}
				}
	}
	
	private void onCacheFileReload()
	{
		
		
		LogManager.instance.Log("缓存文件重新下载完成");
		onUpdateMsg("缓存文件重新下载完成,请点击进入游戏");
		onUpdateFinish();
	}
	private void onUpdateMsg(string msg)
	{
		if(_OnProgressHandle == null) return;
		// Float division, so when totalNum is zero, as before any run, the rate is NaN rather than
		// an exception.
		_OnProgressHandle(msg,curIdx*1f/totalNum);
	}

	private void downloadCheckListFile ()
	{
		onUpdateMsg("检测更新内容中..");
		HTTPRequest request = new HTTPRequest (new Uri(getFileUrl(RESOUCE_FILE)),onCheckListLoaded);
		request.OnProgress = HandleOnDownloadProgressDelegate;
		request.Send ();
	}

	private void HandleOnDownloadProgressDelegate (BestHTTP.HTTPRequest originalRequest, int downloaded, int downloadLength)
	{
		//文件内容比较长，进度更新在此不需要；
	}


	private void createDicFromMD5File(string path,Dictionary<string,string> dic)
	{
		string content = ReadStringFromFileByFilePath (path);
			createDicFromText (content, dic);
	}


	/// <summary>
	/// Splitting on both '\r' and '\n' leaves empty entries for CRLF text, and the length check
	/// skips them. "ui/a.bundle=abc" gives key "ui/a.bundle" and value "abc", and any text after a
	/// second '=' is dropped. A duplicate key makes Dictionary.Add throw.
	/// </summary>
	private void createDicFromText(string content, Dictionary<string,string> dic)
	{
		dic.Clear ();
		string[] arr = content.Split (new char[]{'\r','\n'});
		int len = 0;
		if (arr != null) {
			len = arr.Length;
		}
		string tx = null;
		string[] arr2 = null;
		for (int i=0; i<len; i++) {

			tx = arr [i];
				arr2 = tx.Split(new char[]{'='});			
			if (arr2.Length < 2)
				continue;
			dic.Add (arr2 [0], arr2 [1]);
		}
	}
	
	/// <summary>
	/// Normalises '/' to the platform separator so checklist names with subfolders map onto the
	/// cache directory.
	/// </summary>
	public string getFilePath(string relativePath)
	{
		_basePath = _basePath.Replace ('/',Path.DirectorySeparatorChar);
		relativePath = relativePath.Replace ('/',Path.DirectorySeparatorChar);
		return _basePath + relativePath;
	}
	
	private string getFileUrl(string relativePath)
	{
		return _baseUrl + relativePath;
	}
	
	/// <summary>
	/// A file is queued if it is new, if its hash changed, or if its hash matches but the cached
	/// file is gone. For example, old {a=1, b=2} and new {a=1, c=3}, with a present on disk, queue
	/// [c] and mark [b] for removal.
	/// </summary>
	private void onCheckListLoaded (HTTPRequest req, HTTPResponse resp)
	{
		switch (req.State)
		{
		case HTTPRequestStates.Finished:
			if (resp.IsSuccess)
			{
				 string tx = resp.DataAsText;
				newCheckListContent = tx;
				createDicFromText(tx,_newFileDic);
				string fileMD5Path = getFilePath (RESOUCE_FILE);
				
				if(IsFileExist(fileMD5Path))
				{				
					createDicFromText(ReadStringFromFileByFilePath(fileMD5Path),_oldFileDic);
				}else{
					_oldFileDic.Clear();
				}
				removeFileList.Clear ();
				List<string> updateList = new List<string>();
				int cacheLostLen = 0;
				string filesInfo=null;
				foreach(KeyValuePair<string,string> pair in _newFileDic)
				{
					if(!_oldFileDic.ContainsKey(pair.Key))
					{
						updateList.Add(pair.Key);
					}else if(_oldFileDic[pair.Key]!=pair.Value){
						updateList.Add(pair.Key);
					}else if(!System.IO.File.Exists(getFilePath(pair.Key)))
					{
						updateList.Add(pair.Key);
						filesInfo =filesInfo + pair.Key +",";
						cacheLostLen++;
					}
				}
				if(filesInfo!=null){
					LogManager.instance.postMsg("onCheckListLoaded缓存丢失:"+filesInfo);
				}
				foreach(KeyValuePair<string,string> pair in _oldFileDic)
				{
					if(!_newFileDic.ContainsKey(pair.Key))
					{
						removeFileList.Add(pair.Key);
					}
				}
				int len = updateList.Count;
				if(len==0)
					LogManager.instance.Log("没有文件需要更新");
				string url=null;
				string key=null;
				for(int i=0;i<len;i++)
				{
					key = updateList[i];
					url =getFileUrl(key);
					
					addFileToLoad(new RessourceInfo(url,key));
				}
				// Called even with an empty queue; loadFile then calls onFileUpdated at once, so
				// the checklist and build number are still saved.
				startLoad(onFileUpdated);
			}else{
				LogManager.instance.postMsg(String.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                    resp.StatusCode,
                                                    resp.Message,
                                                    resp.DataAsText));
				onUpdateMsg(req.Uri.AbsoluteUri+"不存在");
			}
			break;
        	
			// The request finished with an unexpected error. The request's Exception property may contain more info about the error.
			case HTTPRequestStates.Error:
			  
				  LogManager.instance.postMsg("checklist Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
				  break;
				  	
				// The request aborted, initiated by the user.
				case HTTPRequestStates.Aborted:
				  	LogManager.instance.postMsg("checklist Request Aborted!");
				  break;
				  	
				case HTTPRequestStates.ConnectionTimedOut:
				  	LogManager.instance.postMsg("checklist Connection Timed Out!");
				  break;
				  	
				// The request didn't finished in the given time.
				case HTTPRequestStates.TimedOut:
				  	LogManager.instance.postMsg("checklist Processing the request Timed Out!");
				  	break;
		}
		// Fires for every outcome except a successful finish, including the server-error branch
		// above. The && short-circuits before resp is read when the state is not Finished.
		if (!(req.State == HTTPRequestStates.Finished && resp.IsSuccess) && _OnCheckForVersionFail != null)
			_OnCheckForVersionFail();
	}
	
	private void onFileUpdated()
	{
		LogManager.instance.Log("文件更新完成 开始删除");
		
		int len = removeFileList.Count;
		if(len ==0)
			LogManager.instance.Log("没有文件需要删除");
		// Returning before any delete or write leaves the old checklist and build number in place,
		// so the next check diffs again and re-queues whatever still differs.
		if(_loadFailed)
		{
			onUpdateMsg("文件更新失败");
			if(_OnCheckForVersionFail!=null)
			_OnCheckForVersionFail();
			return;
		}
		foreach(string fileName in removeFileList)
			File.Delete(getFilePath(fileName));
		//保存新版的checklist文件
		File.WriteAllText(getFilePath(RESOUCE_FILE),newCheckListContent);
		LogManager.instance.Log("保存最新checklist");
		//更新build号
		File.WriteAllText(getFilePath(CLIENT_BUILD_FILE),_serverBuildNo);
		LogManager.instance.Log("保存最新version");
		onUpdateMsg("文件更新完成,请点击进入游戏");
		onUpdateFinish();
	}
	
	
	/**
	 * @param versionContent 为1.0.0.2 最后一位Build信息
	 */
	public void saveClientBuildFile(string versionContent)
	{
		Debug.Log("versionContent:" + versionContent);
		// Parses the first three dot fields, throwing if any is missing or non-numeric, and saves
		// only the third; for example, "1.2.7" writes "7".
		string[] arr = (versionContent).Split('.');
		int clientMinor = int.Parse(arr[0]);
		int clientFactoring = int.Parse(arr[1]);
		long clientBuild = long.Parse(arr[2]);
		File.WriteAllText(getFilePath(CLIENT_BUILD_FILE),""+clientBuild);
	}
	
	/**
	 * 添加要加载的文件,要先添加完后才能开始下载
	 */
	public void addFileToLoad(RessourceInfo info)
	{
		_resList.Add(info);
	}
	
	/**
	 * 开始下载列表里面的所有文件
	 * complete 下载完成的回调
	 */
	public void startLoad(LoadedComplete onComplete)
	{
		onUpdateMsg("开始更新.");
		this.onComplete = onComplete;
	 	totalNum = _resList.Count;
		curIdx = 0;
		_loadFailed = false;
		loadFile ();
	}
	
	/// <summary>
	/// Each completed download calls back into this method, so the queue is drained serially.
	/// curIdx is raised before sending, so the first file shows as "1/3".
	/// </summary>
	private void loadFile()
	{
		if(_resList==null || _resList.Count==0)
		{
			LogManager.instance.Log("所有文件下载完成.");
			onComplete();
			return;
		}
		curIdx ++;
		RessourceInfo info =_resList[0];
		// Removed before sending so the next call takes the following entry.
		_resList.RemoveAt(0);//移出已读取的清单，下载完成后从头取清单
		HTTPRequest request = new HTTPRequest (new Uri(info.fileUrl),onFileLoaded);
		// The relative path travels with the request and is read back in onFileLoaded.
		request.Tag = info.relativePath;
                LogManager.instance.Log("开始下载:" + info.fileUrl + ",url:" + info.fileUrl);
		onUpdateMsg("更新"+curIdx +"/"+totalNum +"");
		request.Send ();
	}
	
	/// <summary>
	/// A failure only sets the flag; the chain continues so the remaining files are still
	/// attempted.
	/// </summary>
	private void onFileLoaded (HTTPRequest req, HTTPResponse resp)
	{
		string fileName = (string)req.Tag;
		string path = getFilePath(fileName);
		
		if (req.State == HTTPRequestStates.Finished && resp.IsSuccess) {
			// A name such as "../x" would resolve outside the cache, so it is not written, and it
			// does not set _loadFailed.
			if (isInsideBasePath(path)) {
				CreateBinFile (path,resp.Data);
			} else {
				LogManager.instance.postMsg("Load error! filePath outside cache:" + path + ",req.Uri:" + req.Uri);
			}
		} else {
			LogManager.instance.postMsg("Load error! req.State:"  + req.State + " filePath:"+ path + ",req.Uri:" + req.Uri);
			_loadFailed = true;
		}
		loadFile();
	}

	
	/// <summary>
	/// The added trailing separator stops a sibling such as "cacheX" from matching the prefix
	/// "cache"; both paths are resolved to full form and compared ordinally.
	/// </summary>
	private bool isInsideBasePath(string path)
	{
		string basePath = Path.GetFullPath(_basePath.Replace('/', Path.DirectorySeparatorChar));
		if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			basePath += Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(path);
		return fullPath.StartsWith(basePath, StringComparison.Ordinal);
	}
	
	public static bool IsFileExist(string path)
	{
		return File.Exists(path);
	}
	
	public string ReadStringFromFileByBasePath(string fileName){
		return File.ReadAllText(getFilePath(fileName));
	}
	
	public byte[] ReadBytesFromFileByBasePath(string fileName)
	{
		return File.ReadAllBytes(getFilePath(fileName));
	}
	
	public static string ReadStringFromFileByFilePath(string path){
		return File.ReadAllText(path);
	}
	
	
	public static void ReadBinFile(string path)
	{
		FileStream fs = new FileStream(path, FileMode.Open);
		  BinaryReader br = new BinaryReader(fs);
                AssetBundle bundle = new AssetBundle();
	}
	
	
	/// <summary>
	/// Compares the three fields numerically and returns true only when the latest version is
	/// greater at the first differing field; "1.10.0" against "1.9.5" is true because 10 &gt; 9.
	/// </summary>
	public static bool hasNewVersion(string lastestVersion,string curVersion)
	{
		string[] lastestArr = lastestVersion.Split ('.');
		string[] curArr = curVersion.Split ('.');
		
		bool hasNew=false;
		
		if(int.Parse(lastestArr[0])>int.Parse(curArr[0]))
		{
			hasNew = true;
		}else if(int.Parse(lastestArr[0])==int.Parse(curArr[0])){
			
			if(int.Parse(lastestArr[1])>int.Parse(curArr[1])){
				
				hasNew = true;
			}else if(int.Parse(lastestArr[1])==int.Parse(curArr[1])){
				if(int.Parse(lastestArr[2])>int.Parse(curArr[2]))
				{
					
					hasNew = true;
				}
				
			}
			
		}
		return hasNew;
	}
	
	/// <summary>
	/// Creates any missing parent folders so nested relative paths can be written, and replaces an
	/// existing file.
	/// </summary>
	public static void CreateBinFile(string path, byte[] bytes)
	{
		
		string directoryPath = Path.GetDirectoryName(path);
		//检查文件路径是否存在
		if(!Directory.Exists(directoryPath))
		{
			Directory.CreateDirectory(directoryPath);
		}
		File.WriteAllBytes(path, bytes);
	}
}

/// <summary>
/// Pairs a download URL with the cache-relative path, which is also the file's checklist key.
/// </summary>
public class RessourceInfo
{
	public string fileUrl;
	public string relativePath;
	public RessourceInfo(string url,string relativePath)
	{
		fileUrl = url;
		this.relativePath = relativePath;
	}
}
