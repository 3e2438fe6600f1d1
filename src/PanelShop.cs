/*
 * Shop window with three tabs, each a plain helper object wrapping a child transform: ShopUI,
 * BlackShopUI and ChargeUI. initComponent stores the static instance, builds the helpers, wires
 * the tab toggles and shows the tab in curIdx. When a toggle turns on it sets curIdx, and
 * refreshTab shows only the matching helper. Charge and gold lists fill their rows once at setup,
 * while the black-shop scroll list refetches its data each time it is shown. Row items send
 * purchases to PayManager, to the user model or, after a confirmation alert, to the activity
 * model.
 */
using UnityEngine;
using UnityEngine.UI;
using old;

public class PanelShop : MonoBehaviour
{
	private Button ButtonClose;
	private Toggle ToggleShop;
	private Toggle ToggleGold;
	private Toggle ToggleCharge;
	private static PanelShop _instance = null;
	private ShopUI shopUI;
	private BlackShopUI blackShopUI;
	private ChargeUI chargeUI;
	/// <summary>
	/// Null until initComponent has run; after that it holds the most recently initialised panel.
	/// </summary>
	public static PanelShop instance
	{
		get{
			return _instance;
		}
	}

	//商店
	public const int TAB_GOODS 	= 1;
	//金币
	public const int TAB_GOLD 	= 2;
	//充值
	public const int TAB_CHARGE 	= 3;
	/// <summary>
	/// Starts at TAB_GOODS, so the first refreshTab shows the goods tab.
	/// </summary>
	private int curIdx = TAB_GOODS;
	public void initComponent()
	{
		_instance = this;
		shopUI = new ShopUI();
		shopUI.setUI(this.transform.Find("ShopUI"));
		blackShopUI= new BlackShopUI();
		blackShopUI.setUI(this.transform.Find("BlackShopUI"));

		chargeUI = new ChargeUI();
		chargeUI.setUI(this.transform.Find("ChargeUI"));
		ButtonClose =transform.Find("ButtonClose").GetComponent<Button>();
		ToggleShop = transform.Find("ToggleShop").GetComponent<Toggle>();
		ToggleGold = transform.Find("ToggleGold").GetComponent<Toggle>();
		ToggleCharge = transform.Find("ToggleCharge").GetComponent<Toggle>();
		ToggleShop.onValueChanged.AddListener((value)=>{
			OnToggleClick(TAB_GOODS,value);
		});
		ToggleGold.onValueChanged.AddListener((value)=>{
			OnToggleClick(TAB_GOLD,value);
		});
		ToggleCharge.onValueChanged.AddListener((value)=>{
			OnToggleClick(TAB_CHARGE,value);
		});
		ButtonClose.onClick.AddListener(()=>{
			onButtonCloseClick();
		});

		refreshTab();
	}
	/// <summary>
	/// Selects a tab by switching its toggle on; the view changes through the toggle's listener,
	/// not here. For showTab(2), curIdx becomes 2, ToggleGold turning on calls OnToggleClick(2,
	/// true), and refreshTab shows BlackShopUI. A tab of 0 or less, including the default, does
	/// nothing. If the toggle is already on, Unity raises no change event and refreshTab does not
	/// run again.
	/// </summary>
	public void showTab(int tab = 0)
	{
		if(tab<=0){
			return;
		}
		curIdx = tab;
		ToggleShop.isOn = (TAB_GOODS==curIdx);
		ToggleGold.isOn = (TAB_GOLD==curIdx);
		ToggleCharge.isOn = (TAB_CHARGE==curIdx);
	}
	private void refreshTab()
	{
		LogManager.instance.Log("refreshTab");
		shopUI.SetActive(TAB_GOODS==curIdx);
		blackShopUI.SetActive(TAB_GOLD==curIdx);
		chargeUI.SetActive(TAB_CHARGE==curIdx);
	}
	/// <summary>
	/// Toggles turning off are ignored; only the one turning on decides curIdx.
	/// </summary>
	private void OnToggleClick(int idx, bool value)
	{
		LogManager.instance.Log("OnToggleClick idx:"+idx+",value:"+value);
		if(value){
			curIdx = idx;
			refreshTab();
		}
	}

