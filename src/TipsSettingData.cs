/*
 * Carries a tip message and its colour, green by default.
 */
using UnityEngine;

public class TipsSettingData {

    public TipsSettingData()
    {
        
    }

    public string msg;

    public Color color = Color.green;
}
