/*
 * Bridges in-game purchases to a Java SDK class on Android through Unity's JNI wrappers and
 * applies the result when the SDK reports back. A buy call stores the product id in curPayId and
 * runs payFlow. payFlow first asks the SDK to initialize, then to log in, and sends a JSON pay
 * request only once both flags are set. The SDK replies by calling OnGameSdkCallback with a JSON
 * string: a successful init or login reply sets its flag and re-enters payFlow, so one purchase
 * can take three round trips. curPayId is read again when the pay reply arrives, so it must not
 * change between a buy call and its reply.
 */
using UnityEngine;

public class AndroidPurchaser : MonoBehaviour {
		/// <summary>
		/// Set in Awake, so instance is null until an Awake has run; if several components exist,
		/// the last Awake wins.
		/// </summary>
		private static AndroidPurchaser _instance=null;
		private  AndroidJavaClass  ajc_UnityPlayer;
		private  AndroidJavaObject currentActivity;
		private  AndroidJavaClass ajc_SDKCall;
		
		/// <summary>
		/// Both flags start false and are set true only by successful SDK callbacks; nothing shown
		/// resets them.
		/// </summary>
		private bool isInited;
		private bool isLogin;
		/// <summary>
		/// Shared between the request side (payFlow and the name and price getters) and the reply
		/// side (OnGameSdkCallback).
		/// </summary>
		private string curPayId;
		
		private const string VIP_ID = "vip1001";
		private const string SVIP_ID = "svip1001";
		
		public static AndroidPurchaser instance {
				get {
						return _instance;
				}
		}
		
		void Awake()
		{
				_instance = this;
		}

		// Use this for initialization
		void Start () {
				
				// ajc_SDKCall is only assigned in Start, so pay must not be called before Start
				// has run.
				ajc_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				
				currentActivity = ajc_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				ajc_SDKCall= new AndroidJavaClass("com.xd.android.XDAndroidSdkManager");
		}
		
		public void BuyShop(int id)
		{
				// Builds ids like "shop1003" for id 3. The later lookups read only the last
				// character, so id 12 gives "shop10012" and resolves to index 2.
				pay("shop100"+id);
		}
		
		public void BuyVip()
		{
				pay(VIP_ID);
		}
		
		public void BuySVip()
		{
				pay(SVIP_ID);
		}
		
		public  void pay(string id)
		{
				curPayId=id;
				payFlow();
		}
		
		/// <summary>
		/// Each early return stops the flow until the SDK answers; OnGameSdkCallback calls payFlow
		/// again, which then passes the step just completed.
		/// </summary>
		private void payFlow()
		{
				
				if (isInited == false) {
						
						ajc_SDKCall.CallStatic("sdkInit","");
						return;
				}
				if (isLogin == false) {
						
						
						ajc_SDKCall.CallStatic("sdkLogin","");
						return;
				}
				
				// Every value is forced to a string with ""+, so the SDK receives only string
				// fields; serverId is fixed at 1.
				LitJson.JsonData data = new LitJson.JsonData ();
				data["productId"]=""+curPayId;
				data["productName"]=""+getProductName();
				data["roleName"]=""+GameManager.instance.userModel.name;
				data["roleId"]=""+GameManager.instance.userModel.userId;
				data["serverId"]=""+1;
				data["serverName"]="什么鬼暗黑";
				data["price"]="" +getProductPrice();
				ajc_SDKCall.CallStatic("sdkPay",data.ToJson());
				
		}
		
		/// <summary>
		/// Fixed ids are checked first: VIP, SVIP and the three packs 900001 to 900003. Any other
		/// id is treated as a shop charge and named from config.
		/// </summary>
		public string getProductName()
		{
				
				if(VIP_ID==curPayId)
				{
						return "VIP";
				}
				if(SVIP_ID==curPayId)
				{
						return "SVIP";
				}
				if(""+900001==curPayId)
				{
						return "新人礼包";
				}
				if(""+900002==curPayId)
				{
						return "328礼包";
				}
				if(""+900003==curPayId)
				{
						return "648礼包";
				}
				// For "shop1003" the last character "3" becomes index 3. A non-digit last
				// character makes int.Parse throw, and an empty id makes Substring throw.
				int index=int.Parse(curPayId.Substring(curPayId.Length-1,1));
				CfgManager.CfgShopCharge charge=GameManager.instance.cfgManager.getShopCharge(index);
				return charge.num+"钻石";
				
		}
		
