/*
 * Runs the monthly sign-in panel: a scroll list of ItemSign rows built from the sign model's
 * config list, a full-sign reward button with its claimed mark, and two activity sub-panels
 * toggled as tabs over the same area. Buttons forward to the sign model (sign today, fill up,
 * claim the full reward), and results come back as events. The panel itself redraws only on the
 * full-reward event, while each ItemSign subscribes to the fill-up, reset and today events and
 * redraws itself. initComponent also publishes the panel through the static instance field.
 */
using UnityEngine;
using UnityEngine.UI;
using old;


public class PanelSign : PanelBase {
    Button ButtonClose;
    Button ButtonHelp;
    Button ButtonPre;
    Button ButtonNext;
    Button ButtonSignFunc;
    Button ButtonShopLimit;
    Button ButtonGainSignAllReward;
    Button ButtonSign;
    Button ButtonSignAll;
    Button ButtonFirst;
    Text TextMonth;
    Image imageSigned;
    ScrollViewList<ItemSign, CfgSign> signList;
    UINewPackActivity uiNewPackActivity;
    UINewUserActivity uiNewUserActivity;
    public PanelSign() {
    }

    public override void initComponent() {
        // Assigned first, so PanelSign.instance refers to this panel from the start of
        // initComponent onward.
        instance = this;

        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonHelp = transform.Find("ButtonHelp").GetComponent<Button>();
        ButtonPre = transform.Find("ButtonPre").GetComponent<Button>();
        ButtonNext = transform.Find("ButtonNext").GetComponent<Button>();
        ButtonSignFunc = transform.Find("ButtonSignFunc").GetComponent<Button>();
        ButtonShopLimit = transform.Find("ButtonShopLimit").GetComponent<Button>();
        ButtonGainSignAllReward = transform.Find("ButtonGainSignAllReward").GetComponent<Button>();
        ButtonSign = transform.Find("ButtonSign").GetComponent<Button>();
        ButtonFirst = transform.Find("ButtonFirst").GetComponent<Button>();
        ButtonSignAll = transform.Find("ButtonSignAll").GetComponent<Button>();
        TextMonth = transform.Find("TextMonth").GetComponent<Text>();
        imageSigned = transform.Find("imageSigned").GetComponent<Image>();
        ButtonClose.onClick.AddListener(() =>
        {
            onButtonCloseClick();
        });
        ButtonHelp.onClick.AddListener(() =>
        {
            onButtonHelpClick();
        });
        ButtonPre.onClick.AddListener(() =>
        {
            onButtonPreClick();
        });
        ButtonNext.onClick.AddListener(() =>
        {
            onButtonNextClick();
        });
        ButtonSignFunc.onClick.AddListener(() =>
        {
            onButtonSignFuncClick();
        });
        ButtonShopLimit.onClick.AddListener(() =>
        {
            onButtonShopLimitClick();
        });
        ButtonGainSignAllReward.onClick.AddListener(() =>
        {
            onButtonGainSignAllRewardClick();
        });
        ButtonSign.onClick.AddListener(() =>
        {
            onButtonSignClick();
        });
        ButtonSignAll.onClick.AddListener(() =>
        {
            onButtonSignAllClick();
        });
        ButtonFirst.onClick.AddListener(() =>
        {
            onBtnFirst();
        });

        // Both activity sub-panels are built from child transforms here and hidden further down,
        // so the panel opens on the sign list.
        uiNewPackActivity = new UINewPackActivity();
        uiNewPackActivity.setUI(transform.Find("UINewPackActivity"));

        uiNewUserActivity = new UINewUserActivity();
        uiNewUserActivity.setUI(transform.Find("UINewUserActivity"));

        EventsMgr.instance.AttachEvent(GameEvents.SIGN_FILL_UP, new EventsMgr.CommonEvent(onSignFillUp));
        EventsMgr.instance.AttachEvent(GameEvents.SIGN_RESET, new EventsMgr.CommonEvent(onResetSign));
        EventsMgr.instance.AttachEvent(GameEvents.SIGN_GAIN_ALL_REWARD, new EventsMgr.CommonEvent(onGainAllReward));
        EventsMgr.instance.AttachEvent(GameEvents.SIGN_TODAY,           new EventsMgr.CommonEvent(onSignToday));

        // The list is created and initialised before the refresh calls at the end, which fill it
        // with the sign configs.
        signList = new ScrollViewList<ItemSign, CfgSign>();
        signList.init(transform, "ScrollViewReward", "ItemSign");

        uiNewPackActivity.SetActive(false);
        uiNewUserActivity.SetActive(false);
        
        // Initial draw: month title, reward rows and the claimed mark for the full-sign reward.
        refreshMonth();
        refreshSignList();
        refrshAllSignedRewardGain();
    }
    /// <summary>
    /// Tab handler that shows the new-user activity and hides the pack activity. The sign-function
    /// and shop-limit handlers below set the other two combinations.
    /// </summary>
    void onBtnFirst()
    {
        uiNewPackActivity.SetActive(false);
        uiNewUserActivity.SetActive(true);
    }
    private void onSignFillUp(object data)
    {
    }

    private void onResetSign(object data)
    {
    }

    void onGainAllReward(object data)
    {
        refrshAllSignedRewardGain();
    }
    void onSignToday(object data)
    {
    }
    void refreshSignList()
    {
        signList.setData(signModel.cfgSignList);
    }

