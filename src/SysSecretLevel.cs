/*
 * Player progress on one secret level: attempts made today and the highest difficulty cleared and
 * entered, saved to and loaded from JSON. The difficulty checks treat these values as high-water
 * marks compared with <=, so difficulty ids are taken to be ordered. The config row is fetched
 * from the secret model on first use and cached.
 */
using System;
using LitJson;

public class SysSecretLevel : IMetaData
{
	//秘境关卡配置id
	public int				cfgSecretLevelId;
	//当前已挑战次数
	public int				todayNum;
	//已成功挑战的困难度
	public int				maxCompleteDifficultyValue;
	//已I进入挑战界面的最大困难度id
	public int				maxChallengedDifficultyValue;
	
	private CfgSecretLevel _cfgSecretLevel;

	public SysSecretLevel ()
	{

	}
	
	//客户端零点重置以下数据
	public void clearTodayNum()
	{
		todayNum = 0;
	}
	
	public void fromJson(JsonData data)
	{
		this.cfgSecretLevelId = (int)data["cfgSecretLevelId"];
		this.todayNum = (int)data["todayNum"];
		this.maxCompleteDifficultyValue = (int)data["maxCompleteDifficultyValue"];
		this.maxChallengedDifficultyValue = (int)data["maxChallengedDifficultyValue"];
	}
	
	public JsonData toJsonData ()
	{
		JsonData data = new JsonData ();
		data["cfgSecretLevelId"] = this.cfgSecretLevelId;
		data["todayNum"] = this.todayNum;
		data["maxCompleteDifficultyValue"] = this.maxCompleteDifficultyValue;
		data["maxChallengedDifficultyValue"] = this.maxChallengedDifficultyValue;
		
		return data;
	}
	
	public int getIntKey ()
	{
		return this.cfgSecretLevelId;
	}
	
	/// <summary>
	/// Resets all progress for the given level id.
	/// </summary>
	public void init(int id)
	{
		cfgSecretLevelId = id;
		this.todayNum = 0;
		this.maxChallengedDifficultyValue = 0;
		this.maxCompleteDifficultyValue = 0;
	}
	
	//检查一个困难度是否已经挑战成功
	public bool isDifficultyComplete(int difficultyId)
	{
		// With maxCompleteDifficultyValue 3, difficulties 1, 2 and 3 all count as complete.
		return difficultyId <= this.maxCompleteDifficultyValue;
	}
	
	public bool isDifficultyChallenged(int difficultyId)
	{
		return difficultyId <= this.maxChallengedDifficultyValue;
	}
	
	//更新挑战的困难度
	public void difficultyChallenged(int difficultyId)
	{
		// Math.Max keeps the mark from going down when a lower difficulty is entered later.
		this.maxChallengedDifficultyValue = Math.Max(this.maxChallengedDifficultyValue,difficultyId);
	}
	
	//获取cfg表数据
	public CfgSecretLevel cfgSecretLevel{
		get{
			// Only a non-null result is cached; a null lookup is retried on the next access.
			if (_cfgSecretLevel == null) {
				_cfgSecretLevel = GameManager.instance.secretModel.getCfgSecretLevel(cfgSecretLevelId);
			}
			return _cfgSecretLevel;
		}
	}
	
	//获取cfg表数据
	public CfgSecretLevelDifficulty getCfgDifficulty(int difficlutyId)
	{
		return cfgSecretLevel.getCfgDifficulty(difficlutyId);
	}
	
	public bool isDifficultyUnlock(int difficlutyId)
	{
		return GameManager.instance.secretModel.isLevelUnlocked(cfgSecretLevelId,difficlutyId);
	}

	//获取本机关当前剩余挑战次数
	public int leftNum{
		get{
			// Clamped at zero: a limit of 3 per day with todayNum 5 gives 0, not -2.
			int left = this.cfgSecretLevel.maxNumPerday - this.todayNum;
			return Math.Max(0,left);
		}
	}
	
	public bool hasLeftChallengeNum{
		get{
			return leftNum >0;
		}
	}
	
}
