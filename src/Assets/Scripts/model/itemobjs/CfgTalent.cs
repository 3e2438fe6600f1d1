/*
 * Static config for one talent, read from JSON; the derived values are looked up through the
 * talent model. maxLv finds the highest level by probing levels 1, 2, 3 and onward until no
 * CfgTalentLevel is returned.
 */
using Assets.Scripts.model.itemobjs;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.model.itemobjs
{
	public class CfgTalent : CfgManager.CfgJsonData, IMetaData
	{
		public int id;
		public string name;
		public string desc;
		public string image;
		private int _maxLv = -1;

		public CfgTalent ()
		{

		}

		public void fromJson (JsonData data)
		{
			this.id = (int)data ["id"];
			this.name = (string)data ["name"];
			this.image = (string)data ["image"];
			this.desc = (string)data ["desc"];
		}

		public int maxLv
		{
			get 
			{
				// -1 means not yet computed. If level 1 is missing the result is 0, and that value
				// is cached like any other, so the probe runs only once.
				if(_maxLv<0)
				{
					//初始换最大等级
					_maxLv = 0;
					CfgTalentLevel c = null;
					
					for(int i=1;i<int.MaxValue;i++)
					{
						c = GameManager.instance.talentModel.getCfgTalentLevel(this.id,i);
						if(null == c)
						{
							//数据中没有这个等级数据，就表示这个升级序列已经》最大等级；
							break;
						}
						_maxLv = i;
					}
				}
				
				return _maxLv;
			}
		}
		
		//是否已解锁
		public bool isUnlock
		{
			get
			{
				// Unlocking depends only on level 1's prerequisites, so a level-1 row must exist
				// for this id.
				CfgTalentLevel ctl = GameManager.instance.talentModel.getCfgTalentLevel(id,1);
				return ctl.isPreTalentMeets ;
			}
		}
		
		public Sprite imageSprite
		{
			get { return AssetsManager.instance.getSprite("talents.bundle","assets/images/talents/"+this.image+".png"); }
		}

		//是否正在升级中
		public bool isUpgrading
		{
			get
			{
				return null != GameManager.instance.talentModel.getTalentQueueByTalentId(this.id);
			}
		}

		public int getIntKey ()
		{
			return id;
		}
		
		public JsonData toJsonData(){
			return null;
		}
	}
}
