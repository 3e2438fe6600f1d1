/*
 * Runs a boss level fight. initBattle clears any arena opponent, then either rolls for a thief or
 * forces the boss fight with bossLimitTime, and lays out the level through BattleUtils. level and
 * hasThief, set at start, decide the reward and the next battle. After a thief fight, won or lost,
 * the same boss level is retried with the thief disabled. A boss win moves to normal level+1, and
 * a boss loss drops to normal level-1.
 */
using UnityEngine;

public class BossBattle : IBattleType {
	
	private BattleLogic _battleLogic;
	private BattleUtils _battleUtils;
	private int timeLimit;
	private bool hasThief;
	private int level;

	public BossBattle () {
		
	}
	
	public void setBattleLogic(BattleLogic logic) {
		this._battleLogic = logic;
		_battleUtils = new BattleUtils(_battleLogic);
	}
	
	public void initBattle (ITypeData data) {
		// The cast needs a BossBattleData; any other type gives null and fails on the next access.
		var _data = data as BossBattleData;
		_battleUtils.clearAnotherPlayerInfo();
		
		if(_data.disableThief) {
			startBossDisableThief(_data.level);
		}else{
			startBossLevel(_data.level);
		}
	}
	
	public void stopBattle () {
		
	}
	
	// 需要等级数据
	private void startBossLevel(int lv) {
		
		level = lv;
		
		var cfgLevel = GameManager.instance.cfgManager.getBattleLevel(level);
		// The roll may replace the boss with a thief and its time limit.
		_battleUtils.checkThiefAndTimeLimit(out hasThief, out timeLimit, cfgLevel);
		
		_battleUtils.setCommonUI(level-1, level, level+1, timeLimit, false);
		_battleUtils.setBattleByLevel(cfgLevel, hasThief);
	}
	
	private void startBossDisableThief(int lv) {
		
		level = lv;
		var cfgLevel = GameManager.instance.cfgManager.getBattleLevel(level);
		
		hasThief = false;
		timeLimit = GameManager.instance.cfgManager.bossLimitTime;
		
		_battleUtils.setCommonUI(level-1, level, level+1, timeLimit, false);
		_battleUtils.setBattleByLevel(cfgLevel, hasThief);
	}
	
	public void onAttackerWin () {
		
		long[] battleAdd = null;
		var cfgLevel = GameManager.instance.cfgManager.getBattleLevel(level);
		if(hasThief) {
			battleAdd = GameManager.instance.userModel.addBattleReward(cfgLevel.exp, cfgLevel.gold, true);
			var addItemId = GameManager.instance.userModel.addBoxContent(string.Empty, cfgLevel.thiefDropResource, true);
			// The last two amounts are what addBattleReward returned beyond the base exp and gold;
			// a base of 100 gold with 130 returned shows 30.
			GameManager.instance.viewManager.showBossBattleResult(true, cfgLevel.exp, cfgLevel.gold, battleAdd[0]-cfgLevel.exp, (int)battleAdd[1]-cfgLevel.gold, addItemId);
			continueBattle(startNextBattleAfterWinWithThief);
		}else{
			GameManager.instance.activityModel.bossGoodDrop();
			battleAdd = GameManager.instance.userModel.addBattleReward(cfgLevel.exp, cfgLevel.gold, true);
			// A boss win draws from randomResource, while a thief win draws from
			// thiefDropResource.
			var addItemId = GameManager.instance.userModel.addBoxContent(string.Empty, cfgLevel.randomResource, true);
			GameManager.instance.viewManager.showBossBattleResult(true, cfgLevel.exp, cfgLevel.gold, battleAdd[0]-cfgLevel.exp, (int)battleAdd[1]-cfgLevel.gold, addItemId);
			continueBattle(startNextBattleAfterWinWithBoss);
		}
	}
	
	public void onDefendWin () {
		if(hasThief) {
			GameManager.instance.viewManager.showBossBattleResult(false, 0, 0, 0, 0, string.Empty);
			continueBattle(startNextBattleAfterFailWithThief);
		}else{
			GameManager.instance.viewManager.showBossBattleResult(false, 0, 0, 0, 0, string.Empty);
			continueBattle(startNextBattleAfterFailWithBoss);
		}
	}
	
	private void startNextBattleAfterWinWithThief() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.BOSS, new BossBattleData(level, true));
	}
	
	private void startNextBattleAfterWinWithBoss() {
		// level is raised before the next battle is built, and canChallengeBoss is cleared so the
		// boss button hides until LevelBattle meets a boss level again.
		level++;
		GameManager.instance.userModel.canChallengeBoss = false;
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(level, false));
	}
	
	private void startNextBattleAfterFailWithThief() {
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.BOSS, new BossBattleData(level, true));
	}
	
	private void startNextBattleAfterFailWithBoss() {
		// A lost boss fight goes back one level, to the normal level just below the boss.
		this._battleLogic.initBattleData(BattleLogic.BATTLE_TYPE.NORMAL, new LevelBattleData(level-1, false));
	}
	
	private void continueBattle (BattleLogic.ToNextBattleHandle handle) {
		this._battleLogic.battleEndHandle(GameManager.instance.cfgManager.battleDelaySec, handle);
	}
	
	public AudioClip getBgm () {
		return AudioPlayer.instance.bgmBoss;
	}
}
