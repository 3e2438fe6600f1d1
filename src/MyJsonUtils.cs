/*
 * Converts between LitJson data and collections of IMetaData objects or int-to-int maps. Loaders
 * build each element with new T(), fill it through fromJson and, for dictionaries, file it under
 * getIntKey. Writers do the reverse through toJsonData into a JSON array. Int-to-int maps travel
 * as an array of objects with "id" and "value" fields. Both FromJsonData loaders expect the field
 * under key to hold JSON text, which they parse a second time.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;

public class MyJsonUtils
{
	public MyJsonUtils()
	{
	}

	public static void loadIntKeyIntValueFromJsonData(JsonData jsonData, string key, Dictionary<int,int> dic)
	{
		// The target is emptied even when the key is absent, so a missing field leaves an empty
		// map rather than stale entries.
		dic.Clear ();
		if (!jsonData.Contains (key)) {
			return;
		}
		loadIntKeyIntValueFromJsonArray (JsonMapper.ToObject ((string)jsonData[key]), dic);
	}

	public static void loadIntKeyDictionaryFromJsonData<T>(JsonData jsonData, string key, Dictionary<int,T> dic) where T : new()
	{
		dic.Clear ();
		if (!jsonData.Contains (key)) {
			return;
		}
		JsonData list = JsonMapper.ToObject ((string)jsonData[key]);
		if (list == null)
			return;


		for(int i=0,count = list.Count; i<count; i++) {
			T obj = new T();
			(obj as IMetaData).fromJson(list[i]);
			// Dictionary.Add throws on a repeated key, so two entries with the same getIntKey stop
			// the load partway, with the earlier entries already added.
			dic.Add((obj as IMetaData).getIntKey(),obj);
		}
	}

	public static void loadListFromJsonArray<T>(JsonData arrayJsonData, List<T> list) where T : new()
	{
		if (arrayJsonData == null)
			return;
			
		
		for(int i=0,count = arrayJsonData.Count; i<count; i++) 
		{
			T obj = new T();
			(obj as IMetaData).fromJson(arrayJsonData[i]);
			// The list is not cleared first, so existing items stay and the loaded ones follow
			// them.
			list.Add(obj);
		}
	}

	public static JsonData getJsonDataByList<T>(List<T> list) where T : IMetaData
	{
		JsonData arrayJsonData = new JsonData ();
		// Setting the type up front makes an empty list serialize as an empty JSON array instead
		// of an untyped value.
		arrayJsonData.SetJsonType (JsonType.Array);
		foreach (var i in list) {
			arrayJsonData.Add(i.toJsonData());
		}

		return arrayJsonData;
	}

	public static string getJsonStringByList<T>(List<T> list) where T : IMetaData
	{
		return getJsonDataByList<T> (list).ToJson ();
	}

	public static void loadIntKeyDictionaryFromJsonArray<T>(JsonData arrayJsonData, Dictionary<int,T> dic) where T : new()
	{
		if (arrayJsonData == null)
			return;
		
		for(int i=0,count = arrayJsonData.Count; i<count; i++) 
		{
			T obj = new T();
			(obj as IMetaData).fromJson(arrayJsonData[i]);
			dic.Add((obj as IMetaData).getIntKey(),obj);
		}
	}

	public static JsonData getJsonDataByDictionary<T>(Dictionary<int,T> dic) where T : IMetaData
	{
		JsonData arrayJsonData = new JsonData ();
		arrayJsonData.SetJsonType (JsonType.Array);
		foreach (var i in dic) {
			// Only the values are written; on load each key comes back from that value's
			// getIntKey, so key and getIntKey must agree.
			arrayJsonData.Add(i.Value.toJsonData());
		}
		
		return arrayJsonData;
	}

	public static string getJsonStringByDictionary<T>(Dictionary<int,T> dic) where T : IMetaData
	{
		return getJsonDataByDictionary<T> (dic).ToJson ();
	}

	public static void loadIntKeyIntValueFromJsonArray(JsonData arrayJsonData, Dictionary<int,int> dic)
	{
		if (arrayJsonData == null) {
			return;
		}
		for(int i=0,count = arrayJsonData.Count; i<count; i++) 
		{
			// Each element must carry integer "id" and "value" fields, e.g. {"id":3,"value":5}
			// becomes dic[3] = 5; a repeated id throws.
			dic.Add((int)arrayJsonData[i]["id"],(int)arrayJsonData[i]["value"]);
		}
	}

	public static JsonData getIntKeyIntValueJsonData(Dictionary<int,int> dic)
	{
		JsonData jd = new JsonData ();
		jd.SetJsonType (JsonType.Array);
		foreach (var i in dic) {
			JsonData jitem = new JsonData();
			jitem["id"] = i.Key;
			jitem["value"] = i.Value;
			jd.Add(jitem);
		}
		return jd;
	}

	public static string getIntKeyIntValueJsonString(Dictionary<int,int> dic)
	{
		return getIntKeyIntValueJsonData(dic).ToJson();
	}
}
