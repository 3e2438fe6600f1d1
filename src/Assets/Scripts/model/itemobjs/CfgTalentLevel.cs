/*
 * Config row for one level of one talent: its attribute bonuses, prerequisites and costs, read
 * from JSON. The string columns are parsed lazily into lists and a dictionary by DataExchange
 * helpers and cached on first use. The condition properties compare GameManager's current user and
 * talent state with this row, and isAllConditionMeets combines them. Rows are keyed by createKey,
 * which folds talent id and level into one int.
 */
using Assets.Scripts.model.itemobjs;
using System.Collections.Generic;
using LitJson;

namespace Assets.Scripts.model.itemobjs{
	public class CfgTalentLevel : CfgManager.CfgJsonData
	{
		public int cfg_talent_id;
		public int level;
		public string attris;
		public string attrisDesc;
		public string pre_cfg_talent_id;
		public string pre_level;
		public int user_level;
		public int need_gold;
		public int need_time;
		
		public const int FACTOR_KEY = 10000; 

		/// <summary>
		/// These caches are filled on first access and never rebuilt, so later changes to the
		/// string fields are not reflected.
		/// </summary>
		private List<int> _preCfgTalentIdList;
		private List<int> _preCfgTalentLevelList;
		private Dictionary<int,int> _attriDic;

		public CfgTalentLevel ()
		{
		}

		//前置天赋id，最大长度：3   针对目前的策划案格式解析为 list<int>
		public List<int> preCfgTalentIdList
		{
			get
			{
				if(null == _preCfgTalentIdList)
				{
					_preCfgTalentIdList = DataExchange.str2IntList(pre_cfg_talent_id);
				}
				
				return _preCfgTalentIdList;
			}
		}
		
		public List<int> preCfgTalentLevelList
		{
			get
			{
				if(null == _preCfgTalentLevelList)
				{
					_preCfgTalentLevelList = DataExchange.str2IntList(pre_level);
				}
				
				return _preCfgTalentLevelList;
			}
		}

		//属性列表（0:HP,1:攻击力,2:防御力,3:戒备   ...）
		public Dictionary<int,int> attriDic
		{
			get
			{
				if( null == _attriDic)
				{
					_attriDic = DataExchange.str2Dic(attris);
				}
				return _attriDic;
			}
		}

		//是否符合前置属性条件
		public bool isPreTalentMeets
		{
			get
			{
				int num,i;
				num = preCfgTalentIdList.Count;
				if(num == 0){
						//没有配置前置天赋
						return true;
				}
				// The i-th prerequisite id pairs with the i-th entry of the level list, so the
				// level list must be at least as long as the id list.
				for(i=0;i<num;i++)
				{
					// For example, with pre_cfg_talent_id "3" and pre_level "2", the row requires
					// the player's talent 3 to be at level 2 or higher.
					bool isMeet = GameManager.instance.talentModel.getSysTalentLevel(preCfgTalentIdList[i]) >= preCfgTalentLevelList[i] ;
						if(!isMeet)
						{
							//只要有一个不满足，那就是不符合条件
							return false;
						}
				}
				return true;
			}
		}
		
		public bool isUserLevelMeets
		{
			get
			{
					return GameManager.instance.userModel.checkedUserLv >= user_level ;
			}
		}
		
		public bool isGoldMeets
		{
			get
			{
					return GameManager.instance.userModel.gold >= need_gold;
			}
		}
		
		public CfgTalent cfgTalent
		{
			get
			{
				return GameManager.instance.talentModel.getCfgTalent(cfg_talent_id);
			}
		}

		public bool isAllConditionMeets
		{
			get
			{
				// The && operators short-circuit, so the gold and prerequisite checks run only if
				// the earlier checks pass.
				return this.isUserLevelMeets && isGoldMeets && isPreTalentMeets;
			}
		}

		public void fromJson(JsonData data)
		{
			this.cfg_talent_id = (int)data["cfg_talent_id"];
			this.level = (int)data["level"];
			this.attris = (string)data["attris"];
			this.attrisDesc = (string)data["attrisDesc"];
			this.pre_cfg_talent_id = (string)data["pre_cfg_talent_id"];
			this.pre_level = (string)data["pre_level"];
			this.user_level = (int)data["user_level"];
			this.need_gold = (int)data["need_gold"];
			this.need_time = (int)data["need_time"];
		}
		
		//生成索引整数，就会分级索引下整数的一种方法;
		public static int createKey(int cfg_talent_id, int level){
			// Talent 12 at level 5 gives 12 * 10000 + 5 = 120005. Keys stay distinct only while
			// level is below 10000.
			return cfg_talent_id*FACTOR_KEY+level;
		}
		
		public int getIntKey ()
		{
			return createKey(this.cfg_talent_id,this.level);
		}

	}
}
