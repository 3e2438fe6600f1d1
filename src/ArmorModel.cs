/*
 * Keeps a per-grade armor auto-sell flag map (1 on, 0 off) and saves it as a JSON string, both to
 * local prefs and into a server JsonData payload, under one key. Both loaders clear the map first,
 * so a load replaces its contents rather than merging. It also works out sell gold per grade. On
 * first access it builds two config lookups: armor configs grouped by suit id, and suit
 * definitions from the "CfgArmorSuit" json. addArmorSuitAttri uses the suit definitions to add
 * suit bonuses into an attribute map.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ArmorModel : BaseModel {
	private const string KEY_AUTO_SELL 	= "ArmorModel_AutoSell";

	/// <summary>
	/// Armor grade to auto-sell flag; only the value 1 counts as on.
	/// </summary>
	private Dictionary<int, int> _autoSellArmorGradeDic = new Dictionary<int, int> ();

	public ArmorModel () {

	}

	public string getAutoSellJsonString () {
		return MyJsonUtils.getIntKeyIntValueJsonString (_autoSellArmorGradeDic);
	}

	public void saveData () {
		saveToLocalJsonData (KEY_AUTO_SELL, getAutoSellJsonString ());
	}

	public void loadFromJson () {
		loadIntKeyIntValueFromLocalJsonData (KEY_AUTO_SELL, _autoSellArmorGradeDic);
	}

	public override void addUploadData (JsonData jsonData) {
		saveToServerJsonData (jsonData, KEY_AUTO_SELL, getAutoSellJsonString ());
	}

	public override void setServerData (JsonData jsonData) {
		loadIntKeyIntValueFromServerJsonData (jsonData, KEY_AUTO_SELL, _autoSellArmorGradeDic);
	}

	/// <summary>
	/// A grade that was never set reads as not auto-sold.
	/// </summary>
	public bool isAutoSellArmorGrade (int grade) {
		if (!_autoSellArmorGradeDic.ContainsKey (grade)) {
			return false;
		}

		return 1 == _autoSellArmorGradeDic [grade];
	}

	/// <summary>
	/// Grade 0 uses the base price; other grades scale it by a factor in ten-thousandths, rounded
	/// up. For example, sellGold 100 with factor 12345 gives 100*12345*0.0001 = 123.45, which
	/// becomes 124.
	/// </summary>
	public int getArmorSellGold (int grade, CfgManager.CfgArmor cfgArmor) {
		if (0 == grade) {
			return cfgArmor.sellGold;
		} else {
			return (int)Mathf.Ceil (cfgArmor.sellGold * GameManager.instance.cfgManager.getArmorGrade (grade).sellGoldFactor * 0.0001f);
		}
	}

	/// <summary>
	/// Stores 1 or 0 and adds the grade if it is missing; nothing is persisted until saveData or
	/// addUploadData runs.
	/// </summary>
	public void setAutoSellGrade (int grade, bool isAutoSell) {
		if (_autoSellArmorGradeDic.ContainsKey (grade)) {
			_autoSellArmorGradeDic [grade] = isAutoSell ? 1 : 0;
		} else {
			_autoSellArmorGradeDic.Add (grade, isAutoSell ? 1 : 0);
		}
	}

	/// <summary>
	/// suitNumDic maps suit id to piece count; each suit adds its bonus for that count into
	/// srcAttriDic in place.
	/// </summary>
	public void addArmorSuitAttri (Dictionary<int, int> srcAttriDic, Dictionary<int, int> suitNumDic) {
		foreach (KeyValuePair<int,int> pair in suitNumDic) {
			int suitId = pair.Key;
			int number = pair.Value;

			CfgArmorSuit cfgSuit = getCfgArmorSuit (suitId);
			// An unknown suit id is logged and skipped, so the other suits still apply.
			if (null == cfgSuit) {
				LogManager.instance.postMsg ("resetArmorSuitAttri cfgArmorSuitId:" + suitId + " 不存在");
				continue;
			}
			cfgSuit.addSuitAttriAdded (srcAttriDic, number);
		}
	}

	/// <summary>
	/// 装备套装数据  
	/// </summary>
	private Dictionary<int, List<CfgManager.CfgArmor>> _cfgArmorSuitListDic;
	/// <summary>
	/// Built once from cfgManager.armorDic, with each armor keyed by its suit id; later changes to
	/// armorDic are not reflected.
	/// </summary>
	public Dictionary<int, List<CfgManager.CfgArmor>> cfgArmorSuitListDic {
		get {
			if (null == _cfgArmorSuitListDic) {
				_cfgArmorSuitListDic = DataExchange.dic2listDic<CfgManager.CfgArmor> (GameManager.instance.cfgManager.armorDic, null, dataKeyCreateCfgArmorSuit);
			}
			return _cfgArmorSuitListDic;
		}
	}

	/// <summary>
	/// Returns null when no armor belongs to the suit.
	/// </summary>
	public List<CfgManager.CfgArmor> getCfgArmorSuitList (int cfgArmorSuitId) {
		if (cfgArmorSuitListDic.ContainsKey (cfgArmorSuitId)) {
			return cfgArmorSuitListDic [cfgArmorSuitId];
		}

		return null;
	}

	private int dataKeyCreateCfgArmorSuit (CfgManager.CfgArmor cfgArmor, object extraParams) {
		return cfgArmor.cfg_armor_suit_id;
	}

	/// <summary>
	/// 套装属性数据 
	/// </summary>
	private Dictionary<int, CfgArmorSuit> _cfgArmorSuitDic;
	/// <summary>
	/// Parsed lazily on first access and cached for the life of this model.
	/// </summary>
	public Dictionary<int, CfgArmorSuit> cfgArmorSuitDic {
		get {
			if (null == _cfgArmorSuitDic) {
				_cfgArmorSuitDic = new Dictionary<int, CfgArmorSuit>();
				JsonData jsonData = JsonMapper.ToObject(CfgManager.loadJson("CfgArmorSuit"));
				CfgManager.loadIntKeyDictionaryFromJsonArray<CfgArmorSuit>(jsonData,_cfgArmorSuitDic);
			}
			return _cfgArmorSuitDic;
		}
	}

	public CfgArmorSuit getCfgArmorSuit (int id) {
		if (cfgArmorSuitDic.ContainsKey(id))
			return cfgArmorSuitDic[id];
		return null;
	}

}
