using System.Text.RegularExpressions;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// Escape raises the quit alert, and its Sure button confirms, so the run ends through the
    /// game's own quit path.
    /// </summary>
    const string Quit = "key Escape\nwait 1\nclick PanelAlert/ButtonSure\nwait 1\n";

    [Fact]
    public void CreateRolePlayQuitAndContinueWithTheHangUpReward()
    {
        using (var run = new GameRun())
        {
            // The first Create click has an empty name and must raise the empty-name tip before
            // the name is typed. The 60 s wait gives the level battle time to move TextCurLv to 2
            // or more.
            string first = run.Play("wait 15\nclick UILoading/ButtonStart\nwait 5\nclick UICreateRole/ButtonCreate\nwait 1\nshow Tips(Clone)\n"
                + "type UICreateRole/InputFieldName Hero\nclick UICreateRole/ButtonCreate\nwait 3\nshow UIMain/TextLv\nshow PanelNotice\n"
                + "wait 60\nshow UIMain/TextLv\nshow UIMain/UINormal/TextCurLv\nshow UIMain/Attri2\nclick UIMain/ButtonAutoSkill\nwait 1\nshow Tips(Clone)\n" + Quit);
            Assert.Contains("Tips(Clone)/Text: 名字不能为空", first);
            Assert.Contains("UIMain/TextLv: 0转1级", first);
            Assert.Contains("PanelNotice/ScrollView/Viewport/Content/TextDesc: 【本机测试服公告】", first);
            Assert.Matches(new Regex("UIMain/UINormal/TextCurLv: [2-9]"), first);
            Assert.Matches(new Regex("UIMain/Attri2/TextNum: [1-9]"), first);
            // ButtonAutoSkill on a role without VIP only shows the needs-VIP tip.
            Assert.Contains("Tips(Clone)/Text: 需要开通vip", first);

            // The same day: the same role, no notice.
            string second = run.Play(GameRun.Login + "show UIMain/TextName\nshow PanelNotice\n" + Quit);
            Assert.Contains("UIMain/TextName: Hero", second);
            Assert.DoesNotContain("PanelNotice/", second);

            // Three days away: the hang-up reward is capped at maxHangupTime, and a new day shows the notice.
            run.Server.TimeOffsetSeconds = 3 * 86400;
            string third = run.Play(GameRun.Login + "show PanelHangUpReward\nshow PanelNotice\n");
            Assert.Contains("PanelHangUpReward/TextDesc: 经过24小时", third);
            Assert.Contains("PanelHangUpReward/TextGold: 金币*", third);
            Assert.Contains("PanelNotice/ScrollView/Viewport/Content/TextDesc: ", third);
        }
    }

    [Fact]
    public void DeleteTheSaveAndTheNextStartAsksForANewRole()
    {
        using (var run = new GameRun())
        {
            run.Play(GameRun.NewRole + Quit);
            // ButtonDel with its alert confirmed clears the saved role, so Start leads to role
            // creation again, this time under a new name.
            string output = run.Play("wait 15\nclick UILoading/ButtonDel\nwait 1\nshow PanelAlert\nclick PanelAlert/ButtonSure\nwait 1\n"
                + "click UILoading/ButtonStart\nwait 5\ntype UICreateRole/InputFieldName Second\nclick UICreateRole/ButtonCreate\nwait 3\nshow UIMain/TextName\n");
            Assert.Contains("PanelAlert/TextDesc: 确认删除原有存档?", output);
            Assert.Contains("UIMain/TextName: Second", output);
        }
    }

    [Fact]
    public void AWrongSignatureFromTheServerStopsTheFlow()
    {
        using (var run = new GameRun())
        {
            // With the notice reply signed wrong, loading stops with a message and never shows the
            // enter prompt.
            run.Server.BadSigns.Add("getNoticeNew2");
            string output = run.Play("wait 15\nshow UILoading\n");
            Assert.Contains("UILoading/TextMsg: 修改了配置", output);
            Assert.DoesNotContain("请点击进入游戏", output);

            // A wrong time signature: Start stops with the code's tip and no role screen.
            run.Server.BadSigns.Clear();
            // BadSigns was cleared first, so only the time request is signed wrong.
            run.Server.BadSigns.Add("gettime");
            output = run.Play("wait 15\nclick UILoading/ButtonStart\nwait 1\nshow\n");
            Assert.Contains("Tips(Clone)/Text: sign error", output);
            Assert.DoesNotContain("UIMain/", output);
        }
    }
}
