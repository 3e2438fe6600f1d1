using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using GameServer;

// Each test runs the game in real time beside its server: one at a time, so none starves another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the README's start command does: the start example in its own process,
/// on a fresh data folder, against a server stand-in that the test starts and can inspect.
/// </summary>
public sealed class GameRun : IDisposable
{
    public static readonly string Repo = FindRepo();

    public readonly GameServerHost Server;

    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>Loading screen, Start, and a new role named Hero on the main screen.</summary>
    public const string NewRole = "wait 15\nclick UILoading/ButtonStart\nwait 5\ntype UICreateRole/InputFieldName Hero\nclick UICreateRole/ButtonCreate\nwait 5\n";

    /// <summary>Loading screen and Start with a role already saved.</summary>
    public const string Login = "wait 15\nclick UILoading/ButtonStart\nwait 5\n";

    public GameRun(string cdnDir = null)
    {
        Directory.CreateDirectory(DataDir);
        Server = GameServerHost.Start(0, null, cdnDir ?? Path.Combine(Repo, "Assets/StreamingAssets/res"), Path.Combine(DataDir, "server-state.json"));
    }

    /// <summary>Runs the game on these input lines until they end, on this run's data folder or
    /// another (a second player of the same server); returns what it printed.</summary>
    public string Play(string input, string dataDir = null)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["UNITY_DATA_DIR"] = dataDir ?? DataDir;
        start.Environment["UNITY_RANDOM_SEED"] = "1";
        start.Environment["GAME_SERVER_URL"] = Server.ApiUrl;
        start.Environment["GAME_API_URL"] = Server.ApiUrl;
        start.Environment["GAME_CDN_URL"] = Server.CdnUrl;
        start.Environment["GAME_LOG_URL"] = Server.LogUrl;
        using (Process process = Process.Start(start))
        {
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            if (!process.WaitForExit(180000))
                process.Kill();
            return output + error.Result;
        }
    }

    /// <summary>The saved game in a data folder, as the game wrote it (persistent/PlayerPrefs.json:
    /// key -> [type, text]).</summary>
    public static JsonObject SavedGame(string dataDir)
    {
        return JsonNode.Parse(File.ReadAllText(SavePath(dataDir))).AsObject();
    }

    public static string SavedText(string dataDir, string key)
    {
        return (string)SavedGame(dataDir)[key][1];
    }

    /// <summary>Sets a key of the saved game between two runs, in the game's own format.</summary>
    public static void SetSavedText(string dataDir, string key, string text)
    {
        JsonObject prefs = SavedGame(dataDir);
        prefs[key] = new JsonArray("string", text);
        File.WriteAllText(SavePath(dataDir), prefs.ToJsonString());
    }

    static string SavePath(string dataDir)
    {
        return Path.Combine(dataDir, "persistent/PlayerPrefs.json");
    }

    static string FindRepo()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "Assets/StreamingAssets")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public void Dispose()
    {
        Server.Dispose();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
