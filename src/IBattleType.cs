/*
 * Contract for a battle mode: it is bound to a BattleLogic, initialized from type data, told which
 * side won, supplies background music and can be stopped.
 */
using UnityEngine;

public interface IBattleType {
	void setBattleLogic(BattleLogic logic);
	
	void initBattle(ITypeData data);
	
	void onAttackerWin();
	
	void onDefendWin();
	
	AudioClip getBgm();
	
	void stopBattle();
}
