/*
 * Shared setup steps for the level, boss and secret battle types, all acting on the BattleLogic
 * given to the constructor. clearAnotherPlayerInfo removes any arena opponent and its pets.
 * setCommonUI sets up the level panel and timer. checkThiefAndTimeLimit rolls for a thief and
 * picks the time limit, and setBattleByLevel fills the boss, NPC and thief slots from a level
 * config.
 */
using UnityEngine;

public class BattleUtils {
	
	private BattleLogic _battleLogic;
	
	public BattleUtils (BattleLogic logic) {
		this._battleLogic = logic;
	}
	
	public void clearAnotherPlayerInfo() {
		this._battleLogic.anotherPlayer.setAnotherPlayer(this._battleLogic, null);
		for(var i=1;i<=this._battleLogic.otherPetNum;i++) {
			this._battleLogic.getOtherPet(i).setPet(null);	
		}
		this._battleLogic.anotherPlayer.setPetList(null);
	}
	
	public void setCommonUI(int preLv, int curLv, int nextLv, int timeLimit, bool showBossBtn) {
		
		ItemNormal _itemNormal = GameManager.instance.viewManager.gameMainUI.itemNormal;
		UIThief _uiThief = GameManager.instance.viewManager.gameMainUI.uiThief;
		
		// The normal item panel shows only when the time limit is 0 or less, and only then
		// receives the three level numbers.
		_itemNormal.gameObject.SetActive(0 >= timeLimit);
		if(_itemNormal.gameObject.activeSelf) {
			_itemNormal.setBattleLevel(preLv, curLv, nextLv, showBossBtn);
		}
		_uiThief.setTimeLimit(timeLimit);
		
		// NPC skill auto release is stopped and its list cleared, because these battle types have
		// no opposing player's skills.
		GameManager.instance.viewManager.gameMainUI.stopNpcSkillAutoRelease();
		GameManager.instance.viewManager.gameMainUI.setNpcSkillList(null);
	}
	
	public void setBattleByLevel(CfgManager.CfgBattleLevel cfgBattleLevel, bool hasThief) {
		
		this._battleLogic.initPlayerAndFriends();
		
		int bossId = 0;
		string npcIds = string.Empty;
		int thiefId = 0;
		// A thief fight leaves the boss id at 0 and the NPC ids empty, so only the level's thief
		// is placed.
		if(hasThief) {
			bossId = 0;
			npcIds = string.Empty;
			thiefId = cfgBattleLevel.thief_id;
		} else {
			bossId = cfgBattleLevel.bossId;
			npcIds = cfgBattleLevel.npcIds;
			thiefId = 0;
		}

		int startNpcIndex = 0;
		// On a boss level the boss fills its slot and NPC slot 1 is cleared, so listed NPCs start
		// at slot 2; otherwise they start at slot 1.
		if(cfgBattleLevel.isBossLevel) {
			this._battleLogic.boss.setBoss(this._battleLogic, GameManager.instance.cfgManager.getBoss(bossId));
			if(_battleLogic.hasNpc(1)){
				this._battleLogic.getNpc(1).setNpc(this._battleLogic, null);
			}
			startNpcIndex = 2;
		}else{
			this._battleLogic.boss.setBoss(this._battleLogic, null);
			startNpcIndex = 1;
		}
		
		string[] arr_npcId = null;
		if(null != npcIds && !npcIds.Trim().Equals(string.Empty)) {
			arr_npcId = npcIds.Split('|');
		}
		
		int npcCfgIdsLen = 0;
		if(null != arr_npcId) {
			npcCfgIdsLen = arr_npcId.Length;
		}
		int checkx = 0;
		int cfgNpcId = 0;
		// Example: startNpcIndex 2 with ids "5|7" fills slots 2 and 3, checkx ends at 3, and the
		// loop below clears from slot 4. With no ids checkx stays 0, so every slot from 1 is
		// cleared.
		for (var i = 0; i < npcCfgIdsLen; i++) {
			checkx = startNpcIndex + i;
			if(_battleLogic.hasNpc(checkx)){
				cfgNpcId = int.Parse(arr_npcId[i]);
				this._battleLogic.getNpc(checkx).setNpc(this._battleLogic, GameManager.instance.cfgManager.getNpc(cfgNpcId));
			}
			
		}

		for (var i = checkx+1; i <= this._battleLogic.npcMaxNum; i++) {
			this._battleLogic.getNpc(i).setNpc(this._battleLogic, null);
		}
		
		this._battleLogic.thief.setThief(this._battleLogic, GameManager.instance.cfgManager.getThief(thiefId));
	}

	public void checkThiefAndTimeLimit(out bool hasThief, out int timeLimit, CfgManager.CfgBattleLevel cfgLevel) {
		// Random.Range with int bounds excludes the upper bound, so the roll is 1 to 10000 and
		// thief_rate is a chance out of 10000; 2500 gives 25%.
		var resolutionRate = Random.Range(1, 10001);
		hasThief = resolutionRate <= cfgLevel.thief_rate;
		// A thief fight uses the level's own limit, a boss level uses bossLimitTime, and any other
		// level gets 0, meaning no limit.
		if(hasThief) {
			timeLimit = cfgLevel.time_limit;
		}else if(cfgLevel.isBossLevel) {
			timeLimit = GameManager.instance.cfgManager.bossLimitTime;
		}else{
			timeLimit = 0;
		}
	}
}
