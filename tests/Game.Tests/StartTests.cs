/*
 * Waits 15 seconds without input and reads the loading screen, once with the test server and once
 * without it.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheLoadingScreen()
    {
        using (var run = new GameRun())
        {
            string output = run.Play("wait 15\nshow UILoading\n");
            Assert.Contains("UILoading/TextMsg: 检测完成，没有更新，请点击进入游戏", output);
            Assert.Contains("UILoading/TextVersion: 当前版本:1.0.0", output);
        }
    }

    [Fact]
    public void WithoutAServerTheLoadingScreenShowsTheNetworkError()
    {
        using (var run = new GameRun())
        {
            // Disposing the server first leaves the client nothing to connect to.
            run.Server.Dispose();
            string output = run.Play("wait 15\nshow UILoading\n");
            Assert.Contains("UILoading/TextMsg: 网络连接失败", output);
        }
    }
}
