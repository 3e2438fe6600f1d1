/*
 * Parses one activity from JSON, including its goods, and answers time-window questions against
 * the server clock. The constructor registers one factory per good type, 1 for buy and 2 for
 * exchange. fromJson sends each goodList entry to the factory matching its "type" and stores the
 * result in list order and by goodId. The exchange factory also collects its goods in
 * _exchangeGoodList, and goodsDrop rolls every one of them for an enemy drop.
 */
using System;
using System.Collections.Generic;
using LitJson;
namespace AssemblyCSharp.Scripts.model.itemobjs
{
	public class SysActivity : IMetaData
	{
		//购买
		public const int TYPE_BUY = 1;
		//兑换
		public const int TYPE_EXCHANGE = 2;

		public int id;
		//预告时间
		public long forenoticeTime;
		//开始时间
		public long startTime;
		//结束时间
		public long endTime;
		//活动名称
		public string name;
		//展示图片
		public string titleImage;
		//描述
		public string tips;
		//活动商品
		Dictionary<int, CreateActivityGood> _activityCreatorDic = new Dictionary<int, CreateActivityGood>();
		/// <summary>
		/// Holds the goods of registered types in goodList order; entries with other types are
		/// skipped.
		/// </summary>
		List<SysActivityGood> _activityGoodList = new List<SysActivityGood>();
		/// <summary>
		/// A subset of _activityGoodList, filled only as a side effect of
		/// exchangeActivityGoodCreator.
		/// </summary>
		List<SysExchangeActivityGoods> _exchangeGoodList = new List<SysExchangeActivityGoods>();
		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate key, so goodIds must be unique
		/// within one activity.
		/// </summary>
		Dictionary<int, SysActivityGood> _activityGoodDic = new Dictionary<int, SysActivityGood>();
		/// <summary>
		/// Registration happens once per instance; registering type 1 or 2 again through
		/// registerActivityGoodCreator would throw.
		/// </summary>
		public SysActivity ()
		{
			registerActivityGoodCreator (TYPE_BUY, buyActivityGoodCreator);
			registerActivityGoodCreator (TYPE_EXCHANGE, exchangeActivityGoodCreator);
		}

		SysActivityGood buyActivityGoodCreator(JsonData data)
		{
			SysBuyActivityGoods good = new SysBuyActivityGoods();
			good.fromJson (data);
			return good;
		}

		SysActivityGood exchangeActivityGoodCreator(JsonData data)
		{
			SysExchangeActivityGoods good = new SysExchangeActivityGoods();
			good.fromJson (data);
			// The same object also goes into _activityGoodList through fromJson, so exchange goods
			// appear in both lists.
			_exchangeGoodList.Add(good);
			return good;
		}

		public void fromJson (JsonData data)
		{
			this.id = (int)data ["id"];
			// The times go through a string before long.Parse, so they read correctly whether
			// stored as JSON numbers or strings.
			this.forenoticeTime = long.Parse ("" + data ["forenoticeTime"]);
			this.startTime = long.Parse ("" + data ["startTime"]);
			this.endTime = long.Parse ("" + data ["endTime"]);
			this.name = (string)data ["name"];
			this.titleImage = (string)data ["titleImage"];
			this.tips = (string)data ["tips"];

			JsonData goodList = data ["goodList"];
			int num = 0;
			// With no goodList the activity simply has no goods. Each call appends to the lists,
			// so fromJson is meant to run once per instance.
			if(goodList != null)
			{
				num = goodList.Count;
			}

			for (int i = 0; i < num; i++)
			{
				JsonData goodData = goodList [i];
					int type = (int)goodData ["type"];
					CreateActivityGood creator = null;
					// Types with no registered creator are skipped silently.
					if(_activityCreatorDic.ContainsKey(type))
					{
						creator = _activityCreatorDic [type];
					}
					if(creator != null)
					{
						SysActivityGood item = creator (goodData);
						if(item != null)
						{
							_activityGoodList.Add(item);
							// A duplicate goodId throws here, after the good has already been
							// appended to _activityGoodList.
							_activityGoodDic.Add(item.goodId, item);
						}
					}
			}
		}

