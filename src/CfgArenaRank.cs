/*
 * Links an arena rank band, from min_rank to max_rank, to a rewards string. The string is parsed
 * into reward objects on first read and cached. The band can also be formatted as display text and
 * written back to JSON.
 */
using LitJson;
using System.Collections.Generic;
public class CfgArenaRank : CfgManager.CfgJsonData
{
    public int min_rank;

    public int max_rank;

    public string rewards = string.Empty;

    public void fromJson(JsonData data)
    {
        this.min_rank = (int)data["min_rank"];
        this.max_rank = (int)data["max_rank"];
        this.rewards = (string)data["rewards"];
    }

    public JsonData toJsonData()
    {
        JsonData data = new JsonData();

        data["min_rank"] = this.min_rank;
        data["max_rank"] = this.max_rank;
        data["rewards"] = this.rewards;

        return data;
    }

    /// <summary>
    /// Bands are keyed by their lower rank, so two bands with the same min_rank get the same key.
    /// </summary>
    public int getIntKey()
    {
        return this.min_rank;
    }

    private List<CfgReward> _rewardList = null;

    public List<CfgReward> rewardList
    {
        get
        {
            if (null == this._rewardList)
            {
                // Parsed only once, so a later change to rewards does not reach the cached list.
                this._rewardList = CfgReward.getRewardList(this.rewards);
            }

            return this._rewardList;
        }
    }

    public string rank
    {
        get
        {
            // Min 3 and max 3 gives "3". Min 100 and max 0 gives "100+", because max 0 marks a
            // band with no top. Min 4 and max 10 gives "4-10".
            if (this.min_rank == this.max_rank)
            {
                return string.Empty + this.min_rank;
            }else if (this.max_rank == 0)
            {
                return this.min_rank + "+";
            }

            return this.min_rank + "-" + this.max_rank;
        }
    }
}
