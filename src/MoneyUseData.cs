/*
 * Holds a currency type code and an amount, with no behaviour.
 */
using UnityEngine;

/**
 * 钱币使用数据
 */
public class MoneyUseData {

    public int useType; //金币类型
    public int useNum; //数量

    public MoneyUseData()
    {
        
    }
}
