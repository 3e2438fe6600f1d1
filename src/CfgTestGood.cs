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
		// Numeric fields must be stored as JSON strings; a number value fails the string cast.
		id = int.Parse((string)data["id"]);
		type = int.Parse((string)data["type"]);
		name = (string)data["name"];
		desc = (string)data["desc"];
		cfgstr = (string)data["cfgstr"];
		image = (string)data["image"];
		sellGold = int.Parse((string)data["sellgold"]);
		composeNum = int.Parse((string)data["composenum"]);
		composeCfgGoodId = int.Parse((string)data["composecfggoodid"]);
	}

	public JsonData toJsonData()
	{
		JsonData jsonData = new JsonData();
		// Writes the numbers as real JSON numbers, so this output cannot be read back by fromJson
		// without changing it.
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