		/// <summary>
		/// Uses the same branch order as getProductName. A shop charge's config price gets ".0"
		/// appended, e.g. 30 becomes "30.0".
		/// </summary>
		public string getProductPrice()
		{
				if(VIP_ID==curPayId)
				{
						return "25.0";
				}
				if(SVIP_ID==curPayId)
				{
						return "188.0";
				}
				if(""+900001==curPayId)
				{
						return "68.0";
				}
				if(""+900002==curPayId)
				{
						return "328.0";
				}
				if(""+900003==curPayId)
				{
						return "648.0";
				}
				int index=int.Parse(curPayId.Substring(curPayId.Length-1,1));
				CfgManager.CfgShopCharge charge=GameManager.instance.cfgManager.getShopCharge(index);
				return ""+charge.price+".0";
		}
		
		/// <summary>
		/// Expects a JSON object with type, state and msg; state 0 means success and any other
		/// value means failure.
		/// </summary>
		void OnGameSdkCallback(string str)
		{
				print("OnGameSdkCallback str is "+str);
				LitJson.JsonData json = LitJson.JsonMapper.ToObject (str);
				// Concatenating with "" lets type and state parse whether the JSON holds them as
				// numbers or strings.
				int type = int.Parse(""+json ["type"]);
				bool isSuc = 0== int.Parse(""+json ["state"]);
				string msg =""+ json ["msg"];
				// Handles type 1 (init), 2 (login) and 4 (pay); any other value, including 3, only
				// logs the message.
				if(type==1)
				{
						//init return
						if(isSuc)
						{
								isInited=true;
								payFlow();
						}else
						{
								LogManager.instance.postMsg("支付初始化失败:"+msg);
								Debug.Log("支付初始化失败:"+msg);
						}
				}else if(type==2)
				{
						//login ret
						if(isSuc)
						{
								isLogin=true;
								payFlow();
						}
						else
						{
								LogManager.instance.postMsg("支付登录失败:"+msg);
								Debug.Log("支付登录失败:"+msg);
						}
				}else if(type==4)
				{
						//pay ret
						if(isSuc)
						{
								// The grant mirrors the lookup order in getProductName. Packs pass
								// their numeric id, e.g. 900002, and shop charges pass their last
								// digit.
								if(VIP_ID==curPayId)
								{
										PayManager.instance.onPayForVip();
								}
								else if(SVIP_ID==curPayId)
								{
										PayManager.instance.onPayForSVip();
								}else if(""+900001==curPayId)
								{
										GameManager.instance.userModel.addChargePack(int.Parse(curPayId));
								}else if(""+900002==curPayId)
								{
										GameManager.instance.userModel.addChargePack(int.Parse(curPayId));
								}else if(""+900003==curPayId)
								{
										GameManager.instance.userModel.addChargePack(int.Parse(curPayId));
								}else{
										int index=int.Parse(curPayId.Substring(curPayId.Length-1,1));
										PayManager.instance.onPayForShopCharge(index);
								}
						}else
						{
								LogManager.instance.postMsg("支付失败:"+msg);
								Debug.Log("支付失败:"+msg);
						}
						
				}else
				{
						LogManager.instance.postMsg("支付无效的返回type:"+type+",msg:"+msg);
						Debug.Log("支付无效的返回type:"+type+",msg:"+msg);
				}
		}
		
		void OnApplicationPause(bool isPause)
		{
		}
		
		void OnApplicationFocus(bool isFocus)
		{
		}
		
		void OnApplicationQuit()
		{
		}
}
