using UnityEngine;
using System.Runtime.InteropServices;

public class AlipayManager : MonoBehaviour {
  private const string partner = "PARTNER_ID"; 
  private const string seller = "SELLER_ACCOUNT";
  private const string privateKey = "PRIVATE_KEY"; 
  private const string notifyURL = "http://www.baidu.com";
  private const string appScheme = "com.xd.alidemo";

  #if UNITY_IOS
  [DllImport ("__Internal")]
  private static extern void iospay(string partner,string seller,string privateKey,string subject,string body,string outTradeNO,float price,string notifyURL,string appScheme);
  #else
  private static void iospay(string partner,string seller,string privateKey,string subject,string body,string outTradeNO,float price,string notifyURL,string appScheme) {
  }
  #endif

  private const string ALI_OUT_TRADE_NO_KEY = "out_trade_no";

  private static AlipayManager _instance = null;

  public static AlipayManager instance {
    get {
      return _instance;
    }
  }

  void Awake() {
    _instance = this;
  }

  public void BuyShop(int id) {
    CfgManager.CfgShopCharge shopCharge = GameManager.instance.cfgManager.getShopCharge(id);
    string productIdentifier = TimeUtils.instance.serverTime + "_shop100"+id;
    iospay(partner, seller, privateKey,shopCharge.num+"钻石",shopCharge.num+"钻石", productIdentifier, shopCharge.price*1.0f, notifyURL, appScheme);
  }

  public void BuyVip() {
    string productIdentifier = TimeUtils.instance.serverTime + "_vip1001";
    iospay(partner, seller, privateKey, "购买vip", "购买" + GameManager.instance.cfgManager.vipDays + "天vip", productIdentifier, GameManager.instance.cfgManager.vipPrice * 1.0f, notifyURL, appScheme);
  }

  public void BuySVip() {
    string productIdentifier = TimeUtils.instance.serverTime + "_svip1001";
    iospay(partner, seller, privateKey, "购买svip", "购买" + GameManager.instance.cfgManager.sVipDays + "天vip", productIdentifier, GameManager.instance.cfgManager.sVipPrice * 1.0f, notifyURL, appScheme);
  }

  public void PaySuc(string result) {
    string productIdentifier = string.Empty;
    string[] arr = result.Split('&');
    int length = arr.Length;
    string str = null;
    for (int i = 0; i < length; i++) {
      str = arr[i];
      string[] params1 = str.Split('=');
      string key = params1[0];
      if (ALI_OUT_TRADE_NO_KEY.Equals(key)) {
        string value = params1[1];
        string[] arr1 = value.Split('_');
        productIdentifier = arr1[1];
        LogManager.instance.Log("productIdentifier:" + productIdentifier);
        if (productIdentifier.StartsWith("vip1001")) {
          //vip月卡支付完毕
          PayManager.instance.onPayForVip();
        } else if (productIdentifier.StartsWith("svip1001")) {
          //svip月卡支付完毕
          PayManager.instance.onPayForSVip();
        } else {
          int id = int.Parse(productIdentifier.Substring(productIdentifier.Length - 2, 1));
          PayManager.instance.onPayForShopCharge(id);
        }
      }
    }
  }

  public void PayFail(string msg) {
    GameManager.instance.viewManager.showTips(msg);
  }
}
