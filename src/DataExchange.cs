/*
 * Converts between lists, integer-keyed dictionaries, dictionaries of grouped lists, and
 * '|'-separated strings of ids and values. Each converter takes an optional destination
 * collection, creates one when it is null, and appends into it, so several sources can be
 * accumulated into one result. Filters and key creators are delegates that get a caller-supplied
 * parameters object with each item.
 */
using UnityEngine;
using System.Collections.Generic;

//     处理字符串/list，dictionary 之间的转换
public class DataExchange {
	/* 根据predicate 过滤， 把 Dictionary 转成 list*/
	public delegate bool DataFilter<T> (T item, object filterParams);
	public delegate int DataKeyCreator<T>(T item, object keyCreatorParams = null);
	
	/// <summary>
	/// Returns the values that pass filter, or every value when filter is null, appended to list in
	/// dictionary enumeration order; a null dic throws.
	/// </summary>
	public static List<T> dic2list<T>(Dictionary<int, T> dic, 
		List<T> list, 
		DataFilter<T> filter, 
		object filterParams = null) {
		
		List<T> item = list ;
		if (null == item){
			item = new List<T>();
		}
		
		foreach (KeyValuePair<int,T> kv in dic){
			if (null != filter){
				if (filter(kv.Value, filterParams)){
					item.Add(kv.Value);
					continue;
				} 
			} else {
				item.Add(kv.Value);
			}
		}
		return item;	
	}
	
	/* 
	 * filter: 过滤
	 * */
	public static Dictionary<int, T> list2dic <T> (
		List<T> list, Dictionary<int, T> dic, 
		DataFilter<T> filter = null, object filterParams = null) where T:IMetaData{
		
		// Keys come from getIntKey, and Dictionary.Add throws on a duplicate key, including a key
		// already present in a passed-in dic. A null list leaves dic unchanged.
		Dictionary<int,T> item = dic ;
		if (null == dic){
			item = new Dictionary<int, T>();
		}
		
		int listCount = 0 ;
		if (null != list){
			listCount = list.Count;
		}
		
		for(int i=0; i < listCount; i++){
			T one = list[i];
			if (null != filter) {
				if(filter(one, filterParams)){
				 	item.Add(one.getIntKey(), one);
				 	continue;
				}
			} else {
				item.Add(one.getIntKey(), one);
			}
		}
		return item ;
	}
	
	/*根据一个 key 生成器， 将 Dictionary<int, T>  转成  Dictionary<int, List<T>>*/
	public static Dictionary<int, List<T>> dic2listDic<T>( 
		Dictionary<int,T> dic , 
		Dictionary<int, List<T>> listDic, 
		DataKeyCreator<T>  keyCreactor, 
		object keyCreatorParams = null,
		DataFilter<T>  filter = null,
		object filterParams = null ){
		
		Dictionary<int, List<T>> item = listDic ;
		if (null == item){
			item = new Dictionary<int, List<T>>();
		}
		
		List<T> tmpList ;
		int key = 0;
		foreach (KeyValuePair<int, T> kv in  dic){
			if (null != filter) {
				if(!filter(kv.Value , filterParams)){
					/* 不符合标准就不添加到dic中，直接continue */
					continue ;
				}
			}
			// Items whose keyCreactor results match share one list, which is created on first use;
			// lists already in listDic are extended rather than replaced.
			key = keyCreactor(kv.Value, keyCreatorParams);
			tmpList = null;
			if (!item.ContainsKey(key)){
				tmpList = new List<T>();
				item.Add(key, tmpList);
			} else {
				tmpList = item[key];
			}
			tmpList.Add(kv.Value);
		}
		return item;
	}
	
	public static Dictionary<int, List<T>>list2listDic<T>(List<T> srcList, 
		Dictionary<int, List<T>> listDic, 
		DataKeyCreator<T> keyCreactor,
		object keyCreatorParams = null){
		
		Dictionary<int, List<T>> item = listDic ;
		if (null == item){
			item = new Dictionary<int, List<T>>();
		}
		
