/*
 * Holds one sign-in reward entry read from JSON. Its id also serves as its key, and pack_content
 * holds the reward contents as a string.
 */
using LitJson;

/// <summary>
/// 签到奖励配置
/// </summary>
public class CfgSign:  CfgManager.CfgJsonData
{
    public int id;
    public string pack_content;

    public void fromJson(JsonData data)
    {
        this.id = (int)data["id"];
        this.pack_content = (string)data["pack_content"];
    }

    public void toJsonData()
    {
        JsonData data = new JsonData();
        data["id"] = this.id;
        data["pack_content"] = this.pack_content;
    }

    public int getIntKey()
    {
        return this.id;
    }

}
