/*
 * Shows one arena rank row: setData casts its argument to CfgArenaRank, then refresh writes the
 * rank label and hands that rank's rewards to the child ItemRewardItem slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRankReward : old.ItemBase
{
    Text TextRank;
    old.FixedList<ItemRewardItem, CfgReward> rewardList;

    CfgArenaRank cfgRank;
    public override void initComponent()
    {
        TextRank = transform.Find("TextRank").GetComponent<Text>();
        rewardList = new old.FixedList<ItemRewardItem, CfgReward>();
        rewardList.createList(this.transform, "ItemRewardItem_", true);
    }
    public override void setData(System.Object data)
    {
        // Any other type casts to null, so refresh returns and the row keeps what it showed
        // before.
        cfgRank = data as CfgArenaRank;
        refresh();
    }
    private void refresh()
    {
        if (cfgRank == null)
        {
            return;
        }
        TextRank.text = "第 " + cfgRank.rank + " 名";
        rewardList.setData(cfgRank.rewardList, null);
    }
}
