/*
 * Singleton that plays pooled FramePlayer effects under a given UI layer and plays their sound
 * when audio is on. Skill ids map to skillList indices registered in Awake. The upgrade and
 * normal-attack effects use fixed prefabs. Every play goes through createEffectByGameObject, which
 * reuses a pooled instance of the prefab or makes a new one. New instances get onPlayComplete as a
 * callback, and that callback returns them to their prefab's pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EffectPlayer : MonoBehaviour {

	private static EffectPlayer _instance = null;

	public static EffectPlayer instance
	{
		get { return _instance; }
	}

	public FramePlayer UpgradeEffectPrefab;

	public FramePlayer NormalAttackEffectPrefab;

	public List<FramePlayer> skillList = new List<FramePlayer>();

	// key; skillid
	// value; skillList idx
	private Dictionary<int, int> skillEffectDic = new Dictionary<int, int>();

	private Dictionary<FramePlayer, List<FramePlayer>> poolDic = new Dictionary<FramePlayer, List<FramePlayer>>();


	void Awake(){
		
		_instance = this;


		// Skill ids 1 to 16 map to skillList indices 0 to 15, so skillList needs at least 16
		// entries or playing a later skill throws. Registering an id twice throws in
		// Dictionary.Add.
		registerSkillEffect(001, 0);
		registerSkillEffect(002, 1);
		registerSkillEffect(003, 2);
		registerSkillEffect(004, 3);
		registerSkillEffect(005, 4);
		registerSkillEffect(006, 5);
		registerSkillEffect(007, 6);
		registerSkillEffect(008, 7);
		registerSkillEffect(009, 8);
		registerSkillEffect(010, 9);
		registerSkillEffect(011, 10);
		registerSkillEffect(012, 11);
		registerSkillEffect(013, 12);
		registerSkillEffect(014, 13);
		registerSkillEffect(015, 14);
		registerSkillEffect(016, 15);
    }

	public void playSkillEffect(int skillId, RectTransform layer, float skillScale){

		// Skill ids with no registered effect are silently ignored.
		if (!skillEffectDic.ContainsKey(skillId))
		{
			return;
		}

        playEffectByPrefab(skillList[skillEffectDic[skillId]], layer, skillScale, AudioPlayer.instance.getSkillClip(skillId));
	}


    public void playUpgradeEffect(RectTransform layer){

        playEffectByPrefab(UpgradeEffectPrefab, layer, 1, AudioPlayer.instance.upgrade);
	}

	public void playNormalAttackEffect(RectTransform layer){
		
		playEffectByPrefab(NormalAttackEffectPrefab, layer, 1, AudioPlayer.instance.normalAttack);
	}

	private void playEffectByPrefab(FramePlayer EffectPrefab, RectTransform layer, float skillScale, AudioClip clip){

        FramePlayer player = createEffectByGameObject( EffectPrefab);

        player.scaleValue = skillScale;


        // The effect is parented to the layer and placed at its local origin.
        player.ImageSource.rectTransform.SetParent(layer);
        player.ImageSource.rectTransform.localPosition= Vector3.zero;

		// An AudioSource is added once per instance; pooled instances reuse it.
		if (GameManager.instance.userModel.isAudioOn)
		{
			AudioSource source = player.gameObject.GetComponent<AudioSource>();
		
			if(null == source)
			{
				source = player.gameObject.AddComponent<AudioSource>();
				source.loop = false;
				source.playOnAwake = false;
			}
		
			source.clip = clip;
			source.Play();
		}
		
	}

	private void registerSkillEffect(int skillId, int effectIdx){

		skillEffectDic.Add(skillId, effectIdx);
	}

	private FramePlayer createEffectByGameObject(FramePlayer EffectPrefab){

		List<FramePlayer> pool = null;
		if(poolDic.ContainsKey(EffectPrefab)){
			pool = poolDic[EffectPrefab];
		}
		else
		{
			pool = new List<FramePlayer>();
			poolDic.Add(EffectPrefab, pool);
		}

		

		FramePlayer player = null;
		int len = pool.Count;

		// An empty pool means a fresh instance. It records its prefab so the completion callback
		// can find the right pool. Pooled instances, unlike fresh ones, are restarted explicitly
		// from frame 0 below.
		if (len <= 0)
		{
			player = (FramePlayer)FramePlayer.Instantiate(EffectPrefab);

			player.transform.position = Vector3.zero;

            player.EffectPrefab = EffectPrefab;
            player.onPlayComplete = this.onPlayComplete;

            return player;
		}

		// Takes the most recently returned instance, so the pool works last-in, first-out.
		player = pool[len-1];
		pool.RemoveAt(len-1);

		player.gameObject.SetActive(true);
		player.playFromFrame(0);

		return player;
	}

    private void onPlayComplete(FramePlayer player, FramePlayer EffectPrefab)
    {
        
        // Detaching and deactivating before pooling hides the effect. The pool entry always exists
        // because it is created before the first instance of that prefab.
        player.transform.SetParent(null);
        player.gameObject.SetActive(false);

        poolDic[EffectPrefab].Add(player);

    }
}
