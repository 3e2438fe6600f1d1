/*
 * Shows three charge packs, each with a buy button that starts a payment through PayManager under
 * a fixed charge id. The reward previews for packs 2 and 3 are filled once in setUI from config
 * content lists. Only pack 1 is checked against the user's first-charge record before paying.
 */
using UnityEngine;
using UnityEngine.UI;
using old;

class UINewPackActivity {

    /// <summary>
    /// Charge ids passed to PayManager and, for pack 1, to the first-charge check.
    /// </summary>
    public const int CHARGE_PACK_1 = 900001;
    public const int CHARGE_PACK_2 = 900002;
    public const int CHARGE_PACK_3 = 900003;


    FixedList<ItemCommonReward, CfgReward> reward1List;
    FixedList<ItemCommonReward, CfgReward> reward2List;
    FixedList<ItemCommonReward, CfgReward> reward3List;

    public Button ButtonBuy_1;
    public Button ButtonBuy_2;
    public Button ButtonBuy_3;

    Transform ui;
    public UINewPackActivity()
    {
    }

    public void SetActive(bool value)
    {
        ui.gameObject.SetActive(value);
    }

    public void setUI(Transform transform)
    {
        ui = transform;
       

        ButtonBuy_1 = transform.Find("ButtonBuy_1").GetComponent<Button>();
        ButtonBuy_2 = transform.Find("ButtonBuy_2").GetComponent<Button>();
        ButtonBuy_3 = transform.Find("ButtonBuy_3").GetComponent<Button>();

        ButtonBuy_1.onClick.AddListener(() =>
        {
            onButtonBuy_1Click();
        });

        ButtonBuy_2.onClick.AddListener(() =>
        {
            onButtonBuy_2Click();
        });
        
        ButtonBuy_3.onClick.AddListener(() =>
        {
            onButtonBuy_3Click();
        });

        // Reward cells are found by the ItemRewardPack2_ and ItemRewardPack3_ name prefixes and
        // filled only here, so later config changes are not reflected.
        reward2List = new FixedList<ItemCommonReward, CfgReward>();
        reward2List.createList(transform, "ItemRewardPack2_", true);
        reward2List.setData(CfgReward.getRewardList(GameManager.instance.cfgManager.PACK2_CONTENT), null);

        reward3List = new FixedList<ItemCommonReward, CfgReward>();
        reward3List.createList(transform, "ItemRewardPack3_", true);
        reward3List.setData(CfgReward.getRewardList(GameManager.instance.cfgManager.PACK3_CONTENT), null);

    }
    void onButtonBuy_1Click()
    {
        
        // Pack 1 can be bought only once. If this id has already been charged, the user gets a
        // warning and no payment starts.
        if (!GameManager.instance.userModel.isFirstChargeOfId(CHARGE_PACK_1))
        {
            GameManager.instance.viewManager.showWarning("仅限一次，您已购买过");
            return;
        }

        PayManager.instance.payShopChargeById(CHARGE_PACK_1);
    }

    void onButtonBuy_2Click()
    {
        PayManager.instance.payShopChargeById(CHARGE_PACK_2);
    }

    void onButtonBuy_3Click()
    {
        PayManager.instance.payShopChargeById(CHARGE_PACK_3);
    }
}
