/*
 * Checks the daily share reward by reading the diamond count before and after the text and image
 * shares. A second run one server day later gives the reward again.
 */
using Xunit;

public class ShareTests
{
    const string Share = "click UIMain/ButtonShare\nwait 0.3\nshow UIMain/Attri1\nclick PanelShare/ButtonShareText\nclick PanelShare/ButtonShareImage\nclick PanelShare/ButtonShareImage\nwait 0.2\nshow UIMain/Attri1\n";

    /// <summary>
    /// Takes the first two diamond counts shown, one before the shares and one after them in Share,
    /// and throws if fewer than two were shown.
    /// </summary>
    static int[] Diamonds(string output)
    {
        var shown = System.Text.RegularExpressions.Regex.Matches(output, "UIMain/Attri1/TextNum: (\\d+)");
        return new int[] { int.Parse(shown[0].Groups[1].Value), int.Parse(shown[1].Groups[1].Value) };
    }

    [Fact]
    public void ShareRewardsDiamondsOnceADayAndNothingWhenTheShareFails()
    {
        using (var run = new GameRun())
        {
            // Nothing to share for the link: the share service answers a failure.
            run.Server.Config["notice"]["shareUrl"] = "";
            run.Server.Config["notice"]["shareIconUrl"] = "";
            string output = run.Play(Steps.NewRole + Share);
            // With the link config empty one share fails and a later click succeeds.
            Assert.Contains("ShareSDK share to WeChatMoments: Fail", output);
            Assert.Contains("ShareSDK share to WeChatMoments: Success", output);
            int[] diamonds = Diamonds(output);
            // Exactly 100 diamonds arrive, despite the failed attempt.
            Assert.Equal(100, diamonds[1] - diamonds[0]);
            Assert.Equal(1, (int)Steps.Read(run, "UserProfile")["hasShared"]);
            Assert.Contains(run.Server.State.ErrorLogs, log => log["msg"].StartsWith("ShareSDK fail! error code = 1"));

            run.Server.TimeOffsetSeconds = 86400;
            diamonds = Diamonds(run.Play(Steps.Login + Share));
            Assert.Equal(100, diamonds[1] - diamonds[0]);
        }
    }
}
