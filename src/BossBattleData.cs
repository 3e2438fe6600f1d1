/*
 * Read-only input for BossBattle: the level to start and whether to skip the thief roll, false by
 * default.
 */
using UnityEngine;

public class BossBattleData : ITypeData {
	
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
	public BossBattleData(int level, bool disableThief=false){
		_level = level;
		_disableThief = disableThief;	
	}
}
