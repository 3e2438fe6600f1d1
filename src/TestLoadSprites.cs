using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestLoadSprites : MonoBehaviour {
    // Use this for initialization
    public Image image1;
    public Image image2;
    /// <summary>
    /// A separate AssetsManager instance, not the AssetsManager.instance used by the panels.
    /// </summary>
    AssetsManager manager = new AssetsManager();
    void Start () {


        StartCoroutine(loadAssets());
    }

    AssetBundle bundle;
    WWW www;

    IEnumerator loadAssets()
    {
        www = new WWW("file://" + Application.dataPath + "/AssetsBundles/npc");
        yield return www;
        string[] names = www.assetBundle.GetAllAssetNames();
        int len = names.Length;
        for (int i=0;i< len; i++)
        {
            LogManager.instance.Log("name:" + (i + 1)+":"+ names[i]);
        }
        bundle = www.assetBundle;

        yield return StartCoroutine(start2(bundle));
        
        
        www.Dispose();
        www = null;
    }

    void LaunchProjectile()
    {
        // Random.Range with ints excludes the upper bound, so indexes run from 1 to 75. An index
        // of 7 gives monster_1007.png and 42 gives monster_10042.png.
        int randomIndex1 = Random.Range(1, 76);
        int randomIndex2 = Random.Range(1, 76);
        image1.sprite = manager.getAssets(bundle, "assets/images/npc/monster_100" + randomIndex1 + ".png") as Sprite;
        image2.sprite=manager.getAssets(bundle, "assets/images/npc/monster_100" + randomIndex2 + ".png") as Sprite;

        // Once called, this method reschedules itself every second.
        Invoke("LaunchProjectile", 1.0f);
    }

    
    IEnumerator start2(AssetBundle bundle)
    {
        AssetBundleRequest request = bundle.LoadAssetAsync<Sprite>("assets/images/boss/monster_20001.png");
        if (request == null)
        {
            LogManager.instance.Log("error request");
        }
        LogManager.instance.Log("request:" + request.progress);
        yield return request;
        Sprite testSprite=request.asset as Sprite;
        image1.sprite = testSprite;
        image2.sprite = testSprite;
	}

    // Update is called once per frame
    void Update () {
        if (www != null)
        {
            LogManager.instance.Log("www:" + www.progress);
        }
    }
}
