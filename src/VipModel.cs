/*
 * Gives VIP bonuses from config according to the user's status. Each getter checks normal VIP
 * first and then super VIP, so a user flagged as both gets the normal VIP value. Without either
 * status every bonus is 0, except offlineHangupDuration, which falls back to the base config
 * duration.
 */
using UnityEngine;

public class VipModel : BaseModel {
	/// <summary>
	/// Shop ids for the two VIP tiers, exposed as constants; nothing in this class reads them.
	/// </summary>
	public const string VIP_SHOP_ID = "vip1001";
	public const string SVIP_SHOP_ID = "svip1001";
	public VipModel(){		
	}

	/// <summary>
	/// Gold and exp bonuses each come from separate offline and online config values for every
	/// tier.
	/// </summary>
	public int offlineGoldAdd{
		get{
			if(GameManager.instance.userModel.isNormalVip){
				return GameManager.instance.cfgManager.vipOfflineGoldAdd;
			}else if (GameManager.instance.userModel.isSuperVip){
				return GameManager.instance.cfgManager.sVipOfflineGoldAdd;
			}
			return 0;
		}
	}

	public int onlineGoldAdd{
		get{
			if(GameManager.instance.userModel.isNormalVip){
				return GameManager.instance.cfgManager.vipOnlineGoldAdd;
			}else if (GameManager.instance.userModel.isSuperVip){
				return GameManager.instance.cfgManager.sVipOnlineGoldAdd;
			}
			return 0;
		}
	}

	public int offlineExpAdd{
		get{
			if(GameManager.instance.userModel.isNormalVip){
				return GameManager.instance.cfgManager.vipOfflineExpAdd;
			}else if (GameManager.instance.userModel.isSuperVip){
				return GameManager.instance.cfgManager.sVipOfflineExpAdd;
			}
			return 0;
		}
	}

	public int onlineExpAdd{
		get{
			if(GameManager.instance.userModel.isNormalVip){
				return GameManager.instance.cfgManager.vipOnlineExpAdd;
			}else if (GameManager.instance.userModel.isSuperVip){
				return GameManager.instance.cfgManager.sVipOnlineExpAdd;
			}
			return 0;
		}
	}

	public int dailyMoney{
		get{
			if(GameManager.instance.userModel.isNormalVip){
				return GameManager.instance.cfgManager.vipDailyMoney;
			}else if (GameManager.instance.userModel.isSuperVip){
				return GameManager.instance.cfgManager.sVipDailyMoney;
			}
			return 0;
		}
	}

	public int moneyBonus{
		get{
			if(GameManager.instance.userModel.isNormalVip){
				return GameManager.instance.cfgManager.vipMoneyBonus;
			}else if (GameManager.instance.userModel.isSuperVip){
				return GameManager.instance.cfgManager.sVipMoneyBonus;
			}
			return 0;
		}
	}

	public int offlineHangupDuration{
		get{
			if(GameManager.instance.userModel.isNormalVip){
				return GameManager.instance.cfgManager.vipOfflineHangupDuration;
			}else if (GameManager.instance.userModel.isSuperVip){
				return GameManager.instance.cfgManager.sVipOfflineHangupDuration;
			}
			// Unlike the other getters, the fallback here is the standard duration, not 0, so
			// users without VIP status still get an offline hang-up time.
			return GameManager.instance.cfgManager.offlineHangupDuration;
		}
	}

	/// <summary>
	/// Extra secret challenges for each tier; users without VIP status get none.
	/// </summary>
	public int secretChallengeNumAdded{
		get{
			if(GameManager.instance.userModel.isNormalVip){
				return GameManager.instance.cfgManager.vipSecretChallengeNumAdded;
			}else if (GameManager.instance.userModel.isSuperVip){
				return GameManager.instance.cfgManager.sVipSecretChallengeNumAdded;
			}
			return 0;
		}
	}

	public int blackShopFreeRefreshNum{
		get{
			if(GameManager.instance.userModel.isNormalVip){
				return GameManager.instance.cfgManager.vipBlackShopFreeRefreshNum;
			}else if (GameManager.instance.userModel.isSuperVip){
				return GameManager.instance.cfgManager.sVipBlackShopFreeRefreshNum;
			}
			return 0;
		}
	}
	
}