	private void onButtonCloseClick()
	{
		this.gameObject.SetActive(false);
	}

}
/// <summary>
/// Charge tab that fills its rows once from userModel.chargeList in setUI; SetActive only shows or
/// hides them and does not refetch.
/// </summary>
class ChargeUI
{
	private FixedList<ItemCharge,CfgManager.CfgShopCharge> chargeList;
	private Transform ui;
	public void SetActive(bool value)
	{
		ui.gameObject.SetActive(value);
	}
	public void setUI(Transform transform)
	{
		ui = transform;
		chargeList = new FixedList<ItemCharge, CfgManager.CfgShopCharge>();
		chargeList.createList(transform,"ItemCharge",false);
		refreshShop();
	}
	private void refreshShop()
	{
		chargeList.setData(GameManager.instance.userModel.chargeList);
	}
}
class ItemCharge : ItemBase
{
	private Text TextName;
	private Text TextPrice;
	private Text TextBonu;
	private Button ButtonBuy;
	private CfgManager.CfgShopCharge cfgShopCharge;

	public override void initComponent()
	{
		TextName = transform.Find("TextName").GetComponent<Text>();
		TextPrice = transform.Find("TextPrice").GetComponent<Text>();
		TextBonu = transform.Find("TextBonu").GetComponent<Text>();
		ButtonBuy = transform.Find("ButtonBuy").GetComponent<Button>();
		ButtonBuy.onClick.AddListener(()=>{
			onButtonBuyClick();
		});
	}
	/// <summary>
	/// Shows the diamond count, price and bonus from a CfgShopCharge; a null entry keeps the
	/// previous row content.
	/// </summary>
	public override void setData(object data)
	{
		if(data == null){
			return;
		}
		cfgShopCharge = data as CfgManager.CfgShopCharge;
		TextName.text = cfgShopCharge.num + "钻石";
		TextPrice.text= "¥"+cfgShopCharge.price;
		TextBonu.text= "赠送"+cfgShopCharge.bonus;
	}
	/// <summary>
	/// Does nothing until setData has assigned a config; after that the purchase goes to PayManager
	/// with that config.
	/// </summary>
	private void onButtonBuyClick()
	{
		if(cfgShopCharge == null)
		{
			return;
		}
		PayManager.instance.payShopCharge(cfgShopCharge);
	}
}
/// <summary>
/// Follows the same pattern as ChargeUI, filling ItemGold rows once from userModel.goldList.
/// </summary>
class GoldUI
{
	private FixedList<ItemGold,CfgManager.CfgShopGold> goldList;
	private Transform ui;
	public void SetActive(bool value)
	{
		ui.gameObject.SetActive(value);
	}

	public void setUI(Transform transform)
	{
		ui = transform;
		goldList = new FixedList<ItemGold, CfgManager.CfgShopGold>();
		goldList.createList(transform,"ItemGold",false);
		refreshShop();
	}
	private void refreshShop()
	{
		goldList.setData(GameManager.instance.userModel.goldList);
	}
}
class ItemGold : ItemBase
{
	private Text TextNum;
	private Button ButtonBuy;
	private Text TextPrice;
	private CfgManager.CfgShopGold cfgShopGold;

	public override void initComponent()
	{
		TextNum = transform.Find("TextNum").GetComponent<Text>();
		ButtonBuy = transform.Find("ButtonBuy").GetComponent<Button>();
		TextPrice = transform.Find("TextPrice").GetComponent<Text>();

		ButtonBuy.onClick.AddListener(()=>{
			onButtonBuyClick();
		});
	}

