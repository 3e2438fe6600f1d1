using Xunit;

// VIP (PanelVip): the daily diamonds once a day and the purchase bonus once a purchase,
// while the VIP runs on server time. (Buying is in PaymentTests.)
public class VipTests
{
    const string OpenVip = "click UIMain/ImageVip\nwait 1\nshow PanelVip/TextLeftTime\n";
    // The diamonds are shown right at each click (battle drops may add some in between).
    const string Claim = "show UIMain/Attri1\nclick PanelVip/ButtonBouns1\nshow UIMain/Attri1\nclick PanelVip/ButtonBouns2\nshow UIMain/Attri1\nwait 0.5\nshow\n";

    [Fact]
    public void ClaimDailyDiamondsAndBonusUntilTheVipEnds()
    {
        using (var run = new GameRun())
        {
            // No VIP: nothing to claim.
            string output = run.Play(PaymentTests.NewRole + OpenVip + Claim);
            Assert.Contains("PanelVip/TextLeftTime: 剩余0天", output);
            Assert.DoesNotContain("UIMain/TextVip", output);
            Assert.DoesNotContain("领取成功", output);
            Assert.Equal(new[] { 0, 0 }, Claimed(output));

            // A 30-day VIP bought now, as UserModel.buyVip saves it.
            long now = run.Server.ServerTime;
            PaymentTests.EditSave(run.DataDir, "UserProfile", p =>
            {
                p["vipStartTime"] = now;
                p["vipEndTime"] = now + 30 * 86400;
                p["vipBonusNum"] = 1;
            });
            output = run.Play(PaymentTests.Login + OpenVip + Claim + Claim + "click PanelVip/ButtonRight\nshow PanelVip\n");
            Assert.Contains("UIMain/TextVip: VIP", output);
            Assert.Contains("PanelVip/TextLeftTime: 剩余30天", output);
            Assert.Contains("vip每日奖励领取成功，获得50钻石", output);
            Assert.Contains("vip购买奖励领取成功，获得250钻石", output);
            // Each once: the second claims are refused (their buttons are off).
            Assert.Equal(new[] { 50, 250, 0, 0 }, Claimed(output));
            // The SVIP page: not bought.
            Assert.Contains("PanelVip/TextVip: SVIP", output);
            Assert.Contains("PanelVip/TextLeftTime: 剩余0天", output);

            // A day later: the daily diamonds again, the bonus not.
            run.Server.TimeOffsetSeconds = 86400;
            output = run.Play(PaymentTests.Login + OpenVip + Claim);
            Assert.Contains("PanelVip/TextLeftTime: 剩余29天", output);
            Assert.Contains("vip每日奖励领取成功，获得50钻石", output);
            Assert.DoesNotContain("vip购买奖励领取成功", output);
            Assert.Equal(new[] { 50, 0 }, Claimed(output));

            // After 31 days on the server's clock the VIP has ended.
            run.Server.TimeOffsetSeconds = 31 * 86400;
            output = run.Play(PaymentTests.Login + OpenVip + Claim);
            Assert.DoesNotContain("UIMain/TextVip", output);
            Assert.Contains("PanelVip/TextLeftTime: 剩余0天", output);
            Assert.DoesNotContain("领取成功", output);
            Assert.Equal(new[] { 0, 0 }, Claimed(output));
        }
    }

    /// <summary>The diamonds each claim brought.</summary>
    static int[] Claimed(string output)
    {
        int[] shown = PaymentTests.Diamonds(output);
        int[] claimed = new int[shown.Length / 3 * 2];
        for (int i = 0; i < claimed.Length; i++)
            claimed[i] = shown[i / 2 * 3 + i % 2 + 1] - shown[i / 2 * 3 + i % 2];
        return claimed;
    }
}
