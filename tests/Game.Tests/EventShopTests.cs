using System.Text.Json.Nodes;
using Xunit;

/// <summary>Steps and the saved game (PlayerPrefs.json: key -> ["string", json]) for these tests.</summary>
static class Steps
{
    public static JsonNode Read(GameRun run, string key)
    {
        return JsonNode.Parse(GameRun.SavedText(run.DataDir, key));
    }

    /// <summary>The value saved for id in an id/value list (ActivityModel_*), 0 when absent.</summary>
    public static int IdValue(GameRun run, string key, int id)
    {
        foreach (JsonNode item in Read(run, key).AsArray())
            if ((int)item["id"] == id)
                return (int)item["value"];
        return 0;
    }

    /// <summary>Start and a new role, or Start with the saved role; the loading and login need
    /// real time, which runs short when several games run at once.</summary>
    public const string NewRole = "wait 40\nclick UILoading/ButtonStart\nwait 10\ntype UICreateRole/InputFieldName Hero\nclick UICreateRole/ButtonCreate\nwait 10\n";

    public const string Login = "wait 40\nclick UILoading/ButtonStart\nwait 10\n";

    /// <summary>Game time runs faster than real time during waits, so the game's clock gets ahead
    /// of the server's, and a CD key reply is only good for ten seconds: each time the game has
    /// fetched the server time, the server's clock is put 30 s ahead.</summary>
    public static void ServerClockAhead(GameRun run)
    {
        run.Server.Log = line =>
        {
            if (line.Contains("gettime"))
                run.Server.TimeOffsetSeconds += 30;
        };
    }

    public static string RedeemKey(string key)
    {
        return "click UIMain/ButtonSetting\nwait 0.3\nclick PanelSetting/ButtonCDKey\nwait 0.3\ntype PanelCDKey/InputFieldCDKey " + key + "\nclick PanelCDKey/ButtonSure\nwait 2\nclick PanelCDKey/ButtonClose\n";
    }
}

public class EventShopTests
{
    const string Items = "PanelActivity/ScrollViewListActivity/Viewport/Content/";

    // Items: 1 = buy 101 (50 diamonds, 3 times), 2 = buy 102 (100, twice),
    // 3 = exchange 201 (5 badges, 10 times), 4 = exchange 202 (3 gems, 5 times, box content).
    static string Gain(string item)
    {
        return "click " + Items + item + "/ButtonGain\nwait 0.2\nclick PanelAlert/ButtonSure\nwait 0.6\nshow\n";
    }

    [Fact]
    public void EventShopBuysWithDiamondsUpToItsLimitAndExchangesBattleDrops()
    {
        using (var run = new GameRun())
        {
            Steps.ServerClockAhead(run);
            run.Server.Config["cdKeys"]["EVENT200"] = new JsonObject { ["money"] = 200, ["packs"] = "", ["productId"] = "" };
            string output = run.Play(Steps.NewRole + Steps.RedeemKey("EVENT200")
                + "click UIMain/SubActivityUI/ButtonActivity\nwait 0.5\nshow PanelActivity\n"
                + "click " + Items + "ItemActivityGoods(Clone)#3/ImageGoods\nwait 0.3\nshow PanelPackOrBoxContent\nclick PanelPackOrBoxContent/ImageBg\n"
                + Gain("ItemActivityGoods(Clone)#2")
                + Gain("ItemActivityGoods") + Gain("ItemActivityGoods") + Gain("ItemActivityGoods") + Gain("ItemActivityGoods")
                + Gain("ItemActivityGoods(Clone)"));
            Assert.Contains("TextTips: 活动期间可购买特惠礼包；战斗掉落活动徽章，集齐可兑换奖励。", output);
            Assert.Matches("ItemActivityGoods\\(Clone\\)/TextExchangeNum: [0-4]/5活动徽章", output);
            Assert.Contains("PanelPackOrBoxContent/TextName: 宝箱兑换", output);
            Assert.Contains("PanelPackOrBoxContent/TextDesc: 3个活动宝石兑换随机宝石或卷轴和金币", output);
            Assert.Contains("Tips(Clone)/Text: 活动徽章不足5", output);
            Assert.Contains("Tips(Clone)/Text: 强化石 *20", output);
            Assert.Contains("Tips(Clone)/Text: 最多只可购买3次", output);
            Assert.Contains("Tips(Clone)/Text: 钻石不足100", output);
            Assert.Equal(3, Steps.IdValue(run, "ActivityModel_BuyNum", 101));
            Assert.Equal(0, Steps.IdValue(run, "ActivityModel_BuyNum", 102));
            Assert.Equal(0, Steps.IdValue(run, "ActivityModel_ExchangeNum", 201));

            // Twelve hours away: the hang-up reward drops event items; six exchanges of a five-times good.
            run.Server.TimeOffsetSeconds += 12 * 3600;
            string gem = "ItemActivityGoods(Clone)#3";
            output = run.Play(Steps.Login + "show PanelHangUpReward\nclick UIMain/SubActivityUI/ButtonActivity\nwait 0.5\n"
                + Gain("ItemActivityGoods(Clone)#2") + Gain(gem) + Gain(gem) + Gain(gem) + Gain(gem) + Gain(gem) + Gain(gem));
            Assert.Matches("PanelHangUpReward/TextOthers: (.|\n)*活动徽章\\*[1-9]", output);
            Assert.Contains("Tips(Clone)/Text: 最多只可兑换5次", output);
            Assert.Equal(1, Steps.IdValue(run, "ActivityModel_ExchangeNum", 201));
            Assert.Equal(5, Steps.IdValue(run, "ActivityModel_ExchangeNum", 202));
        }
    }

    [Fact]
    public void EventBeforeItsStartRefusesUntilTheGameClockReachesItAndAfterItsEndIsHidden()
    {
        using (var run = new GameRun())
        {
            // Announced but starting a minute from now: shown, refused, then open on the game's clock.
            JsonNode activity = run.Server.Config["notice"]["sysActivity"];
            activity["startTime"] = run.Server.ServerTime + 60;
            string output = run.Play(Steps.NewRole + "click UIMain/SubActivityUI/ButtonActivity\nwait 0.5\n"
                + Gain("ItemActivityGoods") + Gain("ItemActivityGoods(Clone)#2") + "wait 80\n" + Gain("ItemActivityGoods(Clone)"));
            Assert.Contains("PanelActivity/TextTime: 活动时间:", output);
            Assert.Equal(2, output.Split("Tips(Clone)/Text: 活动未开启或已过期").Length - 1);
            Assert.Contains("Tips(Clone)/Text: 钻石不足100", output);
            Assert.Equal(0, Steps.IdValue(run, "ActivityModel_BuyNum", 101));

            activity["startTime"] = 1500000000;
            activity["endTime"] = 1600000000;
            output = run.Play(Steps.Login + "click UIMain/SubActivityUI/ButtonActivity\nwait 0.5\nshow\n");
            Assert.Contains("UIMain/TextName: Hero", output);
            Assert.DoesNotContain("PanelActivity/", output);
        }
    }
}
