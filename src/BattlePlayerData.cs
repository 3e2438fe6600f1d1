/*
 * Holds one player's arena snapshot (name, attributes, skills at positions 1 to 3, and fighting
 * pets) and converts it to and from JSON. getSelfDataJsonString rebuilds every dictionary from the
 * current user before serializing, so getSelfSkills and getSelfHp reflect the user only after it
 * has run. fromJsonString loads the same fields from JSON, for example an opponent's data.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlePlayerData {
	
	public List<CfgManager.CfgSkillRelease> autoSkillList = new List<CfgManager.CfgSkillRelease>();
	public string name;
	public Dictionary<int,int> attriDic = new Dictionary<int, int>();
	
	public Dictionary<int,SysArenaSkill> releaseSkillDic = new Dictionary<int, SysArenaSkill>();
	public Dictionary<int,SysArenaPet> petDic = new Dictionary<int, SysArenaPet>();
	private string skills;

	public BattlePlayerData () {
	}
	
	/// <summary>
	/// Copies this player's attributes into the caller's dictionary; a key already in dic makes Add
	/// throw.
	/// </summary>
	public void setBattleAttri(Dictionary<int,int> dic) {
		var iter = attriDic.GetEnumerator();
		while(iter.MoveNext()){
			dic.Add(iter.Current.Key, iter.Current.Value);
		}
	}
	
	public string getSelfDataJsonString() {
		
		name = GameManager.instance.userModel.name;
		
		createSelfSkillDic();
		createSelfPetDic();
		createSelfAttriDic();
		
		return toJsonString();
	}
	
	private void createSelfSkillDic(){
		releaseSkillDic.Clear();
		skills = string.Empty;
		// skills becomes three config skill ids joined by |, with 0 for an empty position, e.g.
		// 101|0|205.
		skills += setSkillInfo(1) + "|";
		skills += setSkillInfo(2) + "|";
		skills += setSkillInfo(3);
	}

	private int setSkillInfo(int pos){
		var skillPos = GameManager.instance.userModel.role.getSkillByPos(pos);
		if(null == skillPos){
			return 0;
		}
		var _skillRelease = new SysArenaSkill();
		_skillRelease.pos = pos;
		_skillRelease.cfgSkillId = skillPos.cfgSkillId;
		// The cooldown is stored as an int scaled by 10000, so 1.5 becomes 15000, and the cast
		// drops any smaller fraction.
		_skillRelease.cd = (int)(GameManager.instance.userModel.getSkillCd(skillPos.cfgSkill)*10000);
		releaseSkillDic.Add(_skillRelease.pos, _skillRelease);
		return _skillRelease.cfgSkillId;
	}
	
	private void createSelfPetDic() {
		
		petDic.Clear();
		var dataPetDic = GameManager.instance.userModel.getUserPetDic();
		var iter = dataPetDic.GetEnumerator();
		
		while(iter.MoveNext()){
			var _userPet = iter.Current.Value;
			// Only fighting pets are saved, each keyed by its pos.
			if(!_userPet.isFighting){
				continue;
			}
			var _pet = _userPet;
			var _petInfo = new SysArenaPet();
			_petInfo.pos = _pet.pos;
			_petInfo.percentValue = _pet.percent;
			_petInfo.cfgPetId = _pet.cfgPetId;	
			petDic.Add(_petInfo.pos, _petInfo);
		}
	}
	
	private void createSelfAttriDic() {
		attriDic.Clear();
		GameManager.instance.userModel.role.setBattleAttri(attriDic);
	}
	
	public int getSelfHp() {
		// Returns the value under attribute key 3, or 0 when that key is absent.
		if(attriDic.ContainsKey(3)){
			return attriDic[3];
		}
		return 0;
	}
	
	public string getSelfSkills() {
		return this.skills;
	}
	
	public string toJsonString() {
		var jsonData = new LitJson.JsonData();
		jsonData["name"] = name;
		// Attributes, skills and pets are each serialized to strings by MyJsonUtils and then
		// nested under one JSON object.
		jsonData["attris"] = MyJsonUtils.getIntKeyIntValueJsonString(attriDic);
		jsonData["skills"] = MyJsonUtils.getJsonStringByDictionary(releaseSkillDic);
		jsonData["pets"] = MyJsonUtils.getJsonStringByDictionary(petDic);
		return jsonData.ToJson();
	}
	
	public void fromJsonString(string jsonString) {
		var json = LitJson.JsonMapper.ToObject(jsonString);
		name = (string)json["name"];
		MyJsonUtils.loadIntKeyIntValueFromJsonData(json, "attris", attriDic);
		MyJsonUtils.loadIntKeyDictionaryFromJsonData(json, "skills", releaseSkillDic);
		MyJsonUtils.loadIntKeyDictionaryFromJsonData(json, "pets", petDic);
	}
}
