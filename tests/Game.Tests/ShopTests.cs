using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Job J21: the shop (PanelShop): the random shop bought with gold or diamonds, refreshed with
// diamonds once unlocked by level and on its own on time, and the discount shop.
public class ShopTests
{
    const string OpenShop = "click UIMain/ButtonShop\nwait 1\n";
    const string DiscountTab = "click PanelShop/ToggleGold\nclick PanelShop/ToggleGold\nwait 1\n";
    const string BuyBox = "click PanelShop/BlackShopUI/ScrollGoodsView/Viewport/Content/ItemBlackShop/ButtonBuy\nwait 0.3\nshow PanelAlert\nclick PanelAlert/ButtonSure\nwait 0.5\nshow\n";

    [Fact]
    public void BuyFromBothShopsAndRefreshOnceUnlocked()
    {
        using (var run = new GameRun())
        {
            run.Server.Config["cdKeys"]["SHOPTEST"] = new JsonObject { ["money"] = 300, ["packs"] = "", ["productId"] = "" };
            string buyAll = "";
            for (int i = 1; i <= 6; i++)
                buyAll += "click PanelShop/ShopUI/ItemShop" + i + "/ButtonBuy\n";
            string output = run.Play(GameRun.NewRole + OpenShop + "show PanelShop\n" + buyAll + "wait 0.7\nshow\nwait 0.7\nshow\n"
                + DiscountTab + BuyBox);
            // Level 2 (refresh unlocks at 5): the list shows, the refresh does not.
            Assert.Contains("PanelShop/ShopUI/TextUnlock: 5级解锁黑市", output);
            Assert.DoesNotContain("TextRefreshGold", output);
            // No diamonds and little gold: each buy is refused with the code's own message.
            Assert.Contains("Tips(Clone)/Text: 钻石不足", output);
            Assert.Contains("Tips(Clone)/Text: 金币不足", output);
            Assert.Contains("PanelAlert/TextDesc: 确定使用100钻石购买史诗宝箱?", output);
            Assert.Contains("Tips(Clone)/Text: 钻石不足\n", output);

            // A diamond item of the saved list (cheap ones are priced in diamonds).
            Match item = Regex.Match(output, @"ItemShop(\d)/TextName: (\S+)\nPanelShop/ShopUI/ItemShop\1/TextPrice: x(\d\d)\n");
            Assert.True(item.Success, output);
            int price = int.Parse(item.Groups[3].Value);
            string CdKey = "click UIMain/ButtonSetting\nclick PanelSetting/ButtonCDKey\ntype PanelCDKey/InputFieldCDKey SHOPTEST\nclick PanelCDKey/ButtonSure\nwait 3\nclick PanelCDKey/ButtonClose\n";
            output = run.Play(GameRun.Login + CdKey + OpenShop
                + "click PanelShop/ShopUI/ItemShop" + item.Groups[1].Value + "/ImageShop\nwait 0.5\nshow PanelShopGood\n"
                + "click PanelShopGood/ButtonUse\nwait 0.3\nclick PanelAlert/ButtonSure\nwait 0.5\nshow\n"
                + DiscountTab + BuyBox);
            Assert.Contains("PanelShopGood/TextName: " + item.Groups[2].Value, output);
            Assert.Contains("Tips(Clone)/Text: 史诗宝箱 *1", output);
            Assert.Contains("UIMain/Attri1/TextNum: " + (300 - price) + "\n", output);
            Assert.Contains("UIMain/Attri1/TextNum: " + (200 - price) + "\n", output);
            Assert.Equal(5, JsonNode.Parse(Saved(run, "shops")).AsArray().Count);

            // Five hours away: offline gains lift the level past 5 and the list refreshes on its own.
            run.Server.TimeOffsetSeconds = 5 * 3600;
            long away = run.Server.ServerTime;
            output = run.Play(GameRun.Login + OpenShop + "show PanelShop/ShopUI\n"
                + "click PanelShop/ShopUI/ButtonRefreshGold\nwait 0.5\nshow PanelShop/ShopUI/TextRefreshGold\nshow UIMain/Attri1\n"
                + "click PanelShop/ShopUI/ButtonRefreshGold\nwait 0.5\nshow PanelShop/ShopUI/TextRefreshGold\nshow UIMain/Attri1\n");
            Assert.DoesNotContain("TextUnlock", output);
            // The first refresh of the day is free, the next ones cost 10.
            Assert.Contains("PanelShop/ShopUI/TextRefreshGold: 0\n", output);
            Assert.Contains("PanelShop/ShopUI/TextRefreshGold: 10\n", output);
            Assert.Contains("UIMain/Attri1/TextNum: " + (190 - price) + "\n", output);
            JsonObject profile = JsonNode.Parse(Saved(run, "UserProfile")).AsObject();
            Assert.InRange((long)profile["lastAutoRefreshShopTime"], away, away + 60);
            Assert.Equal(2, (int)profile["shopRefreshByMoneyDailyNum"]);
            Assert.Equal(6, JsonNode.Parse(Saved(run, "shops")).AsArray().Count);
        }
    }

    static string Saved(GameRun run, string key)
    {
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(run.DataDir, "persistent/PlayerPrefs.json")));
        return (string)prefs[key][1];
    }
}
