/*
 * Singleton that links purchases to rewards. The pay methods start a purchase through
 * AndroidPurchaser. The onPay methods apply the result to the user model and show a tip with the
 * remaining days or the diamonds gained.
 */
using static CfgManager;
using LitJson;
using UnityEngine;

public class PayManager
{
	static PayManager _instance = null;
	
	private PayManager()
	{
	}
	
	/// <summary>
	/// Created on first access and reused afterwards.
	/// </summary>
	public static PayManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PayManager();
			}
			return _instance;
		}
	}

	int _payType = 1;

	bool isAlipay
	{
		get{ return 2 == _payType;}
	}

	bool isTestPay
	{
		get{ return 423 == _payType;}
	}


	public void paySVip()
	{
		AndroidPurchaser.instance.BuySVip ();
	}

	public void payVip()
	{
		AndroidPurchaser.instance.BuyVip ();
	}

	public void payShopChargeById(int id)
	{
		AndroidPurchaser.instance.pay ("" + id);
	}

	public void payShopCharge(CfgShopCharge cfgShopCharge)
	{
		AndroidPurchaser.instance.BuyShop (cfgShopCharge.id);
	}

	public void onPayForVip()
	{
		GameManager.instance.userModel.buyVip ();
		GameManager.instance.viewManager.showTips ("vip购买成功,剩余" + GameManager.instance.userModel.vipLeftDays + "天");
	}

	public void onPayForSVip()
	{
		GameManager.instance.userModel.buySVip ();
		GameManager.instance.viewManager.showTips ("svip购买成功,剩余" + GameManager.instance.userModel.sVipLeftDays + "天");
	}
	
	public void onPayForShopCharge(int id)
	{
		CfgShopCharge cfgShopCharge = GameManager.instance.cfgManager.getShopCharge (id);
		// Diamonds are the configured amount plus the bonus, and the base amount is counted again
		// on the first charge of this id; e.g. num 60 and bonus 6 give 66, or 126 the first time.
		int money = cfgShopCharge.num + cfgShopCharge.bonus;
		if (GameManager.instance.userModel.isFirstChargeOfId (id)) {
			money += cfgShopCharge.num;
		}
		// A total of zero or less skips both the charge record and the tip.
		if (money > 0) {
			GameManager.instance.userModel.chargeMoney (money,cfgShopCharge.price,id);
			GameManager.instance.viewManager.showTips ("充值成功，获得" + money + "钻石");
		}
	}
	
	
}
