/*
 * Clicks four main-screen buttons in turn, checks that each one raised the coming-soon tip, then
 * clicks the ad button.
 */
using Xunit;

public class MainButtonsTests
{
    [Fact]
    public void FreeBookBuffAndGiftSayComingSoonAndTheAdButtonIsHiddenByItsOwnCode()
    {
        using (var run = new GameRun())
        {
            string[] buttons = { "ButtonFree", "ButtonBook", "ButtonBuff", "ButtonGift" };
            string input = Steps.NewRole;
            foreach (string button in buttons)
                input += "wait 1.2\nclick UIMain/" + button + "\nwait 0.8\nshow\n";
            string output = run.Play(input + "click UIMain/ButtonAds\n");
            foreach (string button in buttons)
            {
                // Each button's output is cut from its own click line to the next "> click", so
                // each tip is checked in the stretch that its own click printed.
                string shown = output.Substring(output.IndexOf("> click UIMain/" + button));
                Assert.Contains("Tips(Clone)/Text: 敬请期待", shown.Substring(0, shown.IndexOf("> click", 2)));
            }
            // UnityAdsButton.Start hides its own button, so the rewarded ad panel is never reached.
            Assert.Contains("UnityHost.Click: ButtonAds is not active", output);
        }
    }
}
