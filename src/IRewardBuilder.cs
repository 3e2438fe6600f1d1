using UnityEngine;

/* 奖励构造工厂 */
public interface IRewardBuilder {
	/*  type : 类型， ary : 参数列表*/
	CfgReward createReward(int type, string[] ary);
}
