using Xunit;

[Collection("Battles")]
public class SecretTests
{
    const string Row1 = "PanelSecret/ScrollLevelView/Viewport/Content/ItemSecretLevel";
    const string Row2 = "PanelSecret/ScrollLevelView/Viewport/Content/ItemSecretLevel(Clone)";
    const string Stone = "click UIMain/ButtonScene\nwait 1\nclick PanelSecretSelect/ButtonStone\nwait 1\n";

    [Fact]
    public void OpenAtTheirLevelChallengeWinAndSweepByDifficulty()
    {
        using (var run = new GameRun())
        {
            // Below the opening level the code says where it opens.
            string output = run.Play(GameRun.NewRole + "click UIMain/ButtonScene\nwait 1\nclick PanelSecretSelect/ButtonStone\n" + BossTests.Tips);
            Assert.Contains("Tips(Clone)/Text: 3关开启秘境挑战", output);

            output = run.Play(GameRun.Login + Redeem(run, "SECRET", "7,1,8|7,2,20") + "click UIMain/ButtonScene\nwait 1\nclick PanelSecretSelect/ButtonRune\nwait 1\nshow PanelSecret\n"
                + "click PanelSecret/ButtonClose\n" + Stone + "show PanelSecret\n"
                + "click " + Row1 + "/ButtonBattle\nwait 2\nshow UIMain/Boss\nwait 30\nshow PanelBossResult\nshow PanelSecret\n"
                + "click PanelSecret/ToggleDifficulty_2\nwait 0.5\nshow PanelSecret\nclick " + Row1 + "/ButtonGain\n" + BossTests.Tips
                + "click PanelSecret/ToggleDifficulty_1\nwait 0.5\nclick PanelBossResult/ButtonClose\nclick " + Row1 + "/ButtonGain\nwait 0.5\nshow PanelBossResult\nshow " + Row1 + "\n");
            // At game level 8: rune level 3 (opens at 5) but not 4 (10); stone levels 1 and 2, 2 locked behind 1.
            Assert.Contains(Row1 + "/TextName: 符文祭坛", output);
            Assert.DoesNotContain("远古祭坛", output);
            Assert.Contains(Row1 + "/TextName: 宝石矿洞", output);
            Assert.Contains(Row1 + "/TextNum: 免费次数: 3", output);
            Assert.Contains(Row2 + "/TextLock: 通过【宝石矿洞】普通难度", output);
            // The won challenge: the boss, the difficulty's exp and gold, one attempt used, the boss shown, level 2 open.
            Assert.Contains("UIMain/Boss/TextName: 矿洞守卫", output);
            Assert.Contains("PanelBossResult/TextExp: 经 验:  60(+", output);
            Assert.Contains("PanelBossResult/TextGold: 金 币:  400(+", output);
            Assert.Contains(Row1 + "/TextNum: 免费次数: 2", output);
            Assert.Contains(Row1 + "/TextHP: 血量：1300", output);
            // Difficulty 2: open on level 1 but not cleared, so no sweep; locked on level 2.
            Assert.Contains(Row2 + "/TextLock: 通过当前关卡【普通】难度", output);
            Assert.Contains("Tips(Clone)/Text: 通关之后才能扫荡", output);
            // Back on difficulty 1 the sweep gives the rewards at once.
            Assert.Contains(Row1 + "/TextNum: 免费次数: 1", output);
            Assert.Contains("\"maxCompleteDifficultyValue\":1", GameRun.SavedText(run.DataDir, "SecretModel_Level"));
        }
    }

    [Fact]
    public void ExtraAttemptsCostRisingDiamondsAndANewDayResetsThem()
    {
        using (var run = new GameRun())
        {
            run.Play(GameRun.NewRole);
            string output = run.Play(GameRun.Login + BossTests.Redeem(run, "GEMS", 15, "7,1,8|7,2,20") + Stone
                + "click " + Row1 + "/ButtonBattle\nwait 30\nclick PanelBossResult/ButtonClose\n"
                + "click " + Row1 + "/ButtonGain\nwait 0.5\nclick " + Row1 + "/ButtonGain\nwait 0.5\nshow " + Row1 + "\n"
                + "click " + Row1 + "/ButtonGain\nwait 0.5\nshow PanelAlert\nclick PanelAlert/ButtonSure\nwait 0.5\nshow UIMain/Attri1\n"
                + "click " + Row1 + "/ButtonBattle\nwait 0.5\nshow PanelAlert\nclick PanelAlert/ButtonSure\n" + BossTests.Tips);
            Assert.Contains(Row1 + "/TextNum: 免费次数: 0", output);
            // The first extra attempt costs 10 diamonds, the next 20; with 5 left the code refuses.
            Assert.Contains("PanelAlert/TextDesc: 扫荡剩余次数不足，是否消耗10钻石直接扫荡一次?", output);
            Assert.Contains("UIMain/Attri1/TextNum: 5", output);
            Assert.Contains("PanelAlert/TextDesc: 挑战剩余次数不足，是否消耗20钻石直接挑战一次?", output);
            Assert.Contains("Tips(Clone)/Text: 钻石不足", output);
            Assert.Contains("\"todayNum\":4", GameRun.SavedText(run.DataDir, "SecretModel_Level"));
            Assert.Equal("[{\"id\":1,\"value\":1}]", GameRun.SavedText(run.DataDir, "SecretModel_BuyNum"));

            // The next day on server time: three free attempts again and the bought ones forgotten.
            run.Server.TimeOffsetSeconds = 86400;
            output = run.Play(GameRun.Login + Stone + "show " + Row1 + "\n");
            Assert.Contains(Row1 + "/TextNum: 免费次数: 3", output);
            Assert.Equal("[]", GameRun.SavedText(run.DataDir, "SecretModel_BuyNum"));
        }
    }

    static string Redeem(GameRun run, string code, string packs)
    {
        return BossTests.Redeem(run, code, 0, packs);
    }
}