		int key = 0 ;
		List<T> tmpList ;
		// Same grouping as dic2listDic but with no filter; a null srcList throws.
		foreach(T one in srcList){
			key = keyCreactor(one, keyCreatorParams);
			tmpList = null ;
			if (!item.ContainsKey(key)){
				tmpList = new List<T>();
				item.Add(key, tmpList);
			} else {
				tmpList = item[key];
			}
			tmpList.Add(one);
		}
		return item;
	}
    //"属性id,属性值|属性id,属性值" --->  属性id,属性值字典
    //工具函数，属性id,属性值字符串 装换为 属性 Dictìonarty <属性id, 属性值>, 注意：相同key 的值会自动相加
	public static Dictionary<int, int> str2Dic(string attriCfgStr, 
		Dictionary<int, int> pDic = null,
		float valueFactor = 1){
		Dictionary<int, int> item = pDic ;
		if (null == item){
			item = new Dictionary<int, int>();
		}
		// A null or blank string returns pDic, or a new empty dictionary, with nothing added.
		if (null == attriCfgStr || string.Empty == attriCfgStr.Trim ()){
			return item;	
		}
		string[] attriAry = attriCfgStr.Split('|') ;
		int length = attriAry.Length ;
		
		string tmp = null;
		string[] attriPair = null ;
		for (int i=0; i < length; i++){
			tmp = attriAry[i];
			attriPair = tmp.Split(',');
			// A segment without a comma or with non-numeric text makes this throw, and so does an
			// empty segment such as one left by a trailing '|'.
			int key = int.Parse(attriPair[0]);
			int value = int.Parse(attriPair[1]);
			
            /* 加上 value 在配置表填的是一个比率分数的问题 */
			value = Mathf.FloorToInt( valueFactor * value)  ; 
			// Each value is scaled and floored before duplicate ids are summed. For example,
			// '1,10|2,5|1,3' with factor 0.5 gives 10→5, 5→2 (from 2.5) and 3→1 (from 1.5), so the
			// result is {1: 6, 2: 2}.
			if (item.ContainsKey(key)){
				item[key] += value;
			} else {
				item.Add(key, value);
			}
		}
		return item;
	}
	
	/// <summary>
	/// Inverse of str2Dic at factor 1: {1: 13, 2: 5} gives '1,13|2,5', in enumeration order. An
	/// empty dictionary gives an empty string.
	/// </summary>
	public static string dic2AttriStr(Dictionary<int, int> pDic){
		string item = string.Empty;
		
		foreach(KeyValuePair<int, int> kv in pDic){
			if (item.Equals (string.Empty)){
				item = kv.Key + "," + kv.Value ;
			} else {
				item = item + "|" + kv.Key + "," + kv.Value ;
			}
		}
		return item;
	}
	
	
	/// <summary>
	/// Uses the same layout, but each id becomes the name from its HeroAttri config and '+' comes
	/// before the value, for example 'name+13|name+5'.
	/// </summary>
	public static string dic2AttriDesc(Dictionary<int, int> pDic){
		string item = string.Empty;
		
		foreach (KeyValuePair<int ,int> kv in pDic){
			int attriId = kv.Key ;
			HeroAttri attri = GameManager.instance.cfgManager.getHeroAttri(attriId);
			
			if (item.Equals(string.Empty)){
				item = attri.getAttriName( attriId ) + "+" + kv.Value ;
			} else {
				item = item + "|" + attri.getAttriName(attriId) + "+" + kv.Value ;
			}
		}
		return item;
	}
	
	/// <summary>
	/// Parses '3|7|7' into 3, 7, 7 appended to pList. Duplicates are kept, and a blank string adds
	/// nothing.
	/// </summary>
	public static List<int> str2IntList(string attriCfgStr , List<int> pList = null){
		List<int> item = pList ;
		if (null == item){
			item = new List<int>();
		}
		if (null == attriCfgStr || string.Empty == attriCfgStr.Trim ()){
			return item;	
		}
		
		string[] attriAry = attriCfgStr.Split('|') ;
		
		int length = attriAry.Length ;
		for (int i=0; i < length; i++){
			item.Add (int.Parse (attriAry[i]));
		}
		
		return item ;
	}
	
	
	/// <summary>
	/// Adds every entry of addedDic into srcDic, summing values on shared keys, so srcDic is the
	/// one mutated. A null addedDic does nothing.
	/// </summary>
	public static void addTowIntKeyIntValueDic(Dictionary<int, int> addedDic, Dictionary<int, int> srcDic){
		if (null == addedDic){
			return ;
		}
		foreach (KeyValuePair<int ,int> kv in addedDic){
			if(srcDic.ContainsKey(kv.Key)){
				srcDic[kv.Key] += kv.Value ;
			} else {
				srcDic.Add(kv.Key, kv.Value);
			}
		}
	}
}
