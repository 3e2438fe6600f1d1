/*
 * Shows one reward slot: setData casts its argument to CfgReward, then refresh copies the reward
 * count into the text and the reward sprite into the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRewardItem : old.ItemBase
{
    Image ImageReward;
    Text TextNum;
    CfgReward cfgReward;
    public override void initComponent()
    {
        ImageReward = transform.Find("ImageReward").GetComponent<Image>();
        TextNum = transform.Find("TextNum").GetComponent<Text>();
    }
    public override void setData(System.Object data)
    {
        cfgReward = data as CfgReward;
        refresh();
    }
    private void refresh()
    {
        if (cfgReward == null)
        {
            return;
        }
        // Concatenating with string.Empty turns the number into text.
        TextNum.text = string.Empty + cfgReward.rewardNum;
        ImageReward.sprite = cfgReward.imageSprite;
    }
}
