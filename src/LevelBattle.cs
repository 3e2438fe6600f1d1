/*
 * Runs ordinary level fights and level progress. setNormalLevel steps down from the requested
 * level past missing levels and boss levels, setting canChallengeBoss when it meets a boss level.
 * It then rolls for a thief, stores gameLv and raises GAME_LEVEL_CHANGE. The level and hasThief
 * set at start decide the outcome: a thief fight replays the same level with the thief disabled,
 * an NPC win moves to level+1, and an NPC loss repeats the level.
 */
using UnityEngine;

public class LevelBattle : IBattleType {
	
	private BattleLogic _battleLogic;
	private BattleUtils _battleUtils;
	private int timeLimit;
	private bool hasThief;
	private int level;

	public LevelBattle () {
		
	}
	
	public void setBattleLogic(BattleLogic logic) {
		this._battleLogic = logic;
		_battleUtils = new BattleUtils(_battleLogic);
	}
	
	public void initBattle (ITypeData data) {
		var _data = data as LevelBattleData;
		
		_battleUtils.clearAnotherPlayerInfo();
		
		if(_data.disableThief) {
			setNormalLevelDisableThief(_data.level);
		}else {
			setNormalLevel(_data.level);
		}
	}
	
	public void stopBattle () {
		
	}
	
	private void setNormalLevelDisableThief(int lv) {
		
		level = lv;
		CfgManager.CfgBattleLevel cfgLevel = GameManager.instance.cfgManager.getBattleLevel(level);
		
		hasThief = false;
		timeLimit = 0;
		
		_battleUtils.setCommonUI(level-1, level, level+1, timeLimit, this.canShowBossBtn);
		_battleUtils.setBattleByLevel(cfgLevel, hasThief);
	}
	
	/// <summary>
	/// The boss button is shown while canChallengeBoss is true.
	/// </summary>
	private bool canShowBossBtn {
		get{
			return GameManager.instance.userModel.canChallengeBoss;
		}
	}
	
	// 需要等级数据
	private void setNormalLevel(int lv) {
		
		level = lv;
		
		// Missing levels step down one at a time, and at level 1 or below the method returns with
		// no setup at all.
		if(!GameManager.instance.cfgManager.isBattleLevelExist(level)) {
			if(level <=1 ){
				return;
			}
			setNormalLevel(level - 1);
			return;
		}
		
		CfgManager.CfgBattleLevel cfgLevel = GameManager.instance.cfgManager.getBattleLevel(level);
		
		// Example: asking for level 10 when 10 is a boss level sets canChallengeBoss and sets up
		// level 9 instead.
		if(cfgLevel.isBossLevel) {
			GameManager.instance.userModel.canChallengeBoss = true;
			setNormalLevel(level - 1);
			return;
		}else {
			
			_battleUtils.checkThiefAndTimeLimit(out hasThief, out timeLimit, cfgLevel);
			
			level = lv;
			_battleUtils.setCommonUI(level-1, level, level+1, timeLimit, this.canShowBossBtn);
			
			// gameLv records the level actually set up; arena and secret battles return to it.
			GameManager.instance.userModel.gameLv = level;
			
			EventsMgr.instance.TriggerEvent(GameEvents.GAME_LEVEL_CHANGE,null);
			//发送事件
			_battleUtils.setBattleByLevel(cfgLevel, hasThief);
		}
	}
	
	public void onAttackerWin () {
		
		long[] battleAdd = null;
		var cfgLevel = GameManager.instance.cfgManager.getBattleLevel(level);
		// Only a thief win shows the result panel; an NPC win grants its rewards with no panel.
		if(hasThief) {
			battleAdd = GameManager.instance.userModel.addBattleReward(cfgLevel.exp, cfgLevel.gold, true);
			var addItemId = GameManager.instance.userModel.addBoxContent(string.Empty, cfgLevel.thiefDropResource, true);
			GameManager.instance.viewManager.showBossBattleResult(true, cfgLevel.exp, cfgLevel.gold, battleAdd[0]-cfgLevel.exp, (int)battleAdd[1]-cfgLevel.gold, addItemId);
			continueBattle(startNextBattleAfterWinWithThief);
		}else{
			GameManager.instance.activityModel.levelGoodDrop();
            battleAdd = GameManager.instance.userModel.addBattleReward(cfgLevel.exp, cfgLevel.gold, true);
			var addItemId = GameManager.instance.userModel.addBoxContent(string.Empty, cfgLevel.randomResource, true);
			
			continueBattle(startNextBattleAfterWinWithNpc);
		}
	}
	
	public void onDefendWin () {
		var cfgLevel = GameManager.instance.cfgManager.getBattleLevel(level);
		if(hasThief) {
			GameManager.instance.viewManager.showBossBattleResult(false, 0, 0, 0, 0, string.Empty);
			continueBattle(startNextBattleAfterFailWithThief);
		}else{
			continueBattle(startNextBattleAfterFailWithNpc);
		}
	}
	
	private void startNextBattleAfterWinWithThief() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(level, true));
	}
	
	/// <summary>
	/// If level+1 is a boss level, setNormalLevel sets canChallengeBoss back to true and steps back
	/// to level.
	/// </summary>
	private void startNextBattleAfterWinWithNpc() {
		level++;
		GameManager.instance.userModel.canChallengeBoss = false;
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(level, false));
	}
	
	private void startNextBattleAfterFailWithThief() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(level, true));
	}
	
	private void startNextBattleAfterFailWithNpc() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(level, false));
	}
	
	private void continueBattle (BattleLogic.ToNextBattleHandle handle) {
		this._battleLogic.battleEndHandle(GameManager.instance.cfgManager.battleDelaySec, handle);
	}
	
	public AudioClip getBgm() {
		return AudioPlayer.instance.bgmNormal;
	}
} 
