using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("Battles")]
public class ArenaTests
{
    const string Open = "click UIMain/ButtonRank\nwait 2\n";
    const string Row1 = "PanelArenaPlayer/ScrollViewPlayer/Viewport/Content/ItemArenaPlayer";
    const string Tips = BossTests.Tips;
    const string Result = "wait 5\nshow PanelBossResult\nwait 5\nshow PanelBossResult\nwait 5\nshow PanelBossResult\n";

    /// <summary>Seconds to add to the server's clock to stand a given number of days into an arena season
    /// (weekly from 2017-10-01 09:00 local time, open 6.5 days).</summary>
    static long SeasonOffset(double days)
    {
        long first = new DateTimeOffset(new DateTime(2017, 10, 1, 9, 0, 0, DateTimeKind.Local)).ToUnixTimeSeconds();
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return first + (now - first) / 604800 * 604800 + (long)(days * 86400) - now;
    }

    /// <summary>The diamonds shown on the main screen, each time they were shown.</summary>
    static int[] Diamonds(string output)
    {
        return Regex.Matches(output, "UIMain/Attri1/TextNum: (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    /// <summary>A second game, on its own data folder, against the same server stand-in.</summary>
    static string PlayOther(GameRun run, string input)
    {
        return run.Play(input, Path.Combine(run.DataDir, "other"));
    }

    [Fact]
    public void TwoPlayersFightForRanksAndTheSeasonRewardFollows()
    {
        using (var run = new GameRun())
        {
            run.Server.TimeOffsetSeconds = SeasonOffset(2);
            // Hero uploads on the first login and holds rank 1; nothing to reset with all attempts left.
            string hero = run.Play(GameRun.NewRole + Open + "show PanelArenaPlayer\nclick PanelArenaPlayer/ButtonAdd\nwait 0.5\nshow PanelAlert\n"
                + "click PanelAlert/ButtonSure\n" + Tips);
            Assert.Contains("PanelArenaPlayer/TextMyRank: 我的排名：第1名", hero);
            Assert.Contains("PanelArenaPlayer/TextLeftNum: 剩余决斗次数：5/5", hero);
            Assert.Contains("PanelAlert/TextDesc: 确定使用100钻石重置决斗次数?", hero);
            Assert.Contains("Tips(Clone)/Text: 挑战次数满，无需重置", hero);

            // Rival, a second game at player level 20 with 100 diamonds, beats rank 1 and takes it, then buys back the
            // attempts and uploads its stronger self.
            PlayOther(run, GameRun.NewRole.Replace("Hero", "Rival"));
            string rival = PlayOther(run, GameRun.Login + BossTests.Redeem(run, "RIVAL", 100, "7,2,20")
                + Open + "show PanelArenaPlayer\nclick " + Row1 + "/ButtonBattle\nwait 2\nshow UIMain/AnotherPlayer\n" + Result
                + Open + "show PanelArenaPlayer\nshow UIMain/Attri1\nclick PanelArenaPlayer/ButtonAdd\nclick PanelAlert/ButtonSure\nwait 0.5\n"
                + "show PanelArenaPlayer/TextLeftNum\nshow UIMain/Attri1\nclick PanelArenaPlayer/ButtonUpdate\n" + Tips);
            Assert.Contains(Row1 + "/TextName: Hero", rival);
            Assert.Contains("PanelArenaPlayer/TextMyRank: 我的排名：第2名", rival);
            Assert.Contains("UIMain/AnotherPlayer/TextName: Hero", rival);
            Assert.Contains("PanelBossResult/TextMoney: 获得钻石：5", rival);
            Assert.Contains("PanelBossResult/TextCurRank: 当前排名: <color=green> 1</color>", rival);
            Assert.Contains("PanelBossResult/TextRankChange: (   1)", rival);
            Assert.Contains("PanelArenaPlayer/TextMyRank: 我的排名：第1名", rival);
            Assert.Contains("PanelArenaPlayer/TextLeftNum: 剩余决斗次数：4/5", rival);
            Assert.Contains("PanelArenaPlayer/TextLeftNum: 剩余决斗次数：5/5", rival);
            int[] diamonds = Diamonds(rival);
            Assert.Equal(100, diamonds[0] - diamonds[1]);
            Assert.Contains("Tips(Clone)/Text: 更新成功", rival);

            // Hero, now rank 2, loses to the stronger Rival: no rank change, and too few diamonds to buy attempts.
            hero = run.Play(GameRun.Login + Open + "show PanelArenaPlayer\nclick " + Row1 + "/ButtonBattle\n" + Result
                + Open + "click PanelArenaPlayer/ButtonAdd\nclick PanelAlert/ButtonSure\n" + Tips
                + "click PanelArenaPlayer/ButtonBattleLog\nwait 2\nshow PanelArenaBattleLog\nclick PanelArenaBattleLog/ButtonClose\n"
                + "click PanelArenaPlayer/ButtonRank\nwait 2\nshow PanelArenaRank\n");
            Assert.Contains("PanelArenaPlayer/TextMyRank: 我的排名：第2名", hero);
            Assert.Contains(Row1 + "/TextLevel: Lv.20", hero);
            Assert.Contains("PanelBossResult/TextRankChange: (无变更)", hero);
            Assert.Contains("PanelBossResult/TextCurRank: 当前排名: <color=green> 2</color>", hero);
            Assert.Contains("Tips(Clone)/Text: 钻石不足100", hero);
            Assert.Contains("PanelArenaBattleLog/ScrollViewLogList/Viewport/Content/ItemBattleLog/TextResult: 负", hero);
            Assert.Contains("PanelArenaBattleLog/ScrollViewLogList/Viewport/Content/ItemBattleLog(Clone)/TextRankChange: -1", hero);
            Assert.Contains("PanelArenaRank/Scroll View/Viewport/Content/ItemRankPlayer/TextName: Rival", hero);
            Assert.Contains("PanelArenaRank/Scroll View/Viewport/Content/ItemRankPlayer(Clone)/TextName: Hero", hero);

            // A week later (the hang-up reward kept small, to leave room in the bag): last season's rank 2 earns its
            // reward once.
            run.Server.TimeOffsetSeconds += 604800;
            run.Server.Config["notice"]["maxHangupTime"] = 60;
            hero = run.Play(GameRun.Login + Open + "click PanelArenaPlayer/ButtonRewardLog\nwait 2\nshow PanelArenaReward\nshow UIMain/Attri1\n"
                + "click PanelArenaReward/ButtonGain\nwait 2\nshow UIMain/Attri1\nclick PanelArenaReward/ButtonClose\n"
                + "click PanelArenaPlayer/ButtonRewardLog\nwait 2\nshow PanelArenaReward/ButtonGain\n");
            Assert.Contains("PanelArenaReward/TextRank: 上赛季排名：第2名", hero);
            Assert.Contains("PanelArenaReward/ItemRewardItem_1/TextNum: 300", hero);
            Assert.Contains("PanelArenaReward/ButtonGain/Text: 已领取", hero);
            diamonds = Diamonds(hero);
            Assert.InRange(diamonds[1] - diamonds[0], 300, 330);
        }
    }

    [Fact]
    public void SeasonBreakLevelLimitAndAWrongListSignature()
    {
        using (var run = new GameRun())
        {
            // The last 12 hours of a season week: no fights, no reward yet.
            run.Server.TimeOffsetSeconds = SeasonOffset(6.75);
            string output = run.Play(GameRun.NewRole + Open + "show PanelArenaPlayer\nclick PanelArenaPlayer/ButtonRefresh\n" + Tips
                + "click PanelArenaPlayer/ButtonRewardLog\nwait 2\nshow PanelArenaReward/TextSeasonDesc\n");
            Assert.Contains("PanelArenaPlayer/TextSeasonDesc: 本赛季数据整理中,赛季休战,下赛季开始开始时间:", output);
            Assert.Contains("PanelArenaPlayer/TextMyRank: 我的排名：整理中", output);
            Assert.DoesNotContain(Row1 + "/", output);
            Assert.Contains("Tips(Clone)/Text: 赛季未开启", output);
            Assert.Contains("PanelArenaReward/TextSeasonDesc: 本赛季数据整理中,请在下赛季开始后领取本赛季对应奖励", output);

            // In season, but below the configured player level.
            run.Server.TimeOffsetSeconds = SeasonOffset(1);
            run.Server.Config["notice"]["arenaUserLvLimit"] = 50;
            output = run.Play(GameRun.Login + "click UIMain/ButtonRank\n" + Tips);
            Assert.Contains("Tips(Clone)/Text: 您的玩家等级不足50级,请提高后再来挑战", output);
            Assert.DoesNotContain("PanelArenaPlayer/", output);

            // A list whose signature does not match is refused with the code's message.
            run.Server.Config["notice"]["arenaUserLvLimit"] = 1;
            run.Server.BadSigns.Add("arenalist");
            output = run.Play(GameRun.Login + "click UIMain/ButtonRank\n" + Tips);
            Assert.Contains("Tips(Clone)/Text: 竞技场刷新签名错误:", output);
            Assert.Contains("PanelArenaPlayer/TextMyRank: 我的排名：--", output);
        }
    }
}
