using UnityEngine;

/**
 * 用于显示奖励信息的提示
 */
public class TipData {

    //奖励名称
    public string name;

    //数量
    public string num;

    //描述
    public string desc;


}
