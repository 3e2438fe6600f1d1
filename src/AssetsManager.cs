/*
 * Caches objects loaded from asset bundles behind a lazily created singleton. getSprite finds the
 * bundle through the resource load manager and returns null if it is missing; getAssets returns
 * the cached object for a name seen before, otherwise loads it from the bundle and stores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetsManager {
  private static AssetsManager _instance = null;

  private Dictionary<string, Object> assetsDic = new Dictionary<string, Object>(); 

  public AssetsManager() {

  }

  public static AssetsManager instance {
    get {
      if (_instance == null) {
        _instance = new AssetsManager ();
      }
      return _instance;
    }
  }

  public Sprite getSprite(string bundleName, string assetName) {
    AssetBundle ab = GameManager.instance.resLoadManager.getAssetBundle (bundleName);
    if (null == ab) {
      LogManager.instance.Log("getSprite bundleName:" + bundleName + " assetName:" + assetName + " not exsists");
      return null;
    }

    return getAssets (ab, assetName) as Sprite;
  }

  public Object getAssets(AssetBundle bundle, string name) {
    // The key is the asset name alone, so the same name asked for from another bundle returns the
    // object cached first.
    if (assetsDic.ContainsKey(name)){
      LogManager.instance.Log("use:" + name);
      return assetsDic [name];
    }

    Object obj = bundle.LoadAsset(name);
    LogManager.instance.Log("loading:" + name + ",asset:" + obj);
    // A null load result is cached as well, so later calls return null without loading again.
    assetsDic.Add(name, obj);

    return obj;
  }
}
