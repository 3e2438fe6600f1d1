using System;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// The shop (PanelShop): the random shop bought with gold or diamonds, refreshed with
// diamonds once unlocked by level and on its own on time, and the discount shop with its time windows.
public class ShopTests
{
    const string OpenShop = "click UIMain/ButtonShop\nwait 1\n";
    const string DiscountTab = "click PanelShop/ToggleGold\nclick PanelShop/ToggleGold\nwait 1\n";
    // The diamonds are shown right at each buy (battle drops may add some in between).
    const string BuyBox = "show UIMain/Attri1\nclick PanelShop/BlackShopUI/ScrollGoodsView/Viewport/Content/ItemBlackShop/ButtonBuy\n"
        + "show PanelAlert\nclick PanelAlert/ButtonSure\nshow UIMain/Attri1\nwait 0.5\nshow\n";

    [Fact]
    public void BuyFromBothShopsAndRefreshOnceUnlocked()
    {
        using (var run = new GameRun())
        {
            string buyAll = "";
            for (int i = 1; i <= 6; i++)
                buyAll += "click PanelShop/ShopUI/ItemShop" + i + "/ButtonBuy\n";
            string output = run.Play(PaymentTests.NewRole + OpenShop + "show PanelShop\n" + buyAll + "wait 0.7\nshow\nwait 0.7\nshow\n"
                + DiscountTab + BuyBox);
            // Level 2 (refresh unlocks at 5): the list shows, the refresh does not.
            Assert.Contains("PanelShop/ShopUI/TextUnlock: 5级解锁黑市", output);
            Assert.DoesNotContain("TextRefreshGold", output);
            // No diamonds and little gold: each buy is refused with the code's own message.
            Assert.Contains("Tips(Clone)/Text: 钻石不足", output);
            Assert.Contains("Tips(Clone)/Text: 金币不足", output);
            Assert.Contains("PanelAlert/TextDesc: 确定使用100钻石购买史诗宝箱?", output);
            // The discount shop's time windows (CfgBlackShop): one ended, one not yet begun.
            Assert.Contains("ItemBlackShop(Clone)/TextName: 鉴定卷轴礼包", output);
            Assert.DoesNotContain("过期礼包", output);
            Assert.DoesNotContain("未来礼包", output);
            Assert.Contains("Tips(Clone)/Text: 钻石不足\n", output);

            // A diamond item of the saved list (cheap ones are priced in diamonds).
            Match item = Regex.Match(output, @"ItemShop(\d)/TextName: (\S+)\nPanelShop/ShopUI/ItemShop\1/TextPrice: x(\d\d)\n");
            Assert.True(item.Success, output);
            int price = int.Parse(item.Groups[3].Value);
            PaymentTests.EditSave(run.DataDir, "UserProfile", p => p["money"] = 300);
            output = run.Play(PaymentTests.Login + OpenShop
                + "click PanelShop/ShopUI/ItemShop" + item.Groups[1].Value + "/ImageShop\nwait 0.5\nshow PanelShopGood\n"
                + "show UIMain/Attri1\nclick PanelShopGood/ButtonUse\nclick PanelAlert/ButtonSure\nshow UIMain/Attri1\nwait 0.5\nshow\n"
                + DiscountTab + BuyBox);
            Assert.Contains("PanelShopGood/TextName: " + item.Groups[2].Value, output);
            Assert.Contains("Tips(Clone)/Text: 史诗宝箱 *1", output);
            int[] diamonds = PaymentTests.Diamonds(output);
            Assert.Equal(4, diamonds.Length);
            Assert.Equal(price, diamonds[0] - diamonds[1]);
            Assert.Equal(100, diamonds[2] - diamonds[3]);
            Assert.Equal(5, JsonNode.Parse(GameRun.SavedText(run.DataDir, "shops")).AsArray().Count);

            // Five hours away: offline gains lift the level past 5 and the list refreshes on its own.
            run.Server.TimeOffsetSeconds = 5 * 3600;
            long away = run.Server.ServerTime;
            output = run.Play(PaymentTests.Login + OpenShop + "show PanelShop/ShopUI\nshow UIMain/Attri1\n"
                + "click PanelShop/ShopUI/ButtonRefreshGold\nshow PanelShop/ShopUI/TextRefreshGold\nshow UIMain/Attri1\n"
                + "click PanelShop/ShopUI/ButtonRefreshGold\nshow PanelShop/ShopUI/TextRefreshGold\nshow UIMain/Attri1\n");
            Assert.DoesNotContain("TextUnlock", output);
            // The first refresh of the day is free, the next ones cost 10.
            Assert.Contains("PanelShop/ShopUI/TextRefreshGold: 0\n", output);
            Assert.Contains("PanelShop/ShopUI/TextRefreshGold: 10\n", output);
            diamonds = PaymentTests.Diamonds(output);
            Assert.Equal(3, diamonds.Length);
            Assert.Equal(diamonds[0], diamonds[1]);
            Assert.Equal(10, diamonds[1] - diamonds[2]);
            JsonObject profile = JsonNode.Parse(GameRun.SavedText(run.DataDir, "UserProfile")).AsObject();
            Assert.InRange((long)profile["lastAutoRefreshShopTime"], away, away + 60);
            Assert.Equal(2, (int)profile["shopRefreshByMoneyDailyNum"]);
            Assert.Equal(6, JsonNode.Parse(GameRun.SavedText(run.DataDir, "shops")).AsArray().Count);

            // In 2036, past the end of one window (2100000000) and in the next.
            run.Server.TimeOffsetSeconds = 2100000000 + 86400 - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            output = run.Play(PaymentTests.Login + OpenShop + DiscountTab + "show PanelShop/BlackShopUI\n");
            Assert.Contains("TextName: 史诗宝箱", output);
            Assert.Contains("TextName: 未来礼包", output);
            Assert.DoesNotContain("鉴定卷轴礼包", output);
        }
    }
}
