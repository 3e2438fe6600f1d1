/*
 * Exchange-type activity good that can drop during play and is later traded in. On top of the base
 * fields, fromJson reads a drop rate for each of the two drop sources. goodsDrop rolls against the
 * rate that matches the source and records a hit in the activity model, and gainedNum reads the
 * owned count back from there.
 */
using System;
using LitJson;
using UnityEngine;

namespace AssemblyCSharp.Scripts.model.itemobjs
{
	public class SysExchangeActivityGoods : SysActivityGood
	{
		//拥有两种掉落类型，1：机关掉落，2：地图掉落
		public const int TYPE_SECRET = 1;
		public const int TYPE_OTHER = 2;
		//兑换商品名
		public string exchangeName;
		public int exchangeMaxTimes;
		//兑换的需要的道具个数
		public int exchagneNeedNum;
		//秘境道具掉率
		public int rateSecret;
		//地图道具掉率
		public int rateOther;

		public SysExchangeActivityGoods ()
		{

		}

		public override void fromJson (JsonData data)
		{
			base.fromJson (data);
			this.exchangeName = (string)data ["exchangeName"];
			this.exchangeMaxTimes = (int)data ["exchangeMaxTimes"];
			this.exchagneNeedNum = (int)data ["exchagneNeedNum"];
			this.rateSecret = (int)data ["rateSecret"];
			this.rateOther = (int)data ["rateOther"];
		}

		public int gainedNum
		{
			get	
			{
				return GameManager.instance.activityModel.getActivityGoodNum (goodId);
			}

		}

		//掉落
		public int goodsDrop(int type)
		{
			// Range(1, 10001) returns an int from 1 to 10000, so rates are per ten thousand:
			// rateSecret 250 drops on rolls 1 to 250, which is 2.5%. A type other than 1 or 2
			// never drops, and a hit always adds exactly one.
			int rand = UnityEngine.Random.Range (1, 10001);
			if (type == TYPE_SECRET) {
				if (rand <= rateSecret) {
						GameManager.instance.activityModel.addActivityGood (goodId, 1);
						return 1;
				}
			} else if (type == TYPE_OTHER) {
				if (rand <= rateOther) {
						GameManager.instance.activityModel.addActivityGood (goodId, 1);
						return 1;
				}
			}
			return 0;
		}
	}
}
