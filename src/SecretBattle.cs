/*
 * Runs a secret level fight at a chosen difficulty. initBattle tells secretModel the level has
 * started and reads the time limit, boss id and NPC ids from that level's difficulty config. It
 * then fills the slots the same way as BattleUtils.setBattleByLevel, except that the boss is
 * always placed. The result is reported to secretModel, the secret panel opens, and a normal level
 * at the user's gameLv follows after the delay.
 */
using UnityEngine;

public class SecretBattle : IBattleType {
	
	private BattleLogic _battleLogic;
	private BattleUtils _battleUtils;
	
	private int secretLevelId;
	private bool hasThief;
	private int timeLimit;
	private SecretBattleData _battleData;
	
	public SecretBattle () {
		
	}
	
	public void setBattleLogic(BattleLogic logic) {
		this._battleLogic = logic;
		_battleUtils = new BattleUtils(_battleLogic);
	}
	
	public AudioClip getBgm () {
		return AudioPlayer.instance.bgmBoss;
	}
	
	public void stopBattle () {
		
	}

	public void initBattle (ITypeData data) {
		
		_battleData = data as SecretBattleData;
		_battleUtils.clearAnotherPlayerInfo();
		// secretModel is told the level and difficulty started before their configs are read.
		GameManager.instance.secretModel.startSecretLevel(_battleData.level, _battleData.difficultyValue);
		
		secretLevelId = _battleData.level;
		
		var cfgSecretLevel = GameManager.instance.secretModel.getCfgSecretLevel(secretLevelId);
		var cfgDifficult = GameManager.instance.secretModel.getCfgSecretLevelDifficulty(secretLevelId, _battleData.difficultyValue);
		
		hasThief = false;
		// A positive time limit from the difficulty hides the normal item panel in setCommonUI.
		timeLimit = cfgDifficult.time_limit;
		
		_battleUtils.setCommonUI(secretLevelId-1, secretLevelId, secretLevelId+1, timeLimit, false);
		
		this._battleLogic.initPlayerAndFriends();

		int bossId = 0;
		string npcIds = string.Empty;
		int thiefId = 0;
		// hasBoss is fixed at true, so the boss slot is filled from bossId and listed NPCs start
		// at slot 2.
		bool hasBoss = true;
		if(hasThief) {
			bossId = 0;
			npcIds = string.Empty;
			thiefId = 1;
		} else {
			bossId = cfgDifficult.bossId;
			npcIds = cfgDifficult.npcIds;
			thiefId = 0;
		}
		
		int startNpcIndex = 0;
		if(hasBoss) {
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
		// Example: ids "3|4" place NPCs in slots 2 and 3, and an id whose slot does not exist is
		// skipped.
		for (var i = 0; i < npcCfgIdsLen; i++) {
			checkx = startNpcIndex + i;
			if(_battleLogic.hasNpc(checkx)){
				cfgNpcId = int.Parse(arr_npcId[i]);
				this._battleLogic.getNpc(checkx).setNpc(this._battleLogic, GameManager.instance.cfgManager.getNpc(cfgNpcId));
			}
			
		}

		// Every slot after the last one checked is emptied, from slot 1 when there are no ids.
		for (var i = checkx+1; i <= this._battleLogic.npcMaxNum; i++) {
			this._battleLogic.getNpc(i).setNpc(this._battleLogic, null);
		}
		
		// thiefId is 0 on the boss path and is passed to getThief as is.
		this._battleLogic.thief.setThief(this._battleLogic, GameManager.instance.cfgManager.getThief(thiefId));
	}
	
	public void onAttackerWin () {
		if(hasThief) {
			var cfgLevel = GameManager.instance.secretModel.getCfgSecretLevelDifficulty(secretLevelId,_battleData.difficultyValue);
			long[] battleAdd = GameManager.instance.userModel.addBattleReward(cfgLevel.exp, cfgLevel.gold, true);
			var addItemId = GameManager.instance.userModel.addBoxContent(string.Empty, cfgLevel.thiefDropResource, true);
			GameManager.instance.viewManager.showBossBattleResult(true, cfgLevel.exp, cfgLevel.gold, battleAdd[0]-cfgLevel.exp, (int)battleAdd[1]-cfgLevel.gold, addItemId);
			continueBattle(startNextBattleAfterWinWithThief);
		}else{
			// A win is reported as completed for this level and difficulty, followed by the
			// activity drop and the level reward.
			GameManager.instance.secretModel.onLevelComplete(secretLevelId,_battleData.difficultyValue);
			GameManager.instance.activityModel.secretGoodDrop();
			GameManager.instance.secretModel.gainSecretLevelReward(secretLevelId,_battleData.difficultyValue);
			
			GameManager.instance.viewManager.showPanel<PanelSecret>();

			continueBattle(startNextBattleAfterWinWithBoss);
		}
	}
	
	public void onDefendWin () {
		if(hasThief) {
			GameManager.instance.viewManager.showBossBattleResult(false, 0, 0, 0, 0, string.Empty);
			continueBattle(startNextBattleAfterFailWithThief);
		}else{
			// A loss is reported to secretModel before the result and the secret panel are shown.
			GameManager.instance.secretModel.onLevelFailed(secretLevelId,_battleData.difficultyValue);
			GameManager.instance.viewManager.showBossBattleResult(false, 0, 0, 0, 0, string.Empty);
			GameManager.instance.viewManager.showPanel<PanelSecret>();
			continueBattle(startNextBattleAfterFailWithBoss);
		}
	}
	
	private void startNextBattleAfterWinWithThief() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.SECRET, new SecretBattleData(secretLevelId,_battleData.difficultyValue ,true));
	}
	
	/// <summary>
	/// The next battle is a normal level at gameLv, the level LevelBattle last set up.
	/// </summary>
	private void startNextBattleAfterWinWithBoss() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(GameManager.instance.userModel.gameLv, false));
	}
	
	private void startNextBattleAfterFailWithThief() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.SECRET, new SecretBattleData(secretLevelId,_battleData.difficultyValue, true));
	}
	
	private void startNextBattleAfterFailWithBoss() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(GameManager.instance.userModel.gameLv, false));
	}
	
	private void continueBattle (BattleLogic.ToNextBattleHandle handle) {
		this._battleLogic.battleEndHandle(GameManager.instance.cfgManager.battleDelaySec, handle);
	}
} 
