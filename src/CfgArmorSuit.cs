/*
 * Describes an armor suit whose bonus tiers are stored as two parallel '@'-separated strings:
 * attris holds the bonus entries and descs holds the matching texts. effectList splits both
 * strings on first use into cached CfgArmorSuitEffect objects. addSuitAttriAdded then merges every
 * tier whose piece-count threshold the wearer meets into the caller's attribute dictionary.
 */
using LitJson;
using System.Collections.Generic;
/// <summary>
/// 装备套装
/// </summary>
public class CfgArmorSuit : CfgManager.CfgJsonData
{
    public int id;
    public string name;

    public string attris;
    public string descs;

    public void fromJson(JsonData data)
    {
        this.id = (int)data["id"];

        this.name = (string)data["name"];
        this.attris = (string)data["attris"];
        this.descs = (string)data["descs"];
    }

    //把所有的属性添加装备套装增加的属性
    public void addSuitAttriAdded(Dictionary<int, int> srcAttriDic, int suitNum)
    {
        // Every tier whose num is at most suitNum is added, so tiers stack. With tiers at 2 and 4
        // pieces and suitNum 4, both bonuses go into srcAttriDic. With suitNum 3, only the 2-piece
        // bonus does.
        int length = this.effectList.Count;

        CfgArmorSuitEffect cfgArmorSuitEffect = null;
        for (int i = 0; i < length; i++)
        {
            cfgArmorSuitEffect = this.effectList[i];

            if (suitNum < cfgArmorSuitEffect.num)
            {
                continue;
            }

            cfgArmorSuitEffect.addAttris(srcAttriDic);
        }
    }

    private List<CfgArmorSuitEffect> _effectList = null;
    public List<CfgArmorSuitEffect> effectList
    {
        get
        {
            if (null == this._effectList)
            {
                this._effectList = new List<CfgArmorSuitEffect>();
                // Part i of attris pairs with part i of descs. descs needs at least as many '@'
                // parts as attris, or the descAry index throws.
                string[] attriAry = this.attris.Split('@');
                string[] descAry = this.descs.Split('@');
                int length = attriAry.Length;
                CfgArmorSuitEffect cfgArmorSuitEffect = null;
                for (int i = 0; i < length; i++)
                {
                    cfgArmorSuitEffect = new CfgArmorSuitEffect();
                    // Each tier keeps a reference back to this suit.
                    cfgArmorSuitEffect.initAttri(attriAry[i], this);
                    cfgArmorSuitEffect.desc = descAry[i];
                    this._effectList.Add(cfgArmorSuitEffect);
                }
            }
            return this._effectList;
        }
    }

    public int getIntKey()
    {
        return this.id;
    }

    public JsonData toJsonData()
    {
        JsonData data = new JsonData();

        data["id"] = this.id;
        data["name"] = this.name;
        data["attris"] = this.attris;
        data["descs"] = this.descs;

        return data;
    }
}
