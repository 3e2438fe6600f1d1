/*
 * Base class for data models that supplies shared persistence helpers: local storage goes through
 * MyPrefs string entries, and server sync writes each model's data as a JSON string into one
 * shared JsonData object. Subclasses override addUploadData to write their strings and
 * setServerData to read them back, where each string is parsed again with JsonMapper.ToObject. The
 * collection loaders create each T with new() and fill it through IMetaData.fromJson, and
 * dictionaries are keyed by getIntKey. The getDefault helpers use reflection to set a named member
 * from profile JSON or fall back to a default. Shortcut properties reach GameManager singletons
 * and the view manager.
 */
using LitJson;
using System.Text;
using System.Collections.Generic;
using System;

public class BaseModel 
{
	/// <summary>
	/// Xors the decode decryption.
	/// </summary>
	public static string KEY_LOCAL_DOCUMENT = "LOCAL_DOCUMENT_XOR_KEY_PLACEHOLDER";

	public BaseModel () {

	}

	/// <summary>
	/// 添加上传数据 
	/// </summary>
	public virtual void addUploadData (JsonData jsonData) {
		
	}

	public virtual void setServerData (JsonData jsonData) {

	}

	/// <summary>
	/// Returns null when the key is absent; otherwise it parses the stored string as JSON.
	/// </summary>
	protected JsonData getJsonDataFromLocalJsonData (string key) {
		if (MyPrefs.HasKey (key))
			return JsonMapper.ToObject (MyPrefs.GetString(key,string.Empty));
		return null;
	}

	protected void saveToLocalJsonData (string key, string content) {
		MyPrefs.SetString (key, content);
	}

	/// <summary>
	/// The map is cleared first, so an absent key leaves it empty rather than stale.
	/// </summary>
	protected void loadIntKeyIntValueFromLocalJsonData(string key, Dictionary<int, int> dic) {
		dic.Clear ();
		if (!MyPrefs.HasKey (key)) {
			return;
		}
		MyJsonUtils.loadIntKeyIntValueFromJsonArray(JsonMapper.ToObject (MyPrefs.GetString(key, string.Empty)), dic);
	}
	/// <summary>
	/// T must implement IMetaData, otherwise the as cast yields null and fromJson throws. Two
	/// entries with the same getIntKey make Dictionary.Add throw, leaving the map partly filled.
	/// </summary>
	protected void loadIntKeyDictionaryFromLocalJsonArray<T>(string key, Dictionary<int, T> dic) where T : new() {
		dic.Clear ();
		if (!MyPrefs.HasKey (key)) {
			return;
		}
		JsonData jsonData = JsonMapper.ToObject (MyPrefs.GetString(key, string.Empty));
		if (null == jsonData) {
			return;
		}

		int count = jsonData.Count;
		for (int i = 0; i < count; i ++) {
			T metaData = new T ();
			(metaData as IMetaData).fromJson(jsonData [i]);
			dic.Add((metaData as IMetaData).getIntKey(), metaData);
		}
	}

	/// <summary>
	/// Unlike the collection loaders, this one does not reset metaData when the key is absent, so
	/// its current values stay.
	/// </summary>
	protected void loadMetaDataFromLocalJsonData<T>(string key, T metaData) where T : IMetaData {
		if (!MyPrefs.HasKey (key)) {
			return;
		}
		JsonData jsonData = JsonMapper.ToObject (MyPrefs.GetString(key, string.Empty));
		metaData.fromJson (jsonData);
	}

	protected void loadListFromLocalJsonArray<T>(string key, List<T> list) where T : new() {
		list.Clear ();
		if (!MyPrefs.HasKey (key)) {
			return;
		}
		JsonData jsonData = JsonMapper.ToObject (MyPrefs.GetString(key, string.Empty));
		if (null == jsonData) {
			return;
		}

		int count = jsonData.Count;
		for (int i = 0; i < count; i ++) {
			T data = new T ();
			(data as IMetaData).fromJson (jsonData [i]);
			list.Add (data);
		}
	}

	/// <summary>
	/// The value at key must be a string holding JSON, matching how saveToServerJsonData stores it.
	/// </summary>
	protected JsonData getJsonDataFromServerJsonData (JsonData jsonData, string key) {
		if (jsonData.Contains (key))
			return JsonMapper.ToObject ((string)jsonData [key]);
		return null;
	}

