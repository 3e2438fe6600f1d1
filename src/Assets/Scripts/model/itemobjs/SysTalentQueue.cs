/*
 * One talent upgrade in progress: which talent, the level it started from, when it started, how
 * long it takes, and what kind of queue slot it uses. Timing is computed from start_time and
 * need_time against the server clock on each read, so nothing needs updating while the upgrade
 * runs.
 */
using LitJson;
namespace Assets.Scripts.model.itemobjs
{
	public class SysTalentQueue : IMetaData
	{
		//免费加入队列
		public const int TYPE_FREE = 1;
		//consume vip count
		public const int TYPE_VIP = 2;
		//消耗货币
		public const int TYPE_MONEY = 3;

		public int cfg_talent_id;

		//开始升级的等级是多少级
		public int start_level;
		public long start_time;
		public int need_time;
		public int type;

		public SysTalentQueue ()
		{
		}

		public CfgTalent cfgTalent
		{
			get
			{
				return GameManager.instance.talentModel.getCfgTalent (this.cfg_talent_id);
			}
		}

		public long leftTime
		{
			get
			{ 
				// Goes negative once the upgrade is done: start 1000, need 60 and server time 1100
				// give 1060 - 1100 = -40.
				long lastTime = endTime - TimeUtils.instance.serverTime;
				return lastTime;
			}
		}

		public long endTime
		{
			get
			{ 
				return start_time + need_time;
			}
		}

		public bool isComplete
		{
			get
			{
				// Counts as complete at exactly endTime, the same moment leftTime reaches 0.
				return TimeUtils.instance.serverTime >= endTime;
			}
		}


		public bool isFreeQueue
		{
			get
			{
				return TYPE_FREE == type;
			}
		}

		public bool isVipQueue
		{
			get
			{
				return TYPE_VIP == type;
			}
		}

		public bool isMoneyQueue
		{
			get
			{
				return TYPE_MONEY == type;
			}
		}

		public void fromJson (JsonData data)
		{
			this.cfg_talent_id = (int)data ["cfg_talent_id"];
			this.start_level = (int)data ["start_level"];
			// start_time goes through a string before long.Parse, so it reads a long whether
			// stored as a number or a string.
			this.start_time = long.Parse ("" + data ["start_time"]);
			this.need_time = (int)data ["need_time"];
			this.type = (int)data ["type"];
		}

		public JsonData toJsonData ()
		{
			JsonData data = new JsonData ();
			data ["cfg_talent_id"] = this.cfg_talent_id;
			data ["start_level"] = this.start_level;
			data ["start_time"] = this.start_time;
			data ["need_time"] = this.need_time;
			data ["type"] = this.type;
			return data;
		}

		public int getIntKey ()
		{
			// Uses the same folding as CfgTalentLevel.createKey: talent 12 from level 5 gives
			// 120005.
			return this.cfg_talent_id * 10000 + this.start_level;
		}
	}
}
