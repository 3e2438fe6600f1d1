/*
 * Holds one goods config row and converts it to and from LitJson JsonData. The camel-case fields
 * use lowercase keys such as sellgold and composecfggoodid.
 */
using LitJson;

public class CfgTestGood
{
	public int id;
	public int type;
	public int sellGold;
	public int composeNum;
	public int composeCfgGoodId;
	public string name = string.Empty;
	public string desc = string.Empty;
	public string cfgstr = string.Empty;
	public string image = string.Empty;

	public void fromJson(JsonData data)
	{
		if (data.Contains("fdfd"))
		{
			LogManager.instance.Log("有");
		}
		else
		{
			LogManager.instance.Log("没有");
		}
		// Numeric fields are read from JSON strings or numbers, so toJsonData's output reads back.
		id = int.Parse(data["id"].ToString());
		type = int.Parse(data["type"].ToString());
		// String fields are cast directly, so these keys must hold JSON strings for the casts to
		// succeed.
		name = (string)data["name"];
		desc = (string)data["desc"];
		cfgstr = (string)data["cfgstr"];
		image = (string)data["image"];
		sellGold = int.Parse(data["sellgold"].ToString());
		composeNum = int.Parse(data["composenum"].ToString());
		composeCfgGoodId = int.Parse(data["composecfggoodid"].ToString());
	}

	public JsonData toJsonData()
	{
		JsonData jsonData = new JsonData();
		// Ints are stored as JSON numbers and strings as JSON strings, under the same keys that
		// fromJson reads.
		jsonData["id"] = id;
		jsonData["type"] = type;
		jsonData["name"] = name;
		jsonData["desc"] = desc;
		jsonData["cfgstr"] = cfgstr;
		jsonData["image"] = image;
		jsonData["sellgold"] = sellGold;
		jsonData["composenum"] = composeNum;
		jsonData["composecfggoodid"] = composeCfgGoodId;
		return jsonData;
	}
}
