/*
 * Shows one armor of a suit by name, green when the dictionary given through setExtraData has that
 * armor's config id as a key and grey otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

internal class ItemSuit : old.ItemBase
{
    Text TextName;
    Dictionary<int, UserModel.SysArmor> partArmorDic;
    CfgManager.CfgArmor _cfgArmor;
    public override void initComponent()
    {
        TextName = transform.Find("TextName").GetComponent<Text>();
    }

    public override void setExtraData(System.Object data)
    {
        partArmorDic = data as Dictionary<int, UserModel.SysArmor>;
    }
    public override void setData(System.Object data)
    {
        _cfgArmor = data as CfgManager.CfgArmor;
        if (_cfgArmor == null)
        {
            return;
        }
        TextName.text = _cfgArmor.name;

        // setExtraData must run before setData; a null dictionary or a missing key leaves the name
        // grey.
        bool hasDressOn = partArmorDic != null && partArmorDic.ContainsKey(_cfgArmor.id);
        TextName.color = hasDressOn ? Color.green : Color.grey;
    }
}
