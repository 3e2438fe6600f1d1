/*
 * Runs the loading screen against a CDN folder served by the test server and checks its messages,
 * the CDN paths requested and the local cache. Each CDN test copies the shipped resources into a
 * temporary folder with a chosen version and deletes it afterwards. One helper rewrites a file
 * together with its md5 line in resources.update. Another records every /cdn/ path requested, in
 * order. The tests cover a build upgrade with one changed and one dropped file, a missing cache
 * file with the refresh-cache button, a forced update, a newer minor version, and the version
 * comparison.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;

/// <summary>The loading screen's resource hot-update, refresh cache and forced update.</summary>
public class UpdateTests
{
    /// <summary>
    /// Enters the game and creates a role named Hero, so the main screen can be shown afterwards.
    /// </summary>
    const string Start = "click UILoading/ButtonStart\nwait 5\ntype UICreateRole/InputFieldName Hero\nclick UICreateRole/ButtonCreate\nwait 5\n";

    [Fact]
    public void AHigherCdnBuildDownloadsTheChangedFileAndStartUsesIt()
    {
        // The CDN reports 1.0.2 against the client's 1.0.0, a patch-level difference only.
        string cdn = CopyCdn("1.0.2");
        try
        {
            // Every monster name in the CDN's table gets a prefix; its md5 line changes with it.
            byte[] table = File.ReadAllBytes(Path.Combine(cdn, "CfgBattleItem_en.json"));
            // Reads the private key constant of CfgManager by reflection, so the table is decoded
            // and encoded the same way the game does it.
            string key = (string)typeof(CfgManager).GetField("EN_KEY", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
            // XOR-decodes the table to JSON and puts 新 in front of every name value.
            string json = EncryptUtils.XOREncryptFromBytes(table, key).Replace("\"name\":\"", "\"name\":\"新");
            table = Encoding.UTF8.GetBytes(json);
            // Applying the same XOR key again turns the edited text back into its stored form.
            EncryptUtils.XOREncryptFromBytes(table, key);
            WriteCdnFile(cdn, "CfgBattleItem_en.json", table);
            // The new list drops a file: it goes from the cache.
            string list = Path.Combine(cdn, "resources.update");
            // Removes the upgrade.mp3 line from the CDN list.
            File.WriteAllLines(list, File.ReadAllLines(list).Where(l => !l.StartsWith("upgrade.mp3=")));
            using (var run = new GameRun(cdn))
            {
                var requests = CdnLog(run);
                // While the changed table can't be fetched the update fails, and the cache keeps its build.
                string tablePath = Path.Combine(cdn, "CfgBattleItem_en.json");
                // Moving the changed table away makes its download fail during the next check.
                File.Move(tablePath, tablePath + ".away");
                Assert.Contains("UILoading/TextMsg: 文件更新失败", run.Play("wait 15\nshow UILoading/TextMsg\n"));
                string cache = Path.Combine(run.DataDir, "cache");
                // After the failed update the cache still holds build 1.
                Assert.Equal("1", File.ReadAllText(Path.Combine(cache, "build")));
                File.Move(tablePath + ".away", tablePath);
                // Clears the log so only the successful run's requests are compared.
                requests.Clear();
                // Under seed 1 the new role meets the thief first; its 20 s end before the level battle.
                string output = run.Play("wait 15\nshow UILoading/TextMsg\n" + Start + "wait 20\nshow UIMain/Npc1\n");
                Assert.Contains("UILoading/TextMsg: 文件更新完成,请点击进入游戏", output);
                // Only the version, the list and the one file whose md5 changed are fetched; the
                // unchanged files stay in the cache.
                Assert.Equal(new[] { "version.update", "resources.update", "CfgBattleItem_en.json" }, requests.ToArray());
                Assert.Contains("UIMain/Npc1/TextName: 新", output);
                // The successful update raises the cached build to 2 and copies the CDN's list.
                Assert.Equal("2", File.ReadAllText(Path.Combine(cache, "build")));
                Assert.Equal(File.ReadAllText(Path.Combine(cdn, "resources.update")), File.ReadAllText(Path.Combine(cache, "resources.update")));
                // The file dropped from the list is deleted from the cache.
                Assert.False(File.Exists(Path.Combine(cache, "upgrade.mp3")));

                // Same build number now: nothing but the version is fetched.
                requests.Clear();
                output = run.Play("wait 15\nshow UILoading/TextMsg\n");
                Assert.Contains("UILoading/TextMsg: 检测完成，没有更新，请点击进入游戏", output);
                // With the build unchanged, neither the list nor any file is requested.
                Assert.Equal(new[] { "version.update" }, requests.ToArray());
            }
        }
        finally
        {
            Directory.Delete(cdn, true);
        }
    }

    [Fact]
    public void AMissingFileIsFetchedAgainAndRefreshCacheCopiesTheShippedFiles()
    {
        using (var run = new GameRun())
        {
            var requests = CdnLog(run);
            // A first run fills the cache from the CDN.
            run.Play("wait 15\n");
            string cache = Path.Combine(run.DataDir, "cache");
            // Deletes one cached file and overwrites another with text that no longer matches its
            // md5.
            File.Delete(Path.Combine(cache, "CfgSkill_en.json"));
            File.WriteAllText(Path.Combine(cache, "CfgArmor_en.json"), "spoilt");
            requests.Clear();
            string output = run.Play("wait 15\nshow UILoading/TextMsg\nclick UILoading/ButtonDelCache\nwait 10\nshow UILoading\n");
            Assert.Contains("UILoading/TextMsg: 缓存文件重新下载完成,请点击进入游戏", output);
            // The check fetches only the missing file, and pressing refresh-cache asks for the
            // version once more.
            Assert.Equal(new[] { "version.update", "CfgSkill_en.json", "version.update" }, requests.ToArray());
            Assert.Contains("UILoading/Scroll View/Viewport/Content: 缓存刷新成功", output);
            string shipped = Path.Combine(GameRun.Repo, "Assets/StreamingAssets/res");
            // Refresh-cache puts the shipped bytes back over the spoilt file.
            Assert.Equal(File.ReadAllBytes(Path.Combine(shipped, "CfgArmor_en.json")), File.ReadAllBytes(Path.Combine(cache, "CfgArmor_en.json")));
            Assert.True(File.Exists(Path.Combine(cache, "CfgSkill_en.json")));
        }
    }

    [Fact]
    public void AForcedUpdateHidesStartAndUpdateOpensTheStore()
    {
        string cdn = CopyCdn("1.0.1");
        try
        {
            using (var run = new GameRun(cdn))
            {
                // The server notice names 1.0.1 as latest and forces the update.
                run.Server.Config["notice"]["lastestVersion"] = "1.0.1";
                run.Server.Config["notice"]["forceUpdate"] = "true";
                string output = run.Play("wait 15\nshow UILoading\nclick UILoading/ButtonStart\nclick UILoading/ButtonUpdate\n");
                Assert.Contains("UILoading/TextMsg: " + run.Server.Config["notice"]["newVersionTip"], output);
                Assert.Contains("UILoading/TextVersion: 当前版本:1.0.0  最新版本:1.0.1", output);
                // A forced update hides Start, and the Update click opens the store link from the
                // notice.
                Assert.Contains("ButtonStart is not active", output);
                Assert.Contains("OpenURL: " + run.Server.Config["notice"]["newVersionUrl"], output);

                // A newer CDN minor version: only the store message, no checklist, no Start.
                run.Server.Config["notice"]["forceUpdate"] = "false";
                var requests = CdnLog(run);
                // A minor-version bump on the CDN leads to the store message instead of a resource
                // update.
                File.WriteAllText(Path.Combine(cdn, "version.update"), "1.1.0");
                output = run.Play("wait 15\nshow UILoading/TextMsg\nclick UILoading/ButtonStart\n");
                Assert.Contains("UILoading/TextMsg: 版本已更新，请去appstore更新", output);
                Assert.Contains("ButtonStart is not active", output);
                // Only the version is fetched, so no resource checklist is built.
                Assert.Equal(new[] { "version.update" }, requests.ToArray());
            }
        }
        finally
        {
            Directory.Delete(cdn, true);
        }
    }

    [Theory]
    [InlineData("1.0.10", "1.0.9", true)]
    [InlineData("1.1.0", "1.0.9", true)]
    [InlineData("2.0.0", "1.9.9", true)]
    [InlineData("1.0.0", "1.0.0", false)]
    [InlineData("1.0.9", "1.0.10", false)]
    [InlineData("1.9.9", "2.0.0", false)]
    public void VersionsCompareByNumberPartByPart(string latest, string current, bool hasNew)
    {
        // Parts compare as numbers, so 1.0.10 is newer than 1.0.9, and equal versions are not
        // newer.
        Assert.Equal(hasNew, VersionManager.hasNewVersion(latest, current));
    }

    /// <summary>A copy of the shipped files as a CDN folder, with this version.</summary>
    static string CopyCdn(string version)
    {
        string shipped = Path.Combine(GameRun.Repo, "Assets/StreamingAssets/res");
        // A fresh folder under the temp path, so each test has its own CDN and can delete it when
        // done.
        string cdn = Path.Combine(Path.GetTempPath(), "game-cdn-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(cdn);
        foreach (string file in Directory.GetFiles(shipped))
            File.Copy(file, Path.Combine(cdn, Path.GetFileName(file)));
        // version.update holds just the version text.
        File.WriteAllText(Path.Combine(cdn, "version.update"), version);
        return cdn;
    }

    /// <summary>Writes a CDN file and its md5 line in the CDN's resources.update.</summary>
    static void WriteCdnFile(string cdn, string name, byte[] bytes)
    {
        File.WriteAllBytes(Path.Combine(cdn, name), bytes);
        // Lowercase hex of the MD5, as written in the name=md5 lines of resources.update.
        string md5 = Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
        string list = Path.Combine(cdn, "resources.update");
        // Only the line that starts with this file name and = is replaced; all other lines are
        // written back unchanged.
        File.WriteAllLines(list, File.ReadAllLines(list).Select(l => l.StartsWith(name + "=") ? name + "=" + md5 : l));
    }

    /// <summary>The CDN paths the server is asked for, in order.</summary>
    static ConcurrentQueue<string> CdnLog(GameRun run)
    {
        var requests = new ConcurrentQueue<string>();
        // Every server log line containing " /cdn/" adds the path between /cdn/ and the next
        // space, so "GET /cdn/version.update HTTP/1.1" gives version.update.
        run.Server.Log = line =>
        {
            int at = line.IndexOf(" /cdn/");
            if (at >= 0)
                requests.Enqueue(line.Substring(at + 6, line.IndexOf(' ', at + 1) - at - 6));
        };
        return requests;
    }
}
