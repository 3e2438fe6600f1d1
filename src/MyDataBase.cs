/*
 * Loads and saves Dictionary<int,int> data as JSON strings, either in MyPrefs under a key or as a
 * string field inside a JsonData object. Every load clears the target dictionary first, so a
 * missing key or field leaves it empty. The array parsing and serializing is handed to
 * MyJsonUtils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using LitJson;

public class MyDataBase
{

    private static MyDataBase _instance = null;
    public static MyDataBase instance{
        get{
            if(_instance == null){
               _instance = new MyDataBase();
            }
            return _instance;
        }
    }

    private MyDataBase(){
        
    }

    public void loadIntKeyIntValue(string key, Dictionary<int, int> dic)
    {
        dic.Clear();
        if (MyPrefs.HasKey(key))
        {
            JsonData jd = JsonMapper.ToObject(MyPrefs.GetString(key, string.Empty));
            MyJsonUtils.loadIntKeyIntValueFromJsonArray(jd, dic);
        }
    }

    public void loadIntKeyIntValueDicFromJsonData(Dictionary<int, int> dic, string attriName,JsonData jsonData)
    {
        dic.Clear();
        // Without this check, indexing a missing field would fail, so an absent field simply
        // yields an empty dictionary.
        if (!jsonData.Contains(attriName))
        {
            return;
        }
        // The dictionary is stored as a JSON string nested inside the field, so it is cast to
        // string and parsed a second time rather than read as an array.
        loadIntKeyIntValueDicFromJsonString(dic, (string)jsonData[attriName]);
    }

    public void saveIntKeyIntValueDicToJsonData(Dictionary<int, int> dic, string attriName, JsonData jsonData)
    {
        string jsonString = MyJsonUtils.getIntKeyIntValueJsonString(dic);
        // The value is written as a string, in the form loadIntKeyIntValueDicFromJsonData reads
        // back.
        jsonData[attriName] = jsonString;
    }

    public void loadIntKeyIntValueDicFromPrefs(Dictionary<int, int> dic, string attriName)
    {
        dic.Clear();
        if (!MyPrefs.HasKey(attriName))
        {
            return;
        }
        loadIntKeyIntValueDicFromJsonString(dic, MyPrefs.GetString(attriName, string.Empty));
    }

    public void saveIntKeyIntValueDicToPrefs(Dictionary<int, int> dic, string attriName)
    {
        string jsonString = MyJsonUtils.getIntKeyIntValueJsonString(dic);
        MyPrefs.SetString(attriName, jsonString);
    }

    private void loadIntKeyIntValueDicFromJsonString(Dictionary<int, int> dic, string jsonString)
    {
        MyJsonUtils.loadIntKeyIntValueFromJsonArray(JsonMapper.ToObject(jsonString), dic);
    }
}
