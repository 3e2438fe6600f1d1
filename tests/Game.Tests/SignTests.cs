/*
 * Drives one role through three sign-in sessions at shifted server times, checking the tips, the
 * saved sign data and the diamond balance. The sessions run on the 27th with no diamonds, then the
 * same day with 300 diamonds, then on the 10th of the next month as a VIP. Each session logs in to
 * what the previous one saved, so they must run in this order.
 */
using System;
using System.Text.Json.Nodes;
using Xunit;

// Daily sign-in (PanelSign): today only up to the 25th, missed days filled up for diamonds,
// the 25-day reward once, VIPs rewarded twice, a new month starting over. Server time is set to
// chosen days.
public class SignTests
{
    /// <summary>
    /// Every session starts with this script to reach the sign panel from the main screen.
    /// </summary>
    const string OpenSign = "click UIMain/ButtonTeam\nwait 1\n";

    [Fact]
    public void SignFillUpAndTakeTheFullMonthReward()
    {
        using (var run = new GameRun())
        {
            DateTime now = DateTime.Now;
            // The 27th at noon of this month, moved a month on if that moment has passed, so the
            // offset set below is never negative.
            DateTime day27 = new DateTime(now.Year, now.Month, 27, 12, 0, 0, DateTimeKind.Local);
            if (day27 < now)
                day27 = day27.AddMonths(1);
            // The 10th of the month after the chosen 27th; a 27th in March gives the 10th of
            // April.
            DateTime day10 = new DateTime(day27.Year, day27.Month, 10, 12, 0, 0, DateTimeKind.Local).AddMonths(1);

            // The gap from the real clock to the 27th, so the server reports that day.
            run.Server.TimeOffsetSeconds = (long)(day27 - now).TotalSeconds;
            string output = run.Play(PaymentTests.NewRole + OpenSign + "click PanelSign/ButtonSign\nwait 0.5\nshow\n"
                + "click PanelSign/ButtonSignAll\nwait 0.5\nshow\nclick PanelSign/ButtonGainSignAllReward\nwait 0.5\nshow\n");
            // On the 27th the plain sign button is refused, and only filling up is offered.
            Assert.Contains("Tips(Clone)/Text: 25号之后无法签到,只能补签", output);
            // 25 days to fill at signMoney 10 each, and no diamonds.
            Assert.Contains("Tips(Clone)/Text: 钻石不足250", output);
            Assert.Contains("Tips(Clone)/Text: 签到次数不足25", output);

            // 300 diamonds covers the 250 the fill-up costs.
            PaymentTests.EditSave(run.DataDir, "UserProfile", p => p["money"] = 300);
            // The second fill-up click comes 8 s after the first, once the first has finished.
            output = run.Play(PaymentTests.Login + OpenSign
                + "click PanelSign/ButtonSignAll\nwait 8\nclick PanelSign/ButtonSignAll\nwait 0.5\nshow\n"
                + "click PanelSign/ButtonGainSignAllReward\nwait 0.5\nshow PanelRewards\nwait 3\nclick PanelSign/ButtonGainSignAllReward\nwait 0.5\nshow\n");
            // The second fill-up finds no day left to fill.
            Assert.Contains("Tips(Clone)/Text: 不需要补签", output);
            Assert.Contains("PanelRewards/ScrollViewReward", output);
            Assert.Contains("Tips(Clone)/Text: 已领取过满签", output);
            JsonArray signs = JsonNode.Parse(GameRun.SavedText(run.DataDir, "SignModel_SignData")).AsArray();
            // Twenty-six records, among them day 25 and an entry with id 100.
            Assert.Equal(26, signs.Count);
            Assert.Contains(signs, s => (int)s["id"] == 100);
            Assert.Contains(signs, s => (int)s["id"] == 25);
            int money = (int)PaymentTests.Profile(run.DataDir)["money"];
            // The diamond count on the main screen must match the saved profile.
            Assert.Contains("UIMain/Attri1/TextNum: " + money + "\n", output);
            Assert.True(money >= 50, "300 diamonds less 250 for the fill-up, plus what the days gave");

            // The 10th of the next month, as VIP: the month starts over; today signs, once, rewarded twice.
            long start = (long)(day10.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
            PaymentTests.EditSave(run.DataDir, "UserProfile", p =>
            {
                // The VIP window runs from an hour before noon on the 10th to 30 days after it, so
                // the 10th falls inside it.
                p["vipStartTime"] = start - 3600;
                p["vipEndTime"] = start + 30 * 86400;
            });
            run.Server.TimeOffsetSeconds = (long)(day10 - now).TotalSeconds;
            output = run.Play(PaymentTests.Login + OpenSign
                + "click PanelSign/ButtonSign\nwait 0.5\nshow PanelRewards\nwait 1\nclick PanelSign/ButtonSign\nwait 0.5\nshow\n"
                + "click PanelSign/ButtonGainSignAllReward\nwait 0.5\nshow\n");
            // A second sign on the same day is refused.
            Assert.Contains("Tips(Clone)/Text: 10号已签到", output);
            Assert.Contains("Tips(Clone)/Text: 签到次数不足25", output);
            // Only day 10 is saved, so the new month dropped the previous month's records.
            Assert.Equal("[{\"id\":10,\"value\":1}]", GameRun.SavedText(run.DataDir, "SignModel_SignData"));
            // Reward counts shown in the rewards panel; the VIP double reward shows as two lines.
            string[] rewards = Array.FindAll(output.Split('\n'), l => l.StartsWith("PanelRewards/") && l.Contains("/TextNum: "));
            Assert.Equal(2, rewards.Length);
            // The text after the colon, which is the count, must be the same on both lines.
            Assert.Equal(rewards[0].Substring(rewards[0].IndexOf(':')), rewards[1].Substring(rewards[1].IndexOf(':')));
        }
    }
}