	/// <summary>
	/// Overwrites any existing value at key and stores content as a string, not as a nested object.
	/// </summary>
	protected void saveToServerJsonData (JsonData jsonData, string key, string content) {
		jsonData [key] = content;
	}

	protected string XOREncryptFromString(string content) {
		return EncryptUtils.XOREncryptFromString(content, KEY_LOCAL_DOCUMENT);
	}

	/// <summary>
	/// Clears dic first; a missing key leaves it empty.
	/// </summary>
	protected void loadIntKeyIntValueFromServerJsonData (JsonData jsonData, string key, Dictionary<int, int> dic) {
		dic.Clear ();
		if (!jsonData.Contains (key)) {
			return;
		}
		MyJsonUtils.loadIntKeyIntValueFromJsonArray(JsonMapper.ToObject ((string)jsonData[key]), dic);
	}

	protected void loadIntKeyDictionaryFromServerJsonArray<T> (JsonData jsonData, string key, Dictionary<int, T> dic) where T : new() {
		dic.Clear ();
		if (!jsonData.Contains (key)) {
			return;
		}
		JsonData metaDataJsonData = JsonMapper.ToObject ((string)jsonData[key]);
		if (null == metaDataJsonData) {
			return;
		}

		int count = metaDataJsonData.Count;
		for (int i = 0; i < count; i ++) {
			T metaData = new T ();
			(metaData as IMetaData).fromJson(metaDataJsonData [i]);
			dic.Add((metaData as IMetaData).getIntKey(), metaData);
		}
	}

	/// <summary>
	/// Leaves metaData unchanged when the key is absent.
	/// </summary>
	protected void loadMetaDataFromServersonData<T>(JsonData jsonData, string key, T metaData) where T : IMetaData{
		if (!jsonData.Contains (key)) {
			return;
		}
		JsonData metaDataJsonData = JsonMapper.ToObject ((string)jsonData[key]);
		metaData.fromJson (metaDataJsonData);
	}

	/// <summary>
	/// Appends without clearing the list, so calling it twice duplicates entries; arrayJsonData
	/// must not be null.
	/// </summary>
	protected void loadListFromJsonData<T> (JsonData arrayJsonData, List<T> list) where T : new() {
		int count = arrayJsonData.Count;
		for (int i = 0; i < count; i ++) {
			T data = new T ();
			(data as IMetaData).fromJson (arrayJsonData [i]);
			list.Add (data);
		}
	}

	/// <summary>
	/// Reads the array as nested JsonData, unlike loadListFromServerJsonArray, which parses a
	/// string value.
	/// </summary>
	protected void loadListFromJsonData<T> (JsonData jsonData, string key, List<T> list) where T : new() {
		list.Clear ();
		if (!jsonData.Contains (key)) {
			return;
		}
		JsonData arrayJsonData = jsonData [key];
		if (null == arrayJsonData) {
			return;
		}

		int count = arrayJsonData.Count;
		for (int i = 0; i < count; i ++) {
			T data = new T ();
			(data as IMetaData).fromJson (arrayJsonData [i]);
			list.Add (data);
		}
	}

	protected void loadListFromServerJsonArray<T> (JsonData jsonData, string key, List<T> list) where T : new() {
		list.Clear ();
		if (!jsonData.Contains (key)) {
			return;
		}
		JsonData arrayJsonData = JsonMapper.ToObject ((string)jsonData [key]);
		if (null == arrayJsonData) {
			return;
		}

		int count = arrayJsonData.Count;
		for (int i = 0; i < count; i ++) {
			T data = new T ();
			(data as IMetaData).fromJson (arrayJsonData [i]);
			list.Add (data);
		}
	}

	/// <summary>
	/// Expects a JSON boolean, while getDefaultBoolValue expects an int where only 1 means true.
	/// fieldName must name a public field, or GetField returns null and SetValue throws.
	/// </summary>
	protected void getDefaultBoolValueNew (JsonData profileJsonData, string fieldName, bool defaultValue) {
		if (profileJsonData.Contains (fieldName)) {
			this.GetType ().GetField (fieldName).SetValue(this, (bool)profileJsonData[fieldName]);
		} else {
			this.GetType ().GetField (fieldName).SetValue(this, defaultValue);
		}
	}
		
