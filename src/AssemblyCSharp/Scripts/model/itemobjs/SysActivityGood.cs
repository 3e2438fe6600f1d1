/*
 * Base model for one activity good, filled from JSON and keyed by goodId. The buy and exchange
 * subclasses call this fromJson before reading their own fields.
 */
using LitJson;

namespace AssemblyCSharp.Scripts.model.itemobjs
{
	public class SysActivityGood : IMetaData
	{
		public int goodId;
		public string goodImage;
		public string name;
		public int type;
		public string btnName;
		//打包数量
		public string packs = string.Empty;
		//每个包子装商品个数
		public string boxContent = string.Empty;
		//描述
		public string goodDesc;

		public SysActivityGood ()
		{
		}

		public virtual void fromJson (JsonData data)
		{
			// The casts require goodId and type to be JSON ints and the other six keys to be
			// strings.
			goodId = (int)data ["goodId"];
			type = (int)data ["type"];
			goodImage = (string)data["goodImage"];
			this.name = (string)data ["name"];
			this.btnName = (string)data ["btnName"];
			this.packs = (string)data ["packs"];
			this.boxContent = (string)data ["boxContent"];
			this.goodDesc = (string)data ["goodDesc"];
		}
		
		public JsonData toJsonData ()
		{
			return null;
		}
		
		public int getIntKey ()
		{
			return goodId;
		}
	}
}
