/*
 * These tests drive the game with scripted type, click, wait and show commands through
 * GameRun.Play, then check the printed screen and the server's stored accounts and saves. The
 * upload test tries three registrations: a name that is already taken, a pair of passwords that
 * differ, and a valid one. It then uploads again later, and the server's Log hook records the save
 * each upload leaves. The restore test uploads, deletes the local folders, and downloads the role
 * back, first through a badly signed reply and then through blank and wrong credentials.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GameServer;
using Xunit;

/// <summary>Upload with a new account, restore by account.</summary>
public class CloudSaveTests
{
    /// <summary>
    /// With no account bound yet, pressing upload leads to the register panel, which the Register
    /// steps fill in next.
    /// </summary>
    const string OpenUpload = "click UIMain/ButtonSetting\nwait 1\nclick PanelSetting/ButtonUpload\nwait 1\n";

    /// <summary>
    /// again fills the confirmation field, so passing a value that differs from password triggers
    /// the mismatch tip; the closing show prints any Tips text into the output.
    /// </summary>
    static string Register(string passport, string password, string again)
    {
        return "type PanelRegister/InputFieldPassport " + passport + "\ntype PanelRegister/InputFieldPassword " + password
            + "\ntype PanelRegister/InputFieldPassword2 " + again + "\nclick PanelRegister/ButtonSure\nwait 1\nshow\n";
    }

    static string Download(string passport, string password)
    {
        return "type PanelDownloadDocument/InputFieldPassport " + passport + "\ntype PanelDownloadDocument/InputFieldPassword " + password
            + "\nclick PanelDownloadDocument/ButtonSure\nwait 1\nshow\n";
    }

    [Fact]
    public void UploadRegistersANewAccountThenASecondUploadReplacesTheSave()
    {
        using (var run = new GameRun())
        {
            // Seeding "taken" with another document id makes the first registration fail, and the
            // test later checks that the id was kept.
            run.Server.State.Accounts["taken"] = new Account { Password = "x", DocumentId = "someone" };
            var uploads = new List<string>();
            var requests = new List<string>();
            // Log can be called while the game runs, so both lists are only touched under their
            // locks.
            run.Server.Log = line =>
            {
                lock (requests) requests.Add(line);
                // The save is read when its upload request is logged, and Single requires exactly
                // one stored save at that moment, so a later upload replaces the first save rather
                // than adding one.
                if (line.Contains("uploaduserinfo"))
                    lock (uploads) uploads.Add(run.Server.State.Saves.Values.Single().Info);
            };
            // The 20-second wait before the second upload gives the role time to progress, which
            // the exp-or-level check below relies on.
            string output = run.Play(GameRun.NewRole + "wait 30\n" + OpenUpload + Register("taken", "pw", "pw")
                + Register("alice", "pw", "px") + Register("alice", "pw", "pw") + "wait 20\nclick PanelSetting/ButtonUpload\nwait 2\n");
            Assert.Contains("Tips(Clone)/Text: 账号信息创建错误:账号已被注册", output);
            Assert.Contains("Tips(Clone)/Text: 两次密码不一致", output);
            Assert.Contains("Tips(Clone)/Text: 上传存档成功", output);
            string userId = Profile(Prefs(run)["UserProfile"]).GetProperty("userId").GetString();
            Assert.Equal("someone", run.Server.State.Accounts["taken"].DocumentId);
            Assert.Equal(userId, run.Server.State.Accounts["alice"].DocumentId);
            Assert.Equal(new[] { userId }, run.Server.State.Saves.Keys.ToArray());
            Assert.Equal(2, uploads.Count);
            Assert.True(Profile(uploads[0]).GetProperty("exp").GetInt64() != Profile(uploads[1]).GetProperty("exp").GetInt64()
                || Profile(uploads[0]).GetProperty("userLv").GetInt32() < Profile(uploads[1]).GetProperty("userLv").GetInt32());
            Assert.Equal(uploads[1], run.Server.State.Saves[userId].Info);
            // The password goes in the request's body, and neither the saved game nor the upload keeps it.
            Assert.DoesNotContain(requests, line => line.Contains("password"));
            Assert.DoesNotContain("password", Prefs(run)["CloudDocumentModel_PROFILE"]);
            Assert.DoesNotContain("password", uploads[1]);
        }
    }

    [Fact]
    public void RestoreOnAFreshFolderLoadsTheRoleAfterItsChecks()
    {
        using (var run = new GameRun())
        {
            run.Play(GameRun.NewRole + "wait 30\n" + OpenUpload + Register("alice", "pw", "pw") + "wait 1\n");
            JsonElement uploaded = Profile(run.Server.State.Saves.Values.Single().Info);
            Assert.True(uploaded.GetProperty("userLv").GetInt32() > 1);
            // With persistent and cache deleted the game has no local save, so the role can only
            // come back from the cloud.
            Directory.Delete(Path.Combine(run.DataDir, "persistent"), true);
            Directory.Delete(Path.Combine(run.DataDir, "cache"), true);
            const string open = "wait 15\nclick UILoading/ButtonDownloadDocument\nwait 1\n";

            // A reply whose signature does not match the save is refused.
            run.Server.BadSigns.Add("downloadDocument");
            // Listing downloadDocument in BadSigns makes that reply's signature wrong; UIMain
            // never appearing shows the role was not loaded.
            string output = run.Play(open + Download("alice", "pw") + "wait 10\nshow UIMain\n");
            Assert.Contains("Tips(Clone)/Text: 艹。。", output);
            Assert.DoesNotContain("UIMain/TextName", output);

            run.Server.BadSigns.Clear();
            var requests = new List<string>();
            run.Server.Log = line => { lock (requests) requests.Add(line); };
            // Pressing sure on the empty form gives the empty-account tip, and the empty password
            // gives the second tip, before the wrong and then the right password are tried.
            output = run.Play(open + "click PanelDownloadDocument/ButtonSure\nwait 1\nshow\n" + Download("alice", "")
                + Download("alice", "wrong") + Download("alice", "pw") + "wait 10\nshow UIMain/TextName\n");
            Assert.Contains("Tips(Clone)/Text: 账号不能为空", output);
            Assert.Contains("Tips(Clone)/Text: 密码不能为空", output);
            Assert.Contains("Tips(Clone)/Text: 账号或密码错误", output);
            Assert.Contains("UIMain/TextName: Hero", output);
            Assert.DoesNotContain(requests, line => line.Contains("password"));
            Dictionary<string, string> prefs = Prefs(run);
            Assert.Equal("oh", prefs["CREATE_ROLE_KEY_2"]);
            JsonElement restored = Profile(prefs["UserProfile"]);
            Assert.Equal(uploaded.GetProperty("userId").GetString(), restored.GetProperty("userId").GetString());
            // The role can keep gaining after the restore, so the level is only checked against a
            // lower bound.
            Assert.True(restored.GetProperty("userLv").GetInt32() >= uploaded.GetProperty("userLv").GetInt32());
        }
    }

    /// <summary>The saved game's keys and texts (PlayerPrefs.json holds [type, value] pairs).</summary>
    static Dictionary<string, string> Prefs(GameRun run)
    {
        // Index 1 takes the value out of each [type, value] pair as text.
        return GameRun.SavedGame(run.DataDir).ToDictionary(p => p.Key, p => p.Value[1].ToString());
    }

    /// <summary>UserProfile from a cloud save (its keys hold JSON texts) or from the saved game's text.</summary>
    static JsonElement Profile(string json)
    {
        JsonElement root = JsonDocument.Parse(json).RootElement;
        // A cloud save holds UserProfile as JSON text inside its JSON, so that text is parsed a
        // second time; a local profile has no such key and is returned as parsed.
        return root.TryGetProperty("UserProfile", out JsonElement inner) ? JsonDocument.Parse(inner.GetString()).RootElement : root;
    }
}