		public JsonData toJsonData ()
		{
			JsonData data = new JsonData ();
			return data;
		}

		//活动时间描述
		public string activityDate
		{
			get
			{
				return "活动时间:" + TimeUtils.instance.getTimeFormatByTimeStamp (startTime) + " 至 " + TimeUtils.instance.getTimeFormatByTimeStamp (endTime);
			}
		}

		/// <summary>
		/// Visible from forenoticeTime inclusive to endTime exclusive. With forenotice 100, start
		/// 200 and end 300, the activity shows for 100 to 299 but is valid for 200 to 300, so at
		/// exactly 300 it is valid yet hidden.
		/// </summary>
		public bool isActivityShow
		{
			get
			{
				long serverTime = TimeUtils.instance.serverTime;
				return serverTime >= this.forenoticeTime && serverTime < this.endTime;
			}
		}

		//判断活动是否在有效期
		public bool isActivityValid
		{
			get
			{
				long serverTime = TimeUtils.instance.serverTime;
				return serverTime >= this.startTime && serverTime <= this.endTime;
			}
		}

		//判断当前是否为活动开始时间
		public bool isActivityStart
		{
			get
			{
				// This and the two checks below use exact equality, so each is true only when
				// serverTime equals the stored value.
				return TimeUtils.instance.serverTime == this.startTime;
			}
		}

		//判断当前是否为活动结束时间
		public bool isActivityEnd
		{
			get
			{
				return TimeUtils.instance.serverTime == this.endTime;
			}
		}

		//判断当前是否为活动预告时间
		public bool isActivityForenotice
		{
			get
			{
				return TimeUtils.instance.serverTime == this.forenoticeTime;
			}
		}

		//注册活动奖品创建者model
		public void registerActivityGoodCreator(int type, CreateActivityGood creator)
		{
			// Throws rather than replacing an existing creator.
			if (_activityCreatorDic.ContainsKey (type)) {
				throw new Exception (type + " has been registed");
			}
			_activityCreatorDic.Add (type, creator);
		}

		//获取活动奖品数据
		public SysActivityGood getActivityGood(int goodId)
		{
			// Returns null for an unknown goodId.
			if (_activityGoodDic.ContainsKey (goodId)) {
				return _activityGoodDic [goodId];
			}
			return null;
		}

		public List<SysActivityGood> activityGoodList
		{
			get
			{
				// Returns the internal list itself, so callers that change it change this
				// activity.
				return _activityGoodList;
			}
		}

		public List<SysExchangeActivityGoods> exchangeGoodList
		{
			get
			{
				return _exchangeGoodList;
			}
		}

		//敌人掉落道具判定，其中gainNumDic用来记录哪些活动道具被掉落了,和掉落的数量
		public bool goodsDrop(int type, Dictionary<int, int> gainNumDic = null)
		{
			// Each exchange good rolls on its own, so one call can drop several goods. gainNumDic
			// accumulates across calls, adding to existing counts rather than overwriting them.
			bool isDropped = false;
			int len = _exchangeGoodList.Count;
			SysExchangeActivityGoods activityGoods = null;
			for(int i = 0; i < len; i++)
			{
				activityGoods = _exchangeGoodList[i];
				int gainNum = activityGoods.goodsDrop(type);
				if (gainNum > 0) {
					isDropped = true;
					if (gainNumDic != null) {
						if (gainNumDic.ContainsKey(activityGoods.goodId)) {
							gainNumDic [activityGoods.goodId] += gainNum;
						} else {
							gainNumDic.Add(activityGoods.goodId, gainNum);
						}
					}
				}
			}
			return isDropped;
		}

		public int getIntKey ()
		{
			return id;
		}
	}
}
