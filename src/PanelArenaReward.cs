/*
 * Arena season reward panel: setData lists every rank's rewards and sets the season time and
 * description from arenaModel and the server clock, leaving the claim button disabled and the
 * last-season widgets hidden. Only while a later season runs does refresh ask the next OnEnable to
 * load the player's last-season rank asynchronously. That result reveals the rank, medal and
 * reward slots and enables claiming if unclaimed. Claiming checks pack space, may ask for
 * confirmation, then calls gainSeasonReward and on success adds the rewards to the pack.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelArenaReward : PanelBase
{
    Button ButtonClose;
    Text TextRank;
    Text TextReward;
    Image ImageIcon_3;
    Image ImageIcon_2;
    Image ImageIcon_1;
    Button ButtonGain;
    Text TextSeasonTime;
    Text TextSeasonDesc;

    old.FixedList<ItemRankReward, CfgArenaRank> rankdList;
    old.FixedList<ItemRewardItem, CfgReward> rewardList;
    /// <summary>
    /// Rank from the last successful last-season load; 0 until then, and the claim handler looks up
    /// its reward config by it.
    /// </summary>
    int lastRank = 0;
    /// <summary>
    /// Captured at claim time so onGainReward adds the same rewards that passed the pack-space
    /// check.
    /// </summary>
    CfgArenaRank tmpCfgArenaRank;
    /// <summary>
    /// Starts true, so an OnEnable before any refresh still loads last-season info.
    /// </summary>
    bool needLoadRank = true;

    public override void initComponent()
    {
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        TextRank = transform.Find("TextRank").GetComponent<Text>();
        TextReward = transform.Find("TextReward").GetComponent<Text>();
        ImageIcon_3 = transform.Find("ImageIcon_3").GetComponent<Image>();
        ImageIcon_2 = transform.Find("ImageIcon_2").GetComponent<Image>();
        ImageIcon_1 = transform.Find("ImageIcon_1").GetComponent<Image>();
        ButtonGain = transform.Find("ButtonGain").GetComponent<Button>();
        TextSeasonTime = transform.Find("TextSeasonTime").GetComponent<Text>();
        TextSeasonDesc = transform.Find("TextSeasonDesc").GetComponent<Text>();
        rankdList = new old.FixedList<ItemRankReward, CfgArenaRank>();
        rankdList.createList(this.transform, "ItemRankReward_", true);
        rewardList = new old.FixedList<ItemRewardItem, CfgReward>();
        rewardList.createList(this.transform, "ItemRewardItem_", true);

        ButtonClose.onClick.AddListener(() =>
        {
            onButtonCloseClick();
        });
        ButtonGain.onClick.AddListener(() =>
        {
            onButtonGainClick();
        });
    }
    public override void setData(System.Object data)
    {
        refresh();
    }

    private void refresh()
    {
        // Cleared on every refresh and set again only in the running non-first-season branch
        // below.
        needLoadRank = false;
        rankdList.setData(arenaModel.arenaRankList, null);

        Text ButtonTxt = ButtonGain.transform.Find("Text").gameObject.GetComponent<Text>();
        ButtonTxt.text = "领取";

        // Three cases by server time: before the first season, after the current season ends, or
        // during it.
        if (TimeUtils.instance.serverTime < arenaModel.firstSeasonStartTime)
        {
            TextSeasonTime.text = "首赛季时间:" + TimeUtils.instance.getMonthDateHourByTimeStamp(arenaModel.firstSeasonStartTime)
                + "-" + TimeUtils.instance.getMonthDateHourByTimeStamp(arenaModel.firstSeasonEndTime);
            TextSeasonDesc.text = "首赛季即将开启，敬请期待";
            ButtonGain.interactable = false;
            enableLastSeasonInfo(false);
        }
        else if (TimeUtils.instance.serverTime > arenaModel.curSeasonEndTime)
        {
            TextSeasonTime.text = "下赛季时间:" + TimeUtils.instance.getMonthDateHourByTimeStamp(arenaModel.nextSeasonStartTime)
                + "-" + TimeUtils.instance.getMonthDateHourByTimeStamp(arenaModel.nextSeasonEndTime);
            TextSeasonDesc.text = "本赛季数据整理中,请在下赛季开始后领取本赛季对应奖励";
            ButtonGain.interactable = false;
            enableLastSeasonInfo(false);
        }
        else
        {
            TextSeasonTime.text = "本赛季时间:" + TimeUtils.instance.getMonthDateHourByTimeStamp(arenaModel.curSeasonStartTime)
                + "-" + TimeUtils.instance.getMonthDateHourByTimeStamp(arenaModel.curSeasonEndTime);
            // A running season that started with the first one has no previous season to claim.
            if (arenaModel.curSeasonStartTime == arenaModel.firstSeasonStartTime)
            {
                TextSeasonDesc.text = "首赛季火热进行中";
                ButtonGain.interactable = false;
                enableLastSeasonInfo(false);
            }
            else
            {
                TextSeasonDesc.text = string.Empty;
                ButtonGain.interactable = false;
                enableLastSeasonInfo(false);
                // Only this case loads the last-season rank, deferred to the next OnEnable.
                needLoadRank = true;
            }
        }
    }

    /// <summary>
    /// Runs on every activation and loads only if the latest refresh asked for it, so a refresh
    /// while active waits for the next activation.
    /// </summary>
    void OnEnable()
    {
        if (needLoadRank)
        {
            StartCoroutine(arenaModel.loadLastSeasonInfo(onLoadLastSeasonInfo));
        }
    }
    private void onLoadLastSeasonInfo(bool isSuc, int rank, bool hasGain)
    {
        if (!isSuc)
        {
            return;
        }
        refreshUserRank(rank, hasGain);
    }
    private void enableLastSeasonInfo(bool enable)
    {
        TextRank.gameObject.SetActive(enable);
        ImageIcon_1.gameObject.SetActive(enable);
        ImageIcon_2.gameObject.SetActive(enable);
        ImageIcon_3.gameObject.SetActive(enable);
        TextReward.gameObject.SetActive(enable);
        // Hiding also empties the reward slots by passing null to the list.
        if(!enable){
            rewardList.setData(null, null);
        }
    }

    private void refreshUserRank(int lastRank, bool hasGain)
    {
        this.lastRank = lastRank;
        // A rank of zero or less means no entry last season: only the description changes and the
        // last-season widgets stay hidden.
        if (lastRank <= 0)
        {
            TextSeasonDesc.text = "未参与上一赛季决斗";
        }
        else
        {
            enableLastSeasonInfo(true);
            TextRank.text = "上赛季排名：第" + lastRank + "名";
            // These override the icons enableLastSeasonInfo just showed, so at most one medal
            // remains: rank 2 shows only ImageIcon_2, rank 5 none.
            ImageIcon_1.gameObject.SetActive(1 == lastRank);
            ImageIcon_2.gameObject.SetActive(2 == lastRank);
            ImageIcon_3.gameObject.SetActive(3 == lastRank);
            rewardList.setData(arenaModel.getCurArenaRankRewardInfo(lastRank).rewardList, null);
            Text ButtonTxt = ButtonGain.transform.Find("Text").gameObject.GetComponent<Text>();
            // Claimable only while the load reports the reward unclaimed.
            ButtonGain.interactable = !hasGain;
            ButtonTxt.text = hasGain ? "已领取" : "领取";
        }
    }

    private void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }

    private void onButtonGainClick()
    {
        tmpCfgArenaRank = arenaModel.getCurArenaRankRewardInfo(lastRank);
        if (userModel.isPackNumEnough(tmpCfgArenaRank.rewards))
        {
            StartCoroutine(arenaModel.gainSeasonReward(onGainReward));
        }
        else
        {
            // onSureGain runs on confirmation and claims without checking space again.
            GameManager.instance.viewManager.showAlert("背包空间不足，奖励会被丢弃，确定继续领取?", onSureGain, null);
        }
    }
    private void onSureGain(System.Object sureParams)
    {
        StartCoroutine(arenaModel.gainSeasonReward(onGainReward));
    }

    private void onGainReward(bool isSuc, int rank)
    {
        if (!isSuc)
        {
            return;
        }
        else
        {
            bool mailAdd = false;
            // Adds the rewards captured in onButtonGainClick, not ones looked up again from the
            // returned rank.
            userModel.addPackContent(tmpCfgArenaRank.rewards, out mailAdd);
        }
        // Reached only on success, so a failed claim leaves the button clickable.
        ButtonGain.interactable = false;
    }
}
