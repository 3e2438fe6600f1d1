/*
 * Shows one reward as an icon and a count, taken from the CfgReward passed to setData. Clicking
 * the icon opens PanelTip with that reward's tip data.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCommonReward : old.ItemBase {


    private Image ImageReward;
    private Text TextNum;

    private CfgReward cfgReward;

    public ItemCommonReward()
    {

    }

    public override void initComponent()
    {

        ImageReward = transform.Find("ImageReward").GetComponent<Image>();
        TextNum = transform.Find("TextNum").GetComponent<Text>();

        EventTriggerListener.Get(ImageReward.gameObject).onClick = onRewardItemClick;
    }

    //----------------------------------------------------//
    private void onRewardItemClick(object data)
    {
        GameManager.instance.viewManager.showPanel<PanelTip>(cfgReward.tipData);
    }

    public override void setData(object data)
    {
        // A null argument leaves the previous reward, text and sprite in place.
        if (data == null)
        {
            return;
        }

        cfgReward = data as CfgReward;

        // Counts of 100000 and up are divided by 10000 and get the unit suffix, so 250000 shows as
        // 25 with the suffix. Smaller counts, such as 99999, are shown in full.
        if (cfgReward.rewardNum >= 100000)
        {
            TextNum.text = string.Empty + cfgReward.rewardNum / 10000 + "万";
        }
        else
        {
            TextNum.text = string.Empty + cfgReward.rewardNum;
        }

        ImageReward.sprite = cfgReward.imageSprite;
    }


}