	protected void getDefaultBoolValue (JsonData profileJsonData, string fieldName, bool defaultValue) {
		if (profileJsonData.Contains (fieldName)) {
			this.GetType ().GetField (fieldName).SetValue (this, 1 == (int)profileJsonData [fieldName]);
		} else {
			this.GetType ().GetField (fieldName).SetValue(this, defaultValue);
		}
	}

	/// <summary>
	/// When isSetField is true, the name is set as a property through InvokeMember instead of as a
	/// field.
	/// </summary>
	protected void getDefalutStringValue (JsonData profileJsonData, string fieldName, string defaultValue, bool isSetField = false) {
		if (isSetField) {
			if (profileJsonData.Contains (fieldName)) {
				this.GetType ().InvokeMember (fieldName, 
					System.Reflection.BindingFlags.SetProperty, null, this, 
					new object[] { (string)profileJsonData [fieldName] });
			} else {
				this.GetType ().InvokeMember (fieldName, 
					System.Reflection.BindingFlags.SetProperty, null, this, 
					new object[] { defaultValue });
			}
		} else {
			if (profileJsonData.Contains (fieldName)) {
				this.GetType ().GetField (fieldName).SetValue (this, (string)profileJsonData [fieldName]);
			} else {
				this.GetType ().GetField (fieldName).SetValue(this ,defaultValue);
			}
		}
	}

	protected void getDefalutIntValue (JsonData profileJsonData, string fieldName, int defaultValue, bool isSetField = false) {
		if (isSetField) {
			if (profileJsonData.Contains (fieldName)) {
				this.GetType ().InvokeMember (fieldName, 
					System.Reflection.BindingFlags.SetProperty, null, this, 
					new object[] { (int)profileJsonData [fieldName] });
			} else {
				this.GetType ().InvokeMember (fieldName, 
					System.Reflection.BindingFlags.SetProperty, null, this, 
					new object[] { defaultValue });
			}
		} else {
			if (profileJsonData.Contains (fieldName)) {
				this.GetType ().GetField (fieldName).SetValue (this, (int)profileJsonData [fieldName]);
			} else {
				this.GetType ().GetField (fieldName).SetValue(this ,defaultValue);
			}
		}
	}

	/// <summary>
	/// The value is parsed from its string form, so a stored int or long both work; for example, 5
	/// becomes "5" and then 5L.
	/// </summary>
	protected void getDefalutLongValue (JsonData profileJsonData, string fieldName, long defaultValue, bool isSetField = false) {
		if (isSetField) {
			if (profileJsonData.Contains (fieldName)) {
				this.GetType ().InvokeMember (fieldName, 
					System.Reflection.BindingFlags.SetProperty, null, this, 
					new object[] { long.Parse ("" + profileJsonData [fieldName]) });
			} else {
				this.GetType ().InvokeMember (fieldName, 
					System.Reflection.BindingFlags.SetProperty, null, this, 
					new object[] { defaultValue });
			}
		} else {
			if (profileJsonData.Contains (fieldName)) {
				this.GetType ().GetField (fieldName).SetValue (this, long.Parse ("" + profileJsonData [fieldName]));
			} else {
				this.GetType ().GetField (fieldName).SetValue(this, defaultValue);
			}
		}
	}

	/// <summary>
	/// Each shortcut reads GameManager.instance on every call, so it follows whatever instance is
	/// current.
	/// </summary>
	protected UserModel userModel {
		get {
			return GameManager.instance.userModel;
		}
	}

	protected SecretModel secretModel {
		get {
			return GameManager.instance.secretModel;
		}
	}

	protected CfgManager cfgManager {
		get {
			return GameManager.instance.cfgManager;
		}
	}

	protected void showTips (string tips) {
		GameManager.instance.viewManager.showTips (tips);
	}

	protected void showWarning (string tips) {
		// Same as showTips but drawn in red.
		GameManager.instance.viewManager.showColorTips (tips, UnityEngine.Color.red);
	}

	/// <summary>
	/// Forwards to the view manager, which decides how T and data are used.
	/// </summary>
	protected void showPanel<T> (object data) {
		GameManager.instance.viewManager.showPanel<T> (data);
	}


}
