using System.Text.Json.Nodes;
using Xunit;

public class CdKeyTests
{
    static string Redeem(string key)
    {
        // Each redemption ends with a bare show, so the tips it raised are printed before the next
        // key is typed.
        return "type PanelCDKey/InputFieldCDKey " + key + "\nclick PanelCDKey/ButtonSure\nwait 1\nshow\n";
    }

    /// <summary>
    /// Returns the count of the first entry whose idName field equals id, or 0 when no entry
    /// matches.
    /// </summary>
    static int Count(JsonNode list, string idName, int id)
    {
        foreach (JsonNode item in list.AsArray())
            if ((int)item[idName] == id)
                return (int)item["count"];
        return 0;
    }

    [Fact]
    public void CdKeysGrantDiamondsPackContentsAndVipOnceAndTheServerNamesBadKeys()
    {
        using (var run = new GameRun())
        {
            Steps.ServerClockAhead(run);
            // The shipped keys give no paid product; this server's own key goes through PanelCDKey's product branch.
            run.Server.Config["cdKeys"]["VIP30"] = new JsonObject { ["money"] = 0, ["packs"] = "", ["productId"] = "vip1001" };
            string output = run.Play(Steps.NewRole + "click UIMain/ButtonSetting\nwait 0.3\nclick PanelSetting/ButtonCDKey\nwait 0.3\n"
                + Redeem("WELCOME") + Redeem("PETPACK") + Redeem("VIP30") + Redeem("WELCOME") + Redeem("NOSUCHKEY"));
            Assert.Contains("Tips(Clone)/Text: 兑换码已使用", output);
            Assert.Contains("Tips(Clone)/Text: 兑换码不存在", output);
            Assert.Contains("UIMain/TextVip: VIP", output);
            JsonNode profile = Steps.Read(run, "UserProfile");
            Assert.True((int)profile["money"] >= 100);
            Assert.Equal(3, run.Server.State.UsedCdKeys.Count);
            // Asking for 29 rather than 30 days leaves a day of slack between redemption and this
            // check.
            Assert.True((long)profile["vipEndTime"] > run.Server.ServerTime + 29 * 86400);
            JsonNode goods = Steps.Read(run, "goods");
            Assert.True(Count(goods, "cfgGoodId", 90900) >= 2);
            Assert.Equal(1, Count(goods, "cfgGoodId", 100002));
            Assert.Equal(10, Count(Steps.Read(run, "petFragments"), "cfgPetId", 1));
            Assert.Equal(1, Count(Steps.Read(run, "RuneModel_RuneData"), "cfgRuneId", 3));
        }
    }

    [Fact]
    public void CdKeyReplyWithAWrongSignatureOrOlderThanTenSecondsGrantsNothing()
    {
        using (var run = new GameRun())
        {
            // Only the first getCDKeyGift reply gets a wrong signature; the Log hook below clears
            // it.
            run.Server.BadSigns.Add("getCDKeyGift");
            // After the first reply the signature is right again, but the server's clock is set a
            // minute behind the game's, so the next reply is too old.
            run.Server.Log = line =>
            {
                if (line.Contains("getCDKeyGift"))
                {
                    run.Server.BadSigns.Clear();
                    run.Server.TimeOffsetSeconds = -60;
                }
            };
            string output = run.Play(Steps.NewRole + "click UIMain/ButtonSetting\nwait 0.3\nclick PanelSetting/ButtonCDKey\nwait 0.3\n"
                + Redeem("WELCOME") + Redeem("PETPACK"));
            Assert.Contains("Tips(Clone)/Text: ?\n", output);
            Assert.Contains("Tips(Clone)/Text: ??\n", output);
            Assert.True((int)Steps.Read(run, "UserProfile")["money"] < 100);
            Assert.Equal(0, Count(Steps.Read(run, "petFragments"), "cfgPetId", 1));
            // The server records both keys as used, although the game credited neither of them.
            Assert.Equal(2, run.Server.State.UsedCdKeys.Count);
        }
    }
}
