using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Paying (the shop's charge tab, VIP buy, packs): the payment SDK stand-in answers unpaid from the
// start; only PaidPurchasesCreditWhatTheGameSells sets it to pay, in this process.
public class PaymentTests
{
    /// <summary>GameRun.NewRole and Login with longer waits: many games loading at once (the tests
    /// run in parallel) take longer than its 15 s of game time, which runs ~10x fast.</summary>
    internal const string NewRole = "wait 40\nclick UILoading/ButtonStart\nwait 10\ntype UICreateRole/InputFieldName Hero\nclick UICreateRole/ButtonCreate\nwait 15\n";
    internal const string Login = "wait 40\nclick UILoading/ButtonStart\nwait 15\n";
    const string ChargeTab = "click UIMain/ButtonShop\nwait 1\nclick PanelShop/ToggleCharge\nclick PanelShop/ToggleCharge\nwait 1\n";
    const string Look = "wait 0.6\nshow\n";
    const string PackTab = "click UIMain/ButtonTeam\nwait 1\nclick PanelSign/ButtonShopLimit\nwait 1\n";

    [Fact]
    public void FromTheStartEveryPurchaseIsAnsweredUnpaidAndCreditsNothing()
    {
        using (var run = new GameRun())
        {
            string output = run.Play(NewRole + ChargeTab
                + "click PanelShop/ChargeUI/ItemCharge2/ButtonBuy\nwait 2\nclick PanelShop/ButtonClose\n"
                + "click UIMain/ImageVip\nwait 1\nclick PanelVip/ButtonBuy\nwait 1\nclick PanelVip/ButtonClose\n"
                + PackTab + "click PanelSign/UINewPackActivity/ButtonBuy_1\nwait 1\n"
                + "click PanelSign/ButtonFirst\nwait 1\nclick PanelSign/UINewUserActivity/ButtonGain\nshow\n");
            Assert.Contains("\"productId\":\"shop1002\"", output);
            Assert.Contains("\"productId\":\"vip1001\"", output);
            Assert.Contains("\"productId\":\"900001\"", output);
            Assert.Equal(3, Count(output, "支付失败:"));
            Assert.Contains("ButtonGain is not active", output);
            Assert.DoesNotContain("充值成功", output);
            Assert.DoesNotContain("UIMain/TextVip", output);
            JsonObject profile = Profile(run.DataDir);
            Assert.InRange((int)profile["money"], 0, 200);
            Assert.Equal(0, (int)profile["totalPay"]);
            Assert.Equal(0, (int)profile["chargeTimes"]);
            Assert.Equal("[]", GameRun.SavedText(run.DataDir, "charges"));
        }
    }

    [Fact]
    public void PaidPurchasesCreditWhatTheGameSells()
    {
        using (var run = new GameRun())
        {
            string output = PlayInProcess(run, NewRole + ChargeTab
                + "click PanelShop/ChargeUI/ItemCharge2/ButtonBuy\n" + Look
                + "click PanelShop/ChargeUI/ItemCharge2/ButtonBuy\n" + Look + "click PanelShop/ButtonClose\n"
                + "click UIMain/ImageVip\nwait 1\nclick PanelVip/ButtonBuy\n" + Look + "click PanelVip/ButtonBuy\n" + Look
                + "click PanelVip/ButtonRight\nclick PanelVip/ButtonBuy\n" + Look + "click PanelVip/ButtonLeft\nshow PanelVip/TextLeftTime\nclick PanelVip/ButtonClose\n"
                + PackTab + "click PanelSign/UINewPackActivity/ButtonBuy_1\n" + Look + "click PanelSign/UINewPackActivity/ButtonBuy_1\n" + Look
                + "click PanelSign/UINewPackActivity/ButtonBuy_2\n" + Look
                + "click PanelSign/ButtonFirst\nwait 1\nclick PanelSign/UINewUserActivity/ButtonGain\nwait 2\n");

            // Charge 2 is 300 diamonds + 30 bonus; the first purchase of an id adds its 300 again.
            Assert.Contains("充值成功，获得630钻石", output);
            Assert.Contains("充值成功，获得330钻石", output);
            // VIP adds 30 days to a running VIP; SVIP then runs first and VIP keeps its 60 days after it.
            Assert.Contains("vip购买成功,剩余30天", output);
            Assert.Contains("vip购买成功,剩余60天", output);
            Assert.Contains("svip购买成功,剩余365天", output);
            Assert.Contains("PanelVip/TextLeftTime: 剩余60天", output);
            // Pack 1: 30 more VIP days and 680 diamonds, doubled the first time; only once.
            Assert.Contains("获得vip成功,剩余90天", output);
            Assert.Contains("充值成功，获得1360钻石", output);
            Assert.Contains("仅限一次，您已购买过", output);
            // Pack 2: 3280 diamonds and PACK2_CONTENT, which holds 1000000 gold.
            Assert.Contains("充值成功，获得3280钻石", output);
            Assert.DoesNotContain("Exception", output);

            JsonObject profile = Profile(run.DataDir);
            // 630 + 330 + 1360 + 3280, and what battle drops brought (a few tens at most).
            Assert.InRange((int)profile["money"], 5600, 5800);
            Assert.Equal(1, (int)profile["firstChargeRewardNum"]);
            Assert.True((int)profile["gold"] > 1000000 + 100000);
            Assert.True((long)profile["vipStartTime"] == (long)profile["sVipEndTime"]);
            // The VIP time left when SVIP was bought (60 days less the seconds gone), plus pack 1's 30 days.
            Assert.InRange((long)profile["vipEndTime"] - (long)profile["vipStartTime"], 90 * 86400 - 10, 90 * 86400);
            JsonArray charges = JsonNode.Parse(GameRun.SavedText(run.DataDir, "charges")).AsArray();
            Assert.Equal(3, charges.Count);
            Assert.Contains(charges, c => (int)c["id"] == 2 && (int)c["value"] == 2);
            Assert.Contains(charges, c => (int)c["id"] == 900001 && (int)c["value"] == 1);
            Assert.Contains(charges, c => (int)c["id"] == 900002 && (int)c["value"] == 1);
            // The first payment and the total paid grant the pets whose condition they meet.
            Assert.Contains("\"cfgPetId\":4", GameRun.SavedText(run.DataDir, "pets"));
        }
    }

    /// <summary>The start example in this process (so the stand-in set here answers paid), on run's
    /// server and data folder.</summary>
    static string PlayInProcess(GameRun run, string input)
    {
        string[] names = { "UNITY_DATA_DIR", "GAME_SERVER_URL", "GAME_API_URL", "GAME_CDN_URL", "GAME_LOG_URL" };
        string[] values = { run.DataDir, run.Server.ApiUrl, run.Server.ApiUrl, run.Server.CdnUrl, run.Server.LogUrl };
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        var output = new StringWriter();
        try
        {
            for (int i = 0; i < names.Length; i++)
                Environment.SetEnvironmentVariable(names[i], values[i]);
            XDAndroidSdk.Paid = true;
            Console.SetIn(new StringReader(input));
            Console.SetOut(TextWriter.Synchronized(output));
            Program.Main(new string[0]);
        }
        finally
        {
            XDAndroidSdk.Paid = false;
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            foreach (string name in names)
                Environment.SetEnvironmentVariable(name, null);
        }
        return output.ToString();
    }

    static int Count(string text, string part)
    {
        int n = 0;
        for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
            n++;
        return n;
    }

    /// <summary>The diamonds each "show UIMain/Attri1" printed.</summary>
    internal static int[] Diamonds(string output)
    {
        MatchCollection shown = Regex.Matches(output, @"(?m)^UIMain/Attri1/TextNum: (\d+)$");
        int[] diamonds = new int[shown.Count];
        for (int i = 0; i < diamonds.Length; i++)
            diamonds[i] = int.Parse(shown[i].Groups[1].Value);
        return diamonds;
    }

    internal static JsonObject Profile(string dataDir)
    {
        return JsonNode.Parse(GameRun.SavedText(dataDir, "UserProfile")).AsObject();
    }

    /// <summary>Changes the saved game between two runs: key's JSON text, edited. (CD keys can't
    /// be used in tests: their answer must come within 10 s of the game's clock, which runs ~10x
    /// fast in the start example.)</summary>
    internal static void EditSave(string dataDir, string key, Action<JsonNode> edit)
    {
        JsonNode value = JsonNode.Parse(GameRun.SavedText(dataDir, key));
        edit(value);
        GameRun.SetSavedText(dataDir, key, value.ToJsonString());
    }
}
