/*
 * Holds the config for one difficulty of a trial level: its boss, time limits, drops, rewards and
 * head image. Entries are keyed by levelId * 100 + difficultyId. Boss hp and ap are read from the
 * boss config on every access. The client reward list and the three drop tables are parsed from
 * their strings on first read and cached, so later changes to those strings do not reach them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// 试炼难度
/// </summary>
public class CfgSecretLevelDifficulty : CfgManager.CfgJsonData
{
    public int cfg_secret_level_id;
    public int difficulty_id;
    public int bossId;
    public string npcIds;
    public int time_limit;
    public string success_drop;
    public string secret_drop;
    public int gold;
    public int exp;
    public int thief_rate;
    public string thief_drop;
    public int thief_time_limit;
    public int thief_id;
    public string client_rewards;
    public string head_id;

    public int level_id 
    {
        get
        {
            return this.cfg_secret_level_id;
        }
    }

    public int hp
    {
        get
        {
            // Read from the boss config on every access instead of being stored; ap below works
            // the same way.
            return GameManager.instance.cfgManager.getBoss(this.bossId).hp;
        }
    }

    public int ap
    {
        get
        {
            return GameManager.instance.cfgManager.getBoss(this.bossId).ap;
        }
    }

    public string name 
    {
        get 
        {
            // Difficulty 1 and difficulty 2 have fixed names. Any other id, including 0, gets the
            // third name.
            if (this.difficulty_id == 1)
            {
                return "普通";
            }

            if (this.difficulty_id == 2)
            {
                return "困难";
            }

            return "噩梦";
        }
    }

    private List<CfgReward> _rewardList = null;

    public List<CfgReward> rewardList
    {
        get
        {
            if (null == this._rewardList)
            {
                // Uses the '|' and ',' pack format that CfgReward.getRewardList parses.
                this._rewardList = CfgReward.getRewardList(this.client_rewards);
            }

            return this._rewardList;
        }
    }

    public void testCreateData(int levelId, int difficultyId)
    {
        this.cfg_secret_level_id = levelId;
        this.difficulty_id = difficultyId;
        this.bossId = 20001;
        this.secret_drop = "3,1,90100,1,10,2,20001,2,10,3,1,10,10";
        this.success_drop = "3,1,90100,1,10,2,20001,2,10,3,1,10,10";
        // Three packs: goods 90100 with count 1, armor 20001 at grade 2, and pet fragment 1 with
        // count 10.
        this.client_rewards = "1,90100,1|2,20001,2|3,1,10";
        this.exp = 10;
        this.gold = 100;
        this.time_limit = 10;
        this.head_id = "" + levelId;
    }

    public int getIntKey()
    {
        return CfgSecretLevelDifficulty.getKey(this.cfg_secret_level_id, this.difficulty_id);
    }

    public static int getKey(int levelId, int difficultyId) 
    {
        // Level 12 with difficulty 3 gives key 1203. Difficulty ids must stay below 100, or keys
        // of neighbouring levels overlap: level 1 with difficulty 100 equals level 2 with
        // difficulty 0.
        return levelId * 100 + difficultyId;
    }

    public Sprite headSprite
    {
        get
        {
            // head_id is the image file name. "12" loads "assets/images/secret/12.png" from
            // secret.bundle.
            return AssetsManager.instance.getSprite("secret.bundle", "assets/images/secret/" + this.head_id + ".png");
        }
    }

    public int key 
    {
        get 
        {
            // The same value as getIntKey, because level_id returns cfg_secret_level_id.
            return CfgSecretLevelDifficulty.getKey(this.level_id, this.difficulty_id);
        }
    }

    private CfgManager.CfgRandomResource _thiefDropResource = null;

    public CfgManager.CfgRandomResource thiefDropResource 
    {
        get 
        {
            if (null == this._thiefDropResource)
            {
                // Each drop string gets its own CfgRandomResource, filled by parse from that
                // string alone.
                this._thiefDropResource = new CfgManager.CfgRandomResource();
                this._thiefDropResource.parse(this.thief_drop);
            }
            return this._thiefDropResource;
        }
    }

    private CfgManager.CfgRandomResource _successRandomResource = null;

    public CfgManager.CfgRandomResource successRandomResource
    {
        get
        {
            if (null == this._successRandomResource)
            {
                this._successRandomResource = new CfgManager.CfgRandomResource();
                this._successRandomResource.parse(this.success_drop);
            }
            return this._successRandomResource;
        }
    }

    private CfgManager.CfgRandomResource _secretRandomResource = null;

    public CfgManager.CfgRandomResource secretRandomResource
    {
        get
        {
            if (null == this._secretRandomResource)
            {
                this._secretRandomResource = new CfgManager.CfgRandomResource();
                this._secretRandomResource.parse(this.secret_drop);
            }
            return this._secretRandomResource;
        }
    }

    public void fromJson(JsonData data)
    {
        this.cfg_secret_level_id = (int)data["cfg_secret_level_id"];
        this.difficulty_id = (int)data["difficulty_id"];
        this.bossId = (int)data["bossId"];
        this.npcIds = (string)data["npcIds"];
        this.time_limit = (int)data["time_limit"];
        this.success_drop = (string)data["success_drop"];
        this.secret_drop = (string)data["secret_drop"];
        this.gold = (int)data["gold"];
        this.exp = (int)data["exp"];
        this.thief_rate = (int)data["thief_rate"];
        this.thief_drop = (string)data["thief_drop"];
        this.thief_time_limit = (int)data["thief_time_limit"];
        this.thief_id = (int)data["thief_id"];
        this.client_rewards = (string)data["client_rewards"];
        this.head_id = (string)data["head_id"];
    }

    public void toJsonData()
    {
        JsonData data = new JsonData();
        data["cfg_secret_level_id"] = this.cfg_secret_level_id;
        data["difficulty_id"] = this.difficulty_id;
        data["bossId"] = this.bossId;
        data["npcIds"] = this.npcIds;
        data["time_limit"] = this.time_limit;
        data["success_drop"] = this.success_drop;
        data["secret_drop"] = this.secret_drop;
        data["gold"] = this.gold;
        data["exp"] = this.exp;
        data["thief_rate"] = this.thief_rate;
        data["thief_drop"] = this.thief_drop;
        data["thief_time_limit"] = this.thief_time_limit;
        data["thief_id"] = this.thief_id;
        data["client_rewards"] = this.client_rewards;
        data["head_id"] = this.head_id;
    }

}
