/*
 * Buy-type activity good: fromJson reads the base fields, then the money price and the buyTimes
 * limit from the same JSON object.
 */
using LitJson;

namespace AssemblyCSharp.Scripts.model.itemobjs
{
	public class SysBuyActivityGoods : SysActivityGood
	{
		//货币价格
		public int money;
		//限制次数
		public int buyTimes;

		public SysBuyActivityGoods ()
		{

		}

		public override void fromJson (JsonData data)
		{
			base.fromJson (data);
			this.money = (int)data ["money"];
			this.buyTimes = (int)data ["buyTimes"];
		}
	}
}
