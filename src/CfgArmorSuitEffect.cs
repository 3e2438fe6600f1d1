/*
 * Holds one suit bonus tier: the piece count it needs, the attribute bonuses it grants and its
 * description text. The count and the bonuses are parsed from a single '-'-separated string.
 */
using System.Collections.Generic;
/// <summary>
/// 装备套装的效果
/// </summary>
public class CfgArmorSuitEffect
{
    /// <summary>
    /// 区间数
    /// </summary>
    public int num;

    /// <summary>
    /// 附加属性
    /// </summary>
    public Dictionary<int, int> attriDic;

    public string desc;


    public CfgArmorSuit cfgArmorSuit;
    
    public void initAttri(string attri,CfgArmorSuit cfgArmorSuit)
    {
        this.cfgArmorSuit = cfgArmorSuit;

        // The part before the first '-' becomes num. The second part goes to DataExchange.str2Dic
        // with a factor of 1, and any parts after it are not read.
        string[] aryAry = attri.Split('-');
        this.num = int.Parse(aryAry[0]);
        this.attriDic = DataExchange.str2Dic(aryAry[1], null, 1);
    }

    public void addAttris(Dictionary<int,int> srcAttriDic)
    {
        // Passes this tier's bonuses and the caller's dictionary to DataExchange, which combines
        // them.
        DataExchange.addTowIntKeyIntValueDic(this.attriDic, srcAttriDic);
    }
}
