/*
 * Drives the shop tab: a fixed list of ItemShop cells filled from the user model's shop list, a
 * paid refresh button with its price, a countdown to the automatic refresh, and a lock state tied
 * to the user level. All shop state lives in the user model; this class reads it and redraws when
 * the matching events fire. refreshTime also starts the automatic refresh once the countdown runs
 * out, so the server-time event renews the list. setUI must be called once before any other
 * member, since it assigns every field.
 */
using UnityEngine;
using UnityEngine.UI;
using old;

class ShopUI
{
    private Button ButtonRefreshGold;
    private Button ButtonRefreshAuto;
    private Text TextRefreshGold;
    private Text TextRefreshAuto;
    private Text TextUnlock;
    private Image ImagePriceType;
    private Text TextRefreshGoldDesc;
    private Text TextRefreshAutoDesc;
    private FixedList<ItemShop, SysShop> shopList;
    private Transform ui;

    public ShopUI()
	{
    }

    public void SetActive(bool value)
    {
        ui.gameObject.SetActive(value);
    }

    public void setUI(Transform transform)
    {
        ui = transform;
        shopList = new FixedList<ItemShop, SysShop>();
        shopList.createList(transform, "ItemShop", true);

        ButtonRefreshGold = transform.Find("ButtonRefreshGold").GetComponent<Button>();
        ButtonRefreshAuto = transform.Find("ButtonRefreshAuto").GetComponent<Button>();
        TextRefreshGold = transform.Find("TextRefreshGold").GetComponent<Text>();
        TextRefreshAuto = transform.Find("TextRefreshAuto").GetComponent<Text>();
        TextUnlock = transform.Find("TextUnlock").GetComponent<Text>();
        TextRefreshGoldDesc = transform.Find("TextRefreshGoldDesc").GetComponent<Text>();
        TextRefreshAutoDesc = transform.Find("TextRefreshAutoDesc").GetComponent<Text>();
        ImagePriceType = transform.Find("ImagePriceType").GetComponent<Image>();

        ButtonRefreshGold.onClick.AddListener(() =>
        {
            onButtonRefreshGoldClick();
        });
        ButtonRefreshAuto.onClick.AddListener(() =>
        {
            onButtonRefreshAutoClick();
        });

        // The unlock label text is set once here; refreshUnlock only decides whether it is
        // visible.
        TextUnlock.text = GameManager.instance.cfgManager.goldShopUnlockLevel + "级解锁黑市";

        // These subscriptions keep the list, refresh price, countdown and lock state in step with
        // the user model after setUI.
        EventsMgr.instance.AttachEvent(GameEvents.REFRSH_SHOP,              new EventsMgr.CommonEvent(onRefreshShop));
        EventsMgr.instance.AttachEvent(GameEvents.SERVER_TIME_EVENT,        new EventsMgr.CommonEvent(onServerTimeEvent));
        EventsMgr.instance.AttachEvent(GameEvents.USER_LEVEL_UPGRADE,       new EventsMgr.CommonEvent(onUserLevelUpgrade));
        EventsMgr.instance.AttachEvent(GameEvents.REFRESH_SHOP_REFRESH_NUM, new EventsMgr.CommonEvent(onRefreshPriceChange));
        EventsMgr.instance.AttachEvent(GameEvents.DATE_CHANGE,              new EventsMgr.CommonEvent(onDateChange));
        EventsMgr.instance.AttachEvent(GameEvents.BUY_VIP,                  new EventsMgr.CommonEvent(onBuyVip));
        
        // The initial draw runs after every field is assigned. refreshTime may already start an
        // automatic refresh if the countdown is over.
        refreshTime();
        refreshShop();
        refreshUnlock();
        refreshRefreshPrice();
    }

    private void onBuyVip(object data)
    {
        refreshRefreshPrice();
    }

    private bool isUnlock
    {
        // Counts as unlocked once the user level reaches the configured level; for example, level
        // 20 with an unlock level of 20 is unlocked.
        get { return GameManager.instance.userModel.checkedUserLv >= GameManager.instance.cfgManager.goldShopUnlockLevel; }
    }

    void onUserLevelUpgrade(object data)
    {
        // The lock label is read before refreshUnlock changes it, so wasLocked holds the state
        // before this level-up. Read afterwards, it would always be the opposite of isUnlock.
        bool wasLocked = TextUnlock.gameObject.activeSelf;
        refreshUnlock();
        // Only the locked-to-unlocked transition forces an automatic refresh, so later level-ups
        // leave the list alone.
        if (wasLocked && isUnlock)
        {
            GameManager.instance.userModel.autoRefreshShopList();
            refreshShop();
        }
    }

    void onRefreshPriceChange(object data)
    {
        refreshRefreshPrice();
    }

    void onDateChange(object data)
    {
        // A date change re-reads the refresh price from the user model, as VIP purchases and
        // refresh-count changes also do.
        refreshRefreshPrice();
    }

    void onRefreshShop(object data)
    {
        refreshShop();
    }

    void onServerTimeEvent(object data)
    {
        refreshTime();
    }

    void refreshShop()
    {
        shopList.setData(GameManager.instance.userModel.myShopList, null);
    }

