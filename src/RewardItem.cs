/*
 * Plain data holder for a reward's type, id within that type, count and grade.
 */
using UnityEngine;

public class RewardItem {
	public int type;
	public int typeId;
	public int num;
	public int grade;                
}
