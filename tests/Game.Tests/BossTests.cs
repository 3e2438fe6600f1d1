using System.Text.Json.Nodes;
using Xunit;

[Collection("Battles")]
public class BossTests
{
    /// <summary>Settings → CD key: redeems a key the test adds to the server stand-in. Packs of type 7 are the game's
    /// own level jumps (7,1,n game level; 7,2,n player level). Given right after GameRun.Login: the reply is checked
    /// against the game's clock, which runs ahead of the server's while game time runs fast, by at most 10 seconds.</summary>
    public static string Redeem(GameRun run, string code, int money, string packs)
    {
        run.Server.Config["cdKeys"][code] = new JsonObject { ["money"] = money, ["packs"] = packs, ["productId"] = "" };
        return "click UIMain/ButtonSetting\nclick PanelSetting/ButtonCDKey\ntype PanelCDKey/InputFieldCDKey " + code
            + "\nclick PanelCDKey/ButtonSure\nwait 1\nclick PanelCDKey/ButtonClose\n";
    }

    /// <summary>Tips queue up and each shows for a second: the screen is shown a few times.</summary>
    public const string Tips = "wait 0.4\nshow\nwait 0.4\nshow\nwait 0.4\nshow\nwait 0.4\nshow\nwait 0.4\nshow\n";

    /// <summary>A value of the saved game's UserProfile (PlayerPrefs.json, as the game writes it).</summary>
    public static string Profile(string dataDir, string field)
    {
        return JsonNode.Parse(GameRun.SavedText(dataDir, "UserProfile"))[field].ToJsonString();
    }

    // A thief round can hold the boss button hidden for a while: the click is tried twice.
    const string ChallengeBoss = "click UIMain/UINormal/Button\nwait 2\nshow UIMain/Boss\nwait 4\nshow PanelBossResult\n"
        + "click UIMain/UINormal/Button\nwait 2\nshow UIMain/Boss\nwait 4\nshow PanelBossResult\nwait 6\nshow PanelBossResult\n";

    [Fact]
    public void TheBossLostInTimeFallsBackAndTheBossWonMovesOn()
    {
        using (var run = new GameRun())
        {
            // Level 4 with a strong hero: the next win reaches boss level 5 and turns the boss button on.
            run.Server.Config["notice"]["bossLimitTime"] = 2;
            run.Play(GameRun.NewRole);
            string lost = run.Play(GameRun.Login + Redeem(run, "BOSS", 0, "7,1,4|7,2,10") + "wait 20\n" + ChallengeBoss);
            // Out of time: nothing won, and the battle stays at level 4 with the boss still to beat.
            Assert.Contains("PanelBossResult/TextExp: 经 验:  0(+0)", lost);
            Assert.Equal("4", Profile(run.DataDir, "gameLv"));
            Assert.Equal("1", Profile(run.DataDir, "canChallengeBoss"));

            // With the configured 30 seconds the boss falls: its exp and gold, and the levels after it.
            run.Server.Config["notice"]["bossLimitTime"] = 30;
            string won = run.Play(GameRun.Login + ChallengeBoss + "wait 10\n");
            Assert.Contains("UIMain/Boss/TextName: 哥布林王", lost + won);
            Assert.Contains("PanelBossResult/TextExp: 经 验:  35(+", won);
            Assert.Contains("PanelBossResult/TextGold: 金 币:  70(+", won);
            Assert.True(int.Parse(Profile(run.DataDir, "gameLv")) >= 6);
            Assert.Equal("0", Profile(run.DataDir, "canChallengeBoss"));
        }
    }
}
