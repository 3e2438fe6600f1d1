/*
 * Read-only input for SecretBattle: the secret level id, the difficulty used to look up its
 * config, and a thief-disable flag that defaults to false. Note that the constructor's order is
 * level, difficulty, flag.
 */
using UnityEngine;

public class SecretBattleData : ITypeData {
	
	public int difficultyValue{
		get{
			return _difficultyValue;
		}
	}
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
	
	private int _difficultyValue;
	private int _level;
	private bool _disableThief;
	public SecretBattleData(int level,int difficultyValue, bool disableThief=false){
		_level = level;
		_disableThief = disableThief;	
		_difficultyValue = difficultyValue;
	}
}