    void refreshRefreshPrice()
    {
        TextRefreshGold.text = string.Empty + GameManager.instance.userModel.refreshShopMoney;
    }
    void refreshUnlock()
    {
        bool unlock = isUnlock;
        // The lock label and every refresh control are toggled in opposite directions, so only one
        // of the two groups is visible.
        TextUnlock                   .gameObject.SetActive(!unlock);
        ButtonRefreshGold            .gameObject.SetActive(unlock);
        ButtonRefreshAuto            .gameObject.SetActive(unlock);
        TextRefreshGold              .gameObject.SetActive(unlock);
        TextRefreshAuto              .gameObject.SetActive(unlock);
        ImagePriceType               .gameObject.SetActive(unlock);
        TextRefreshGoldDesc          .gameObject.SetActive(unlock);
        TextRefreshAutoDesc          .gameObject.SetActive(unlock);
        
    }

    void refreshTime()
    {
        // Seconds left until the next automatic refresh. For example, a last refresh at 1000, a
        // duration of 3600 and a server time of 4000 leave 600; at 4700 the result is -100.
        long leftTime = GameManager.instance.userModel.lastAutoRefreshShopTime + GameManager.instance.cfgManager.shopAutoRefreshDuration - TimeUtils.instance.serverTime;
        // Negative values are clamped to 0 for display only; the check below still uses the raw
        // value.
        TextRefreshAuto.text = TimeUtils.instance.getLeftTimeFormatBySec(leftTime < 0 ? 0 : leftTime);
        // Zero or a negative value triggers the auto-refresh, so a tick that skips zero still
        // fires it.
        if(leftTime <= 0)
        {
            GameManager.instance.userModel.autoRefreshShopList();
            refreshShop();
        }
    }

    void onButtonRefreshGoldClick()
    {
        // No redraw here; in this class the list and price are redrawn only by the REFRSH_SHOP and
        // REFRESH_SHOP_REFRESH_NUM handlers.
        GameManager.instance.userModel.refreshShopListUseMoney();
    }

    void onButtonRefreshAutoClick()
    {

    }

}

/// <summary>
/// One shop cell. setData draws a SysShop's name, price, icon and optional grade and discount
/// badges. The buy button buys the entry directly, and clicking the icon opens the armor popup or
/// the general detail popup.
/// </summary>
class ItemShop : ItemBase
{

    Text TextName;
    Button ButtonBuy;
    Image ImagePriceType;
    Text TextPrice;
    Image ImageArmorGrade;
    Image ImageShop;
    Image ImageDiscount;
    SysShop sysShop;
    public ItemShop() 
		{
    }

    public override void initComponent()
    {
        TextName = transform.Find("TextName").GetComponent<Text>();
        ButtonBuy = transform.Find("ButtonBuy").GetComponent<Button>();
        ImagePriceType = transform.Find("ImagePriceType").GetComponent<Image>();
        TextPrice = transform.Find("TextPrice").GetComponent<Text>();
        ImageArmorGrade = transform.Find("ImageArmorGrade").GetComponent<Image>();
        ImageShop = transform.Find("ImageShop").GetComponent<Image>();
        ImageDiscount = transform.Find("ImageDiscount").GetComponent<Image>();

        EventTriggerListener.Get(ImageShop.gameObject).onClick = OnImageShopClick;

        ButtonBuy.onClick.AddListener(() =>
        {
            onButtonBuyClick();
        });
    }

    void OnImageShopClick(GameObject obj)
    {
        // Armor entries open PanelShopArmor with itemNumOrGrade as the grade; every other entry
        // opens PanelShopGood with the entry itself.
        if (sysShop.isArmor)
        {
            GameManager.instance.viewManager.showPanel<PanelShopArmor>(new PanelShopArmorData(sysShop.itemId, sysShop.itemNumOrGrade, sysShop));
        }
        else
        {
            GameManager.instance.viewManager.showPanel<PanelShopGood>(sysShop);
        }
    }

    void onButtonBuyClick()
    {
        GameManager.instance.userModel.buyShop(sysShop);
    }
    override public void setData(object data)
    {
        // A null entry leaves the cell showing whatever it had before.
        if (null == data)
        {
            return;
        }
        sysShop = data as SysShop;

        ImagePriceType.sprite = sysShop.priceTypeSprite;
        TextName.text = sysShop.name;
        // The price is prefixed with x, so 50 shows as x50.
        TextPrice.text = "x" + sysShop.price;
        ImageShop.sprite = sysShop.imageSprite;
        // Each badge is shown only when the entry has a grade sprite or a discount, and its sprite
        // is assigned only in that case.
        ImageArmorGrade.gameObject.SetActive(null != sysShop.gradeSprite);
        if(ImageArmorGrade.gameObject.activeSelf)
        {
            ImageArmorGrade.sprite = sysShop.gradeSprite;
        }
        ImageDiscount.gameObject.SetActive(sysShop.hasDiscount);
        if (ImageDiscount.gameObject.activeSelf)
        {
            ImageDiscount.sprite = sysShop.discountImage;
        }
    }
}
