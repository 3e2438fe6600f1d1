/*
 * Shows one suit bonus tier: setExtraData stores the counted suit pieces, and setData prints the
 * tier's required count and description, both green once that count is reached.
 */
using UnityEngine;
using UnityEngine.UI;

internal class ItemSuitEffect : old.ItemBase
{
    Text TextName;
    Text TextAttri;
    int curSuitNum;
    CfgArmorSuitEffect _cfgArmorSuitEffect;
    public override void initComponent()
    {
        TextName = transform.Find("TextName").GetComponent<Text>();
        TextAttri = transform.Find("TextAttri").GetComponent<Text>();
    }

    public override void setExtraData(System.Object data)
    {
        // Unboxing cast: data must be a boxed int, or this throws.
        curSuitNum = (int)data;
    }
    public override void setData(System.Object data)
    {

        _cfgArmorSuitEffect = data as CfgArmorSuitEffect;
        if (_cfgArmorSuitEffect == null)
        {
            return;
        }
        TextName.text = "(" + _cfgArmorSuitEffect.num + ")套装";
        TextAttri.text = _cfgArmorSuitEffect.desc;
        // Example: 3 counted pieces against a tier needing 2 is active; against a tier needing 4
        // it is not.
        bool active = curSuitNum >= _cfgArmorSuitEffect.num;
        TextName.color = active ? Color.green : Color.grey;
        TextAttri.color = active ? Color.green : Color.grey;
    }
}