	public override void setData(object data)
	{
		if(data == null){
			return;
		}
		cfgShopGold = data as CfgManager.CfgShopGold;
		TextNum.text = cfgShopGold.numString + "金币";
		TextPrice.text="x"+cfgShopGold.price;
	}
	/// <summary>
	/// Hands the row's config to userModel.buyGold with no confirmation step, once setData has
	/// assigned one.
	/// </summary>
	private void onButtonBuyClick()
	{
		if(cfgShopGold == null)
		{
			return;
		}
		GameManager.instance.userModel.buyGold(cfgShopGold);
	}
}
class BlackShopUI
{
	private ScrollViewList<ItemBlackShop,Assets.Scripts.model.itemobjs.CfgBlackShop> blackShopList;
	private Transform ui;
	/// <summary>
	/// refreshTab calls this for every tab, so the black-shop list is refetched only when its tab
	/// is the one being shown, including the first refreshTab when curIdx is TAB_GOLD.
	/// </summary>
	public void SetActive(bool value)
	{
		ui.gameObject.SetActive(value);

		//新需求: 显示的时候需要刷新.
		if(value){
			refreshShop();
		}
	}

	public void setUI(Transform transform)
	{
		ui = transform;
		blackShopList = new ScrollViewList<ItemBlackShop, Assets.Scripts.model.itemobjs.CfgBlackShop>();
		// Rows are created in the named scroll view from the named row template; data arrives only
		// on the first show.
		blackShopList.init(transform,"ScrollGoodsView","ItemBlackShop");
	}
	private void refreshShop()
	{
		blackShopList.setData(GameManager.instance.activityModel.cfgBlackShopList);
	}
}
class ItemBlackShop : ItemScrollViewBase
{
	private Image ImageShop;
	private Text TextName;
	private Button ButtonBuy;
	private Text TextPrice;
	private Image ImageDiscount;
	private Assets.Scripts.model.itemobjs.CfgBlackShop cfgBlackShop;
	/// <summary>
	/// Calls the base with the scroll rect before finding its widgets; clicking the item image
	/// opens a tip panel with the item's tip data.
	/// </summary>
	public override void initComponent(ScrollRect scrollRect)
	{
		base.initComponent(scrollRect);
		ImageShop = transform.Find("ImageShop").GetComponent<Image>();
		TextName = transform.Find("TextName").GetComponent<Text>();
		ButtonBuy = transform.Find("ButtonBuy").GetComponent<Button>();
		TextPrice = transform.Find("TextPrice").GetComponent<Text>();
		ImageDiscount = transform.Find("ImageDiscount").GetComponent<Image>();

		ButtonBuy.onClick.AddListener(()=>{
			onButtonBuyClick();
		});

		EventTriggerListener.Get(ImageShop.gameObject).onClick = onShopItemClick;
	}

	private void onShopItemClick(object data)
	{
		GameManager.instance.viewManager.showPanel<PanelTip>(cfgBlackShop.tipData);
	}

	public override void setData(object data)
	{
		if(data == null){
			return;
		}
		cfgBlackShop = data as Assets.Scripts.model.itemobjs.CfgBlackShop;

		TextPrice.text = ""+cfgBlackShop.curPrice;
		TextName.text = cfgBlackShop.name;
		ImageShop.sprite = cfgBlackShop.imageSprite;
		ImageDiscount.gameObject.SetActive(cfgBlackShop.hasDiscount);
		// activeSelf reflects the SetActive call just above, so the discount sprite is assigned
		// only for discounted items.
		if(ImageDiscount.gameObject.activeSelf)
		{
			ImageDiscount.sprite = cfgBlackShop.discountImage;
		}
	}

	private void onButtonBuyClick()
	{
		if(cfgBlackShop == null)
		{
			return;
		}
		// Asks for confirmation with the current price and name; the purchase runs only through
		// onSureBuy, the alert's confirm callback.
		GameManager.instance.viewManager.showAlert("确定使用"+cfgBlackShop.curPrice+"钻石购买"+cfgBlackShop.name+"?",onSureBuy);
	}
	private void onSureBuy(object param)
	{
		// cfgBlackShop is read when the confirmation arrives, so this buys whatever entry the row
		// holds at that moment.
		GameManager.instance.activityModel.buyBlackShop(cfgBlackShop.id);
	}
}
