/*
 * The player's current level in one talent, saved to and loaded from JSON. Config-derived values
 * such as attributes, max level, sprite and upgrade state are looked up through the talent model
 * on every access; nothing is cached here.
 */
using System.Collections.Generic;
using LitJson;

namespace Assets.Scripts.model.itemobjs
{
	public class SysTalent : IMetaData
	{
		public int cfg_talent_id;
		public int level;

		public SysTalent ()
		{
		}

		//属性列表（0:HP,1:攻击力,2:防御力,3:戒备   ...）
		public Dictionary<int, int> attris
		{
			get
			{
				CfgTalentLevel ctl = GameManager.instance.talentModel.getCfgTalentLevel (this.cfg_talent_id, this.level);
				// Null when the config has no row for this talent at this level.
				if (null == ctl) {
					return null;
				}
				return ctl.attriDic;
			}
		}


		//是否已满级
		public bool isFullLv
		{
			get
			{
				// If the config has no levels, maxLv is 0 and any level counts as full.
				return this.level >= this.cfgTalent.maxLv;
			}
		}

		public int maxLv
		{
			get
			{
				return this.cfgTalent.maxLv;
			}
		}

		public CfgTalent cfgTalent
		{
			get
			{
				return GameManager.instance.talentModel.getCfgTalent (this.cfg_talent_id);
			}
		}

		public UnityEngine.Sprite imageSprite
		{
			get
			{ return this.cfgTalent.imageSprite; }
		}

		//是否正在升级中
		public bool isUpgrading
		{
			get
			{
				return null != GameManager.instance.talentModel.getTalentQueueByTalentId (this.cfg_talent_id);
			}
		}

		public void fromJson (JsonData data)
		{
			this.cfg_talent_id = (int)data ["cfg_talent_id"];
			this.level = (int)data ["level"];
		}

		public JsonData toJsonData ()
		{
			JsonData data = new JsonData ();
			data ["cfg_talent_id"] = cfg_talent_id;
			data ["level"] = level;
			return data;
		}

		public int getIntKey ()
		{
			// Keyed by talent id alone, so a collection holds one entry per talent.
			return this.cfg_talent_id;
		}
	}
}
