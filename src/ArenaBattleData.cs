/*
 * Carries the opponent's battle data and arena rank entry into ArenaBattle.initBattle.
 */
using UnityEngine;

public class ArenaBattleData : ITypeData {

	public BattlePlayerData playerData;
	public SysArenaRank targetInfo;
	
	public ArenaBattleData(BattlePlayerData playerData,SysArenaRank targetInfo){
		this.playerData = playerData;
		this.targetInfo = targetInfo;
	}
}
