/*
 * Holds one trial level's config read from JSON. Its getters link it to the secret model: its
 * prerequisite level, its difficulty configs and its daily challenge limit. The limit adds
 * challenges bought through the secret model and, for VIP users, a bonus from the VIP model.
 * testCreateData fills the fields from an id without any JSON.
 */
using UnityEngine;
using LitJson;


/// <summary>
/// 试炼难度
/// </summary>
public class CfgSecretLevel : CfgManager.CfgJsonData
{
    public const int TYPE_NORMAL = 1;

    public const int TYPE_RUNE = 2;

    public int id;
    public int pre_id;
    public string name;
    public int min_game_level;
    public int challenge_num_per_day;
    public int type;

    public void fromJson(JsonData data)
    {
        this.id = (int)data["id"];
        this.pre_id = (int)data["pre_id"];
        this.name = (string)data["name"];
        this.min_game_level = (int)data["min_game_level"];
        this.challenge_num_per_day = (int)data["challenge_num_per_day"];
        this.type = (int)data["type"];
    }

    public void toJsonData()
    {
        JsonData data = new JsonData();
        data["id"] = this.id;
        data["pre_id"] = this.pre_id;
        data["name"] = this.name;
        data["min_game_level"] = this.min_game_level;
        data["challenge_num_per_day"] = this.challenge_num_per_day;
        data["type"] = this.type;
    }

    public int getIntKey()
    {
        return this.id;
    }

    public CfgSecretLevel preCfgSecretLevel
    {
        get
        {
            // Looked up through the secret model on every read. A level that is unlocked by
            // default has pre_id 0.
            return GameManager.instance.secretModel.getCfgSecretLevel(this.pre_id);
        }
    }

    public int preLevelId
    {
        get
        {
            return this.pre_id;
        }
    }

    public int miniGameLevel
    {
        get
        {
            return this.min_game_level;
        }
    }

    public int numPerDay
    {
        get
        {
            return this.challenge_num_per_day;
        }
    }

    /// <summary>
    /// Id 5 gives name "name5", minimum game level 5, 3 challenges per day and prerequisite level
    /// 4. type is left unchanged.
    /// </summary>
    public void testCreateData(int id) 
    {
        this.id = id;
        this.name = "name" + id;
        this.min_game_level = id;
        this.challenge_num_per_day = 3;
        this.pre_id = id - 1;
    }

    public int maxNumPerday 
    {
        get
        {
            //购买挑战次数
            int buyChllengeNum = GameManager.instance.secretModel.getLevelBuyChallengeNum(this.id);
            // With 3 base challenges, a VIP bonus of 2 and 1 bought challenge, this gives 6 for a
            // VIP user and 4 for anyone else.
            if (GameManager.instance.userModel.isVip)
            {
                return this.numPerDay + GameManager.instance.vipMode.secretChallengeNumAdded + buyChllengeNum;
            }
            return this.numPerDay + buyChllengeNum;
        }
    }

    /// <summary>
    /// 是否默认解锁的
    /// </summary>
    public bool isDefalutUnlock 
    {
        get 
        {
            // pre_id 0 marks a level with no prerequisite.
            return 0 == this.preLevelId;
        }
    }

    /// <summary>
    /// 获取难度配置
    /// </summary>
    public CfgSecretLevelDifficulty getCfgDifficulty(int difficultyId) 
    {
        // The secret model finds the entry from this level's id and the difficulty id.
        return GameManager.instance.secretModel.getCfgSecretLevelDifficulty(this.id, difficultyId);
    }
}
