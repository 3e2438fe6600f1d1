/*
 * Loads a batch of local files from the temporary cache folder through WWW in a coroutine and
 * caches each result in a dictionary keyed by its path, which getRes and getAssetBundle then read.
 * LoadItem and its two subclasses describe each file, and its type code decides whether an audio
 * clip, asset bundle, text or raw bytes is stored. A callback set per batch receives the progress
 * messages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
public class ResouceLoadItem:MonoBehaviour{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

public class ResouceLoadManager : MonoBehaviour {
	
	
	public delegate void OnProgressHandle(string msg);
	
	private OnProgressHandle _onProgress;
	
	/// <summary>
	/// Only successful loads are added, so a failed path is not cached and is tried again in a
	/// later batch.
	/// </summary>
	private Dictionary<string,object> _loadedResDic = new Dictionary<string, object>();//已经加载的资源
	
	
	
	
	// Use this for initialization
	public void init () {
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	
	public AssetBundle getAssetBundle(string filePath) {
		return getRes(filePath) as AssetBundle;
	}
	
	
	/// <summary>
	/// Returns null for paths that were never loaded or that failed.
	/// </summary>
	public object getRes(string filePath) {
		
		if(_loadedResDic.ContainsKey(filePath)) {
				return _loadedResDic [filePath];
		}
		return null;
	}
	
	//获取待加载url的真实路径(加载本地文件用)
	public string getFilePath(string filePath) {
		string path = Application.temporaryCachePath + Path.DirectorySeparatorChar + filePath;
		path = path.Replace ('/',Path.DirectorySeparatorChar);
		return path;
	}
	
	private bool isResLoaded(string path)
	{
		return _loadedResDic.ContainsKey(path);
	}
	
	
	
	/**
	 * 批量加载资源
	 */
	public IEnumerator loadRes(List<LoadItem> loadList,OnProgressHandle onProgress)
	{
		_onProgress = onProgress;
		int len = 0;
		
		if(loadList!=null)
		{
			len = loadList.Count;
		}
		List<LoadItem> resList = new List<LoadItem>();//待加载列表
		LoadItem loadItem = null;
		for(int i=0;i<len;i++)
		{
			loadItem = loadList[i];
			// Skips paths that are already cached.
			if(isResLoaded(loadItem.path))
				continue;
			resList.Add(loadItem);
		}
		
		len = resList.Count;;
		if(len==0)
		{
			yield return null;
		}else{
		 
		string filePath = null;
		for(int i=0;i<len;i++)
		{
			loadItem = resList[i];
			filePath = loadItem.path;
			if(_onProgress!=null)
				_onProgress("加载"+filePath+"中..(本地加载，不消耗流量)");

			WWW www = new WWW("file://"+getFilePath(filePath));
			// Suspends the coroutine until this request finishes, so files load one after another.
			yield return www;
			if(www.error == null)
			{
				_loadedResDic.Add(filePath,loadItem.getNeedData(www));		
				LogManager.instance.Log(getFilePath(filePath) + " Loaded");
			} else {
				LogManager.instance.postMsg("www.error URL: " + www.url);
			}
			// The data has already been taken out by getNeedData, so the request can be released.
			www.Dispose();
			www = null;
		}
	  }
	}
}


public class LoadItemBytes : LoadItem
{
		public LoadItemBytes (string path) : base (path, TYPE_BYTES)
		{
				
		}

}


public class LoadItemAssetBundle : LoadItem
{
		public LoadItemAssetBundle (string path) : base (path, TYPE_ASSETBUNDLE)
		{
		
		}
}


/// <summary>
/// getNeedData compares type to the literal values of these constants.
/// </summary>
public class LoadItem
{
		public const int TYPE_BYTES = 1;
		
		
		public const int TYPE_AUDIOCLIP = 2;
		
		
		public const int TYPE_ASSETBUNDLE = 3;
		

		
	public const int TYPE_TEXT = 4;

		public string path = string.Empty;
		public int type = 1;
	
		public LoadItem (string path, int type)
		{
			this.path = path;
			this.type = type;
		}
		
		public object getNeedData(WWW www)
		{
			// Type 1 and any unknown code fall through to raw bytes.
			if(type == 2)
				return www.GetAudioClipCompressed();
			else if(type == 3)
				return www.assetBundle;
			else if(type == 4)
				return www.text;
			else
				return www.bytes;
				
		}	
}
