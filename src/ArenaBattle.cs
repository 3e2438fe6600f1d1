/*
 * Runs an arena fight against another player's saved data. initBattle reads an ArenaBattleData,
 * empties the boss, NPC and thief slots, loads the opposing player and its pets from the target's
 * BattlePlayerData, and starts automatic skill release for both sides. setBattleLogic must be
 * called before initBattle, because every step goes through _battleLogic. Either outcome shows the
 * arena result, fires ARENA_BATTLE_END, stops user skill auto release and, after the configured
 * delay, starts a normal level battle at the user's stored gameLv.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaBattle : IBattleType {
	
	private BattleLogic _battleLogic;
	private bool hasThief;
	private int timeLimit;
	private ArenaBattleData _battleData;
	private BattlePlayerData targetData;
	private int winMoney;
	private SysArenaRank targetInfo;

	public ArenaBattle () {
		
	}
	
	private Dictionary<int,int> tmpPetPosDic = new Dictionary<int,int>();
	private List<BattlePetLogic> playerPetList = new List<BattlePetLogic>();
	
	public void setBattleLogic(BattleLogic logic) {
		this._battleLogic = logic;	
	}
	
	public AudioClip getBgm(){
		return AudioPlayer.instance.bgmBoss;
	}
	
	public void stopBattle () {
		
	}
	
	public void initBattle (ITypeData data) {
		
		// The as cast gives null for any other ITypeData, and the next line would then fail, so
		// callers must pass an ArenaBattleData.
		this._battleData = data as ArenaBattleData;
		targetData = _battleData.playerData;
		targetInfo = _battleData.targetInfo;
		// The reward is read once here from the rank entry and later paid by onAttackerWin.
		winMoney = targetInfo.winMoney;
		
		hasThief = false;
		timeLimit = GameManager.instance.cfgManager.arenaTimeLimit;
		
		ItemNormal _itemNormal = GameManager.instance.viewManager.gameMainUI.itemNormal;
		UIThief _uiThief = GameManager.instance.viewManager.gameMainUI.uiThief;
		
		// The normal item panel stays hidden for the whole arena fight, while the thief UI shows
		// the configured arena time limit.
		_itemNormal.gameObject.SetActive(false);
		_uiThief.setTimeLimit(timeLimit);
		
		// 设置自己和好友
		this._battleLogic.initPlayerAndFriends();
		
		// 设置对手
		this._battleLogic.boss.setBoss(this._battleLogic, null);
		// NPC slots run from 1 to npcMaxNum inclusive, and passing null empties each one, so only
		// the other player and its pets fight.
		for(var i=1;i<=this._battleLogic.npcMaxNum;i++) {
			this._battleLogic.getNpc(i).setNpc(this._battleLogic, null);
		}
		this._battleLogic.thief.setThief(this._battleLogic, null);
		
		var otherPlayerData = targetData;
		
		this._battleLogic.anotherPlayer.setAnotherPlayer(this._battleLogic, otherPlayerData);
		
		GameManager.instance.viewManager.gameMainUI.setNpcSkillList(otherPlayerData.releaseSkillDic);
		GameManager.instance.viewManager.gameMainUI.startNpcSkillAutoRelease();
		
		this.setAnothterPlayerPets(this._battleLogic.anotherPlayer);
		
		GameManager.instance.viewManager.gameMainUI.startUserSkillAutoRelease();
	}
	
	/// <summary>
	/// Places the target's pets by their pos field, then resets every slot from 1 to otherPetNum
	/// that received no pet by calling setPetFromData(0, 0).
	/// </summary>
	public void setAnothterPlayerPets(BattleItemLogic player) {
		
		tmpPetPosDic.Clear();
		playerPetList.Clear();
		
		var petDic = targetData.petDic;
		var iter = petDic.GetEnumerator();
		
		while(iter.MoveNext()){
			var _petData = iter.Current.Value;
			var _petLogic = _battleLogic.getOtherPet(_petData.pos);
			// A pet whose pos has no slot in BattleLogic is skipped and left out of playerPetList.
			if(null == _petLogic){
				continue;
			}
			_petLogic.setPetFromData(_petData.cfgPetId, _petData.percentValue);
			// A repeated pos makes Dictionary.Add throw.
			tmpPetPosDic.Add(_petData.pos, 1);
			playerPetList.Add(_petLogic);
		}
		
		// Example: with otherPetNum 3 and pets at slots 1 and 3, only slot 2 is reset.
		for(var i=1;i<=_battleLogic.otherPetNum;i++) {
			if(tmpPetPosDic.ContainsKey(i)) {
				continue;
			}
			_battleLogic.getOtherPet(i).setPetFromData(0, 0);
		}
		
		// Only the pets that were actually placed are handed to the opposing player.
		player.setPetList(playerPetList);
	}
	
	public void onAttackerWin () {
		GameManager.instance.activityModel.arenaGoodDrop();
		GameManager.instance.userModel.addMoney(winMoney, true);
		GameManager.instance.viewManager.showArenaBattleResult(true, winMoney, targetInfo.document_id);
		EventsMgr.instance.TriggerEvent(GameEvents.ARENA_BATTLE_END,null);
		continueBattle(startNextBattleAfterWinWithTarget);
	}
	
	public void onDefendWin () {
		GameManager.instance.viewManager.showArenaBattleResult(false, 0,targetInfo.document_id);
		EventsMgr.instance.TriggerEvent(GameEvents.ARENA_BATTLE_END,null);
		continueBattle(startNextBattleAfterFailWithTarget);
	}
	
	private void startNextBattleAfterWinWithTarget() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(GameManager.instance.userModel.gameLv, false));
	}
	
	private void startNextBattleAfterFailWithTarget() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(GameManager.instance.userModel.gameLv, false));
	}
	
	/// <summary>
	/// User skill auto release stops now, and battleEndHandle receives the handle to run after
	/// battleDelaySec.
	/// </summary>
	private void continueBattle (BattleLogic.ToNextBattleHandle handle) {
		GameManager.instance.viewManager.gameMainUI.stopUserSkillAutoRelease();
		this._battleLogic.battleEndHandle(GameManager.instance.cfgManager.battleDelaySec, handle);
	}
} 
