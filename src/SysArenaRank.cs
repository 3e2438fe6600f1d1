/*
 * One arena leaderboard entry, read from JSON where every numeric field arrives as a string.
 * isSelf matches the entry's document_id against the current user's id. sucRate and skillList
 * derive display values from the stored counts and the '|'-separated skill ids, and skillList is
 * built once and cached.
 */
using System.Collections.Generic;
using LitJson;

public class SysArenaRank : IMetaData
{
	public int 			id;
	public string			document_id;
	public int 			rank;
	public int 			lv;
	public string			name;
	public int 			totalBattleNum;
	public int				winNum;
	public int 			hp;
	public string			skills;     //最多4个主动技能，用'|'分割
	public int 				grade;
	public int				winMoney;
	
	private List<CfgManager.CfgSkill> _skillList;

	public SysArenaRank ()
	{
	}
	
	public bool isSelf{
		get
		{
			// Compares the user id and document_id as strings, so both must use the same text
			// form.
			return GameManager.instance.userModel.userId == this.document_id ;
		}
	}
	
	public string sucRate{
		get{
			if(this.totalBattleNum ==0)
			{
				return "--";
			}
			// Integer division truncates: 7 wins out of 9 battles gives 700 / 9 = 77, shown as
			// "77%". The zero check above avoids dividing by zero.
			return this.winNum*100/this.totalBattleNum + "%"; 
		}
	}
	

	public List<CfgManager.CfgSkill> skillList
	{
		get
		{
			// Built on first access and never rebuilt, so a later change to skills is not
			// reflected.
			if(null == _skillList)
			{
				_skillList = new List<CfgManager.CfgSkill>();
				if (null != skills && string.Empty != skills.Trim ())
				{
					string[] ss = skills.Split ('|');
					for (int i = 0, length = ss.Length; i < length; i++)
					{
						int skillid = int.Parse (ss [i]);
						// An id of 0 marks an empty slot and is kept as null, so list positions
						// match slot positions: "3|0|5" becomes skill 3, null, skill 5. Any part
						// that is not an integer makes int.Parse throw.
						if (0 == skillid)
						{
							_skillList.Add(null);
							continue;
						}
						_skillList.Add (GameManager.instance.cfgManager.getSkill (skillid));
					}
				}
			}
			return _skillList;
		}
	}

	public void fromJson (JsonData data)
	{
		this.id = int.Parse ( (string)data ["id"]);
		this.rank = int.Parse ((string)data ["rank"]);
		this.lv = int.Parse ((string)data ["lv"]);
		this.totalBattleNum = int.Parse ((string)data ["totalBattleNum"]);
		this.winNum = int.Parse ((string)data ["winNum"]);
		this.hp = int.Parse ((string)data ["hp"]);

		this.document_id = (string)data ["document_id"];
		this.name = (string)data ["name"];
		this.skills = (string)data ["skills"];
	}

	public int getIntKey ()
	{
		return id;
	}
	
	public JsonData toJsonData ()
	{
		JsonData data = new JsonData ();
		data ["id"] = this.id;
		data ["document_id"] = this.document_id;
		data ["rank"] = this.rank;
		data ["lv"] = this.lv;
		data ["totalBattleNum"] = this.totalBattleNum;
		data ["winNum"] = this.winNum;
		data ["hp"] = this.hp;
		data ["name"] = this.name;
		data["skills"] = this.skills;
		return data;
	}
}