    void refrshAllSignedRewardGain()
    {
        // The mark is visible exactly when the model reports the full-sign reward as claimed;
        // onGainAllReward re-runs this after a claim.
        imageSigned.gameObject.SetActive(signModel.hasGainAllSignReward);
    }

    void refreshMonth()
    {
        // Uses the month of the current date from TimeUtils, so March yields 3 before the suffix.
        TextMonth.text = TimeUtils.instance.getCurDateTime().Month + "月签到奖励";
    }
    void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }
    void onButtonHelpClick()
    {
        // The help title and body are passed inline, with the body's items separated by CRLF line
        // breaks.
        GameManager.instance.viewManager.showHelpPanel("每日签到", "1.每月1日刷新签到奖励\r\n2.玩家只能签到当前的日期\r\n3.签到满25天，可领取一个满签奖励\r\n4.花费一定的钻石可一键补签未签到天数\r\n5.VIP玩家可以获得双倍");
    }
    void onButtonPreClick()
    {
    }
    void onButtonNextClick()
    {
    }

    void onButtonSignFuncClick()
    {
        // Hiding both activity sub-panels leaves the sign list as the visible content.
        uiNewPackActivity.SetActive(false);
        uiNewUserActivity.SetActive(false);
    }

    void onButtonShopLimitClick()
    {
        uiNewPackActivity.SetActive(true);
        uiNewUserActivity.SetActive(false);
    }

    void onButtonGainSignAllRewardClick()
    {
        // No redraw here; the claimed mark updates through onGainAllReward when
        // SIGN_GAIN_ALL_REWARD is raised.
        signModel.gainAllSignReward();
    }

    void onButtonSignClick()
    {
        // Rows redraw through their own SIGN_TODAY handlers rather than from here.
        signModel.signToday();
    }

    void onButtonSignAllClick()
    {
        signModel.fillUpSign();
    }

    public static PanelSign instance = null;
}

/// <summary>
/// One reward cell of the sign list. setData stores its CfgSign, and refrsh draws the reward icon,
/// grade badge, amount, VIP marker and signed mark. Each cell subscribes to the sign events itself,
/// so it can redraw without the panel.
/// </summary>
public class ItemSign : ItemScrollViewBase
{
    Image ImageArmorGrade;
    Image ImageReward;
    Image iconVip;
    Text TextNum;

    CfgSign _cfgSign;
    CfgReward cfgReward;

    Image ImageSignd;

    public ItemSign()
    { }

    public override void initComponent(ScrollRect scrollRect)
    {
        ImageArmorGrade = transform.Find("ImageArmorGrade").GetComponent<Image>();
        ImageReward = transform.Find("ImageReward").GetComponent<Image>();
        iconVip = transform.Find("iconVip").GetComponent<Image>();
        TextNum = transform.Find("TextNum").GetComponent<Text>();
        ImageSignd = transform.Find("ImageSignd").GetComponent<Image>();

        // A click anywhere on the cell opens the reward tip. cfgReward is only set after refrsh
        // has run with a non-null config.
        EventTriggerListener.Get(gameObject).onClick = onRewardClick;

        // Every cell attaches its own handlers, so a fill-up or reset redraws all cells.
        EventsMgr.instance.AttachEvent(GameEvents.SIGN_FILL_UP, new EventsMgr.CommonEvent(onSignFillUp));
        EventsMgr.instance.AttachEvent(GameEvents.SIGN_RESET,   new EventsMgr.CommonEvent(onResetSign));
        EventsMgr.instance.AttachEvent(GameEvents.SIGN_TODAY,   new EventsMgr.CommonEvent(onSignToday));

    }

    void onRewardClick(object data)
    {
        GameManager.instance.viewManager.showPanel<PanelTip>(cfgReward.tipData);
    }

    private void onSignFillUp(object data)
    {
        refrsh();
    }

    private void onResetSign(object data)
    {
        refrsh();
    }

    void onSignToday(object data)
    {
        // Casting to object forces a reference comparison, so only the cell whose CfgSign instance
        // is the event data redraws.
        if((object)_cfgSign != data)
        {
            return;
        }
        refrsh();
    }

    public override void setData(object data)
    {
        _cfgSign = data as CfgSign;

        refrsh();
    }

    void refrsh()
    {
        // A cell with no config keeps whatever it showed before.
        if (null == _cfgSign)
        {
            return;
        }

        cfgReward = CfgReward.getReward(_cfgSign.pack_content);
        ImageReward.sprite = cfgReward.imageSprite;
        Sprite sprite = cfgReward.imageGradeSprite;
        // The grade badge is shown only when the reward has a grade sprite, and the sprite is
        // assigned only in that case.
        ImageArmorGrade.gameObject.SetActive(null != sprite);
        if (ImageArmorGrade.gameObject.activeSelf)
        {
            ImageArmorGrade.sprite = sprite;
        }

        // Amounts above 10000 are shown in units of 10000 with a suffix, so 50000 shows as 5;
        // exactly 10000 still shows in full.
        if(cfgReward.rewardNum > 10000)
        {
            TextNum.text = string.Empty + (cfgReward.rewardNum / 10000) + "万";
        }
        else
        {
            TextNum.text = string.Empty + (cfgReward.rewardNum);
        }

        // The VIP icon reflects the user's VIP state at redraw time, not a property of the reward.
        iconVip.gameObject.SetActive(GameManager.instance.userModel.isVip);

        ImageSignd.gameObject.SetActive(GameManager.instance.signModel.hasSign(_cfgSign.id));
    }

}
