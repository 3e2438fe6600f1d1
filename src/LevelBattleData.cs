/*
 * Read-only input for LevelBattle: the level to request and whether to skip the thief roll, false
 * by default.
 */
using UnityEngine;

public class LevelBattleData : ITypeData{
	
	public int level {
		get{
			return _level;
		}
	}
	
	public bool disableThief {
		get{
			return _disableThief;
		}
	}
	
	private int _level;
	private bool _disableThief;
	public LevelBattleData(int level, bool disableThief=false){
		_level = level;
		_disableThief = disableThief;
	}
}
