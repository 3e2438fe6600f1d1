/*
 * A Unity panel that shows one of two VIP tiers at a time, normal or super, chosen with the left
 * and right buttons. initComponent must run first: it finds each child widget by name, wires the
 * buttons, subscribes to game events and draws the first view. Every redraw goes through
 * refreshVipType, which rewrites the tier's offer text from cfgManager, its remaining time from
 * userModel, and the two bonus buttons' interactable state. Start and Update are empty, so nothing
 * binds or redraws on its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelVip : MonoBehaviour
{
    const int TYPE_NORMALVIP = 1;
    const int TYPE_SUPERVIP = 2;

    /// <summary>
    /// Tier currently displayed; starts as normal VIP, and the left and right handlers keep it at 1
    /// or 2 by wrapping.
    /// </summary>
    int vipType = 1;

    Button ButtonClose;
    Text TextBonus;
    Text TextLeftTime;

    Text TextBonus1;
    Text TextBonus2;
    
    Button ButtonBouns1;
    Button ButtonBouns2;

    Text TextPrice;
    Button ButtonBuy;
    Text TextVipTime;
    
    Button ButtonLeft;
    Button ButtonRight;

    Image ImageSVip;
    Image ImageVip;
    
    Text TextVipDuration;
    Text TextVip;

    /// <summary>
    /// Each child is looked up by its exact name under this transform, so renaming a child in the
    /// prefab breaks the matching lookup here. The fields stay null until this runs.
    /// </summary>
    public void initComponent()
    {
        ButtonClose = this.transform.Find("ButtonClose").GetComponent<Button>();

        TextBonus = this.transform.Find("TextBonus").GetComponent<Text>();
        TextLeftTime = this.transform.Find("TextLeftTime").GetComponent<Text>();

        TextBonus1 = this.transform.Find("TextBonus1").GetComponent<Text>();
        TextBonus2 = this.transform.Find("TextBonus2").GetComponent<Text>();

        ButtonBouns1 = this.transform.Find("ButtonBouns1").GetComponent<Button>();
        ButtonBouns2 = this.transform.Find("ButtonBouns2").GetComponent<Button>();


        TextPrice = this.transform.Find("TextPrice").GetComponent<Text>();
        ButtonBuy = this.transform.Find("ButtonBuy").GetComponent<Button>();
        TextVipTime = this.transform.Find("TextVipTime").GetComponent<Text>();
        TextVipDuration = this.transform.Find("TextVipDuration").GetComponent<Text>();

        TextVip = this.transform.Find("TextVip").GetComponent<Text>();

        ButtonLeft = this.transform.Find("ButtonLeft").GetComponent<Button>();
        ButtonRight = this.transform.Find("ButtonRight").GetComponent<Button>();

        ImageSVip = this.transform.Find("ImageSVip").GetComponent<Image>();
        ImageVip = this.transform.Find("ImageVip").GetComponent<Image>();

        ButtonClose.onClick.AddListener(()=> {
            onButtonCloseClick();
        });
        ButtonBouns1.onClick.AddListener(() => {
            onButtonBouns1Click();
        });
        ButtonBouns2.onClick.AddListener(() => {
            onButtonBouns2Click();
        });
        ButtonBuy.onClick.AddListener(() => {
            onButtonBuyClick();
        });
        ButtonLeft.onClick.AddListener(onButtonLeftClick);
        ButtonRight.onClick.AddListener(onButtonRightClick);

        // Buying, a date change, VIP expiry and resuming from pause all lead to a full redraw of
        // whichever tier is displayed. VIP_END reuses the date-change handler.
        EventsMgr.instance.AttachEvent(GameEvents.BUY_VIP, onBuyVip);
        EventsMgr.instance.AttachEvent(GameEvents.DATE_CHANGE, onDateChange);
        EventsMgr.instance.AttachEvent(GameEvents.VIP_END, onDateChange);
        EventsMgr.instance.AttachEvent(GameEvents.RESTART_FROM_PAUSE, onRestartFromPause);

        // Draws the default normal tier once all references exist.
        onInit();
    }

    void onRestartFromPause(object data)
    {
        refreshVipType();
    }

    void onBuyVip(object data)
    {
        refreshVipType();
    }

    void onDateChange(object data)
    {
        refreshVipType();
    }

    /// <summary>
    /// Redraws on demand from outside, since closing only deactivates the object and its shown
    /// values may be stale when it reappears.
    /// </summary>
    public void onShow()
    {
        refreshVipType();
    }

    void onInit()
    {
        refreshVipType();
    }

    /// <summary>
    /// Fills the time section from the user model for the displayed tier and toggles the two tier
    /// images so only the matching one is active.
    /// </summary>
    void refresh()
    {
        ImageSVip.gameObject.SetActive(vipType == TYPE_SUPERVIP);
        ImageVip.gameObject.SetActive(vipType == TYPE_NORMALVIP);
        if(TYPE_NORMALVIP == vipType)
        {
            TextLeftTime.text = "剩余" + GameManager.instance.userModel.vipLeftDays + "天";
            // With zero or fewer days left the duration line is hidden and its text is left as it
            // was.
            TextVipDuration.gameObject.SetActive(GameManager.instance.userModel.vipLeftDays > 0);
            if(TextVipDuration.gameObject.activeSelf)
            {
                // A normal VIP start time of 0 shows only the end date after the prefix, instead
                // of a start-to-end range.
                if (GameManager.instance.userModel.vipStartTime == 0)
                {
                    TextVipDuration.text = "至" + TimeUtils.instance.getTimeFormatByTimeStamp(GameManager.instance.userModel.vipEndTime); ;
                }
                else
                {
                    TextVipDuration.text = TimeUtils.instance.getTimeFormatByTimeStamp(GameManager.instance.userModel.vipStartTime) + "至" + TimeUtils.instance.getTimeFormatByTimeStamp(GameManager.instance.userModel.vipEndTime);
                }
            }
        }else if(TYPE_SUPERVIP == vipType)
        {
            TextLeftTime.text = "剩余" + GameManager.instance.userModel.sVipLeftDays + "天";
            TextVipDuration.gameObject.SetActive(GameManager.instance.userModel.sVipLeftDays > 0);
            if (TextVipDuration.gameObject.activeSelf)
            {
                TextVipDuration.text = TimeUtils.instance.getTimeFormatByTimeStamp(GameManager.instance.userModel.sVipStartTime) + "至" + TimeUtils.instance.getTimeFormatByTimeStamp(GameManager.instance.userModel.sVipEndTime); ;
            }
        }
    }

    /// <summary>
    /// 刷新vip种类
    /// </summary>
    void refreshVipType()
    {
        // Offer text first, then the user's remaining time, then the claim buttons.
        refreshVipProfile();
        refresh();
        refreshBtnState();
    }

    /// <summary>
    /// Writes the tier's configured days, price, daily diamonds and purchase bonus into the labels.
    /// Both branches use the same template, differing in the config fields and the fixed numbers
    /// written into the text.
    /// </summary>
    void refreshVipProfile()
    {
        if (TYPE_NORMALVIP == vipType)
        {
            CfgManager cfgManager = GameManager.instance.cfgManager;
            TextVipTime.text = GameManager.instance.cfgManager.vipDays + "天";
            TextPrice.text = "价格" + GameManager.instance.cfgManager.vipPrice + "元";
            TextBonus1.text = "每日0点" + GameManager.instance.cfgManager.vipDailyMoney + "钻石";
            TextBonus2.text = "每次购买VIP" + GameManager.instance.cfgManager.vipMoneyBonus + "钻石";

            // The gold and exp bonuses are scaled by 0.0001 then 100 to form a percentage, so a
            // configured 5000 becomes 0.5 and then 50, printed as a float. Placeholders {0} to {3}
            // take the purchase bonus, daily diamonds, gold bonus and exp bonus in that order.
            TextBonus.text = StringUtils.substitute("1. 购买后立即获得{0}钻石。\n2. 每日领取{1}钻石。\n3. 挂机效率提升100%。\n4. 提高{2}%离线，在线金币收益。\n5. 提高{3}%离线，在线经验收益。\n6. 每日黑市免费刷新提高至3次。\n7. Vip尊享皇冠身份。\n<color=#00ff00>8. 每日免费秘境挑战次数提高至6次。\n9. 签到领双倍。\n10. 可开启自动施法。</color>\n更多功能尽在后续研发放出"
                , string.Empty + cfgManager.vipMoneyBonus, string.Empty + cfgManager.vipDailyMoney, string.Empty + cfgManager.vipOfflineGoldAdd * 0.0001f * 100, string.Empty + cfgManager.vipOnlineExpAdd * 0.0001f * 100);
            TextVip.text = "VIP";
        }
        else if (TYPE_SUPERVIP == vipType)
        {
            CfgManager cfgManager = GameManager.instance.cfgManager;
            TextVipTime.text = GameManager.instance.cfgManager.sVipDays + "天";
            TextPrice.text = "价格" + GameManager.instance.cfgManager.sVipPrice + "元";
            TextBonus1.text = "每日0点" + GameManager.instance.cfgManager.sVipDailyMoney + "钻石";
            TextBonus2.text = "每次购买VIP" + GameManager.instance.cfgManager.sVipMoneyBonus + "钻石";

            TextBonus.text = StringUtils.substitute("1. 购买后立即获得{0}钻石。\n2. 每日领取{1}钻石。\n3. 挂机效率提升150%。\n4. 提高{2}%离线，在线金币收益。\n5. 提高{3}%离线，在线经验收益。\n6. 每日黑市免费刷新提高至5次。\n7. Vip尊享皇冠身份。\n<color=#00ff00>8. 每日免费秘境挑战次数提高至9次。\n9. 签到领双倍。\n10. 可开启自动施法。</color>\n更多功能尽在后续研发放出"
                , string.Empty + cfgManager.sVipMoneyBonus, string.Empty + cfgManager.sVipDailyMoney, string.Empty + cfgManager.sVipOfflineGoldAdd * 0.0001f *100, string.Empty + cfgManager.sVipOnlineExpAdd * 0.0001f * 100);
            TextVip.text = "SVIP";
        }
    }

    /// <summary>
    /// 切换前一种vip
    /// </summary>
    void onButtonLeftClick()
    {
        // Wraps backwards: from normal (1) the value drops to 0, below the minimum, so it becomes
        // super (2).
        vipType--;
        if(vipType < TYPE_NORMALVIP)
        {
            vipType = TYPE_SUPERVIP;
        }

        refreshVipType();
    }

    /// <summary>
    /// 切换后一种vip
    /// </summary>
    void onButtonRightClick()
    {
        // Wraps forwards: from super (2) the value becomes 3 and resets to normal (1).
        vipType++;
        if (vipType > TYPE_SUPERVIP)
        {
            vipType = TYPE_NORMALVIP;
        }
        refreshVipType();
    }

    void onButtonCloseClick()
    {
        // Only hides the panel; event subscriptions and listeners stay attached.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Claims the displayed tier's daily diamonds, then re-reads only the button states so the
    /// claim button can become non-interactable; the other labels are not redrawn.
    /// </summary>
    void onButtonBouns1Click()
    {
        if (TYPE_NORMALVIP == vipType)
        {
            GameManager.instance.userModel.gainVipDailyMoney();
            refreshBtnState();
        }
        else if(TYPE_SUPERVIP == vipType)
        {
            GameManager.instance.userModel.gainSVipDailyMoney();
            refreshBtnState();
        }
    }

    /// <summary>
    /// Claims the displayed tier's purchase bonus, then refreshes only the button states.
    /// </summary>
    void onButtonBouns2Click()
    {
        if (TYPE_NORMALVIP == vipType)
        {
            GameManager.instance.userModel.gainVipBonus();
            refreshBtnState();
        }
        else if (TYPE_SUPERVIP == vipType)
        {
            GameManager.instance.userModel.gainSVipBonus();
            refreshBtnState();
        }
    }

    /// <summary>
    /// Starts payment for the displayed tier without redrawing here; the panel redraws when a
    /// BUY_VIP event reaches onBuyVip.
    /// </summary>
    void onButtonBuyClick()
    {
        if(TYPE_NORMALVIP == vipType)
        {
            PayManager.instance.payVip();
        }
        else if(TYPE_SUPERVIP == vipType)
        {
            PayManager.instance.paySVip();
        }
    }

    /// <summary>
    /// 刷新按钮状态
    /// </summary>
    void refreshBtnState()
    {
        // Buttons follow the user model's claim flags for the displayed tier, so switching tiers
        // must rerun this to avoid showing the other tier's state.
        if(vipType == TYPE_NORMALVIP)
        {
            ButtonBouns1.interactable = GameManager.instance.userModel.canGainVipDaily;
            ButtonBouns2.interactable = GameManager.instance.userModel.canGainVipBonus;
        }
        else if(vipType == TYPE_SUPERVIP)
        {
            ButtonBouns1.interactable = GameManager.instance.userModel.canGainSVipDaily;
            ButtonBouns2.interactable = GameManager.instance.userModel.canGainSVipBonus;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
