/*
 * Drives a charge-reward section inside a panel. setUI binds its three buttons, builds the reward
 * item list from the configured charge pack and subscribes to the charge event. refersh picks
 * which button is visible from the user model's flags. It runs on each activation, on each charge
 * event and after each claim.
 */
using UnityEngine;
using UnityEngine.UI;

internal class UINewUserActivity
{
    public Button ButtonGain;
    public Button ButtonGo;
    public Button ButtonGained;

    private old.FixedList<ItemCommonReward, CfgReward> rewardList;

    private Transform ui;

    public UINewUserActivity()
    {
        
    }

    /// <summary>
    /// Must follow setUI, which sets ui. Showing the section also refreshes the buttons.
    /// </summary>
    public void SetActive(bool value)
    {
        ui.gameObject.SetActive(value);

        if (value)
        {
            refersh();
        }
    }

    public void setUI(Transform transform)
    {
        ui = transform;

        ButtonGain = transform.Find("ButtonGain").GetComponent<Button>();
        ButtonGo = transform.Find("ButtonGo").GetComponent<Button>();
        ButtonGained = transform.Find("ButtonGained").GetComponent<Button>();

        ButtonGain.onClick.AddListener(() => { onButtonGainClick(); });
        ButtonGo.onClick.AddListener(() => { onButtonGoClick(); });
        ButtonGained.onClick.AddListener(() => { onButtonGainedClick(); });

        // Charge events re-run refersh, so the buttons follow the user model without reopening the
        // section.
        EventsMgr.instance.AttachEvent(GameEvents.USER_CHARGE, onUserCharge);

        // This local rewardList holds the configured rewards. The field of the same name is the
        // item list built from them.
        var rewardList = CfgReward.getRewardList(GameManager.instance.cfgManager.newChargePack);
        this.rewardList = new old.FixedList<ItemCommonReward, CfgReward>();
        this.rewardList.createList(transform, "ItemReward_", true);
        this.rewardList.setData(rewardList, null);
    }

    private void onUserCharge(object data)
    {
        refersh();
    }

    void refersh()
    {
        // When isFirstCharge is true, only the go button shows. Otherwise the claim button shows
        // until the reward is taken and the claimed button shows afterwards, so exactly one of the
        // three is visible.
        ButtonGo.gameObject.SetActive(GameManager.instance.userModel.isFirstCharge);
        ButtonGain.gameObject.SetActive(!GameManager.instance.userModel.isFirstCharge && !GameManager.instance.userModel.hasGainFirstChargeReward);
        ButtonGained.gameObject.SetActive(!GameManager.instance.userModel.isFirstCharge && GameManager.instance.userModel.hasGainFirstChargeReward);

    }

    //----------------------------------------------------------//
    /**
     * 领取奖励
     */
    void onButtonGainClick()
    {
        GameManager.instance.userModel.gainFirstChargeReward(GameManager.instance.cfgManager.newChargePack);
        refersh();
    }

    //----------------------------------------------------------//
    void onButtonGoClick()
    {
        GameManager.instance.viewManager.showShop(3);
        PanelSign.instance.gameObject.SetActive(false);
    }

    void onButtonGainedClick()
    {
        GameManager.instance.userModel.gainFirstChargeReward(GameManager.instance.cfgManager.newChargePack);
        refersh();
    }
}
