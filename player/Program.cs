// The start example: it does the host's part that Unity and the game's scene did. It starts the
// game's server stand-in (unless GAME_API_URL points elsewhere), builds the scene's roots and the
// components no code adds, runs the frame loop and passes on the user's input, one command a line:
//   click <path>          click a button or toggle under Canvas, e.g. click UILoading/ButtonStart
//   type <path> <text>    type into an input field
//   drag <path> <path>    press on one object, move over another, let go
//   key <KeyCode>         press a key, e.g. key Escape
//   wait <seconds>        let that many seconds of game time pass
//   show <path>           print the texts on screen under a path
// A path part "Name#n" picks the n-th child of that name, e.g. Content/Item(Clone)#2; paths may
// hold spaces ("Scroll View").
// End of input or Application.Quit ends the run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const float FrameTime = 0.05f;

    static GameObject canvas;

    public static int Main(string[] args)
    {
        string repo = Path.GetDirectoryName(Application.dataPath);
        GameServer.GameServerHost server = null;
        if (Environment.GetEnvironmentVariable("GAME_API_URL") == null)
        {
            server = GameServer.GameServerHost.Start(0, Path.Combine(repo, "stubs/GameServer/config.json"),
                Environment.GetEnvironmentVariable("GAME_CDN_DIR") ?? Path.Combine(repo, "Assets/StreamingAssets/res"),
                Environment.GetEnvironmentVariable("GAME_SERVER_STATE") ?? Path.Combine(repo, "run/server-state.json"));
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.ApiUrl);
            Environment.SetEnvironmentVariable("GAME_API_URL", server.ApiUrl);
            Environment.SetEnvironmentVariable("GAME_CDN_URL", server.CdnUrl);
            Environment.SetEnvironmentVariable("GAME_LOG_URL", server.LogUrl);
        }
        // A fixed seed (UNITY_RANDOM_SEED) makes a run repeat itself, as the tests want.
        string seed = Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED");
        if (seed != null)
            UnityEngine.Random.InitState(int.Parse(seed));
        long serverOffset = server == null ? 0 : server.TimeOffsetSeconds;
        Stopwatch realTime = Stopwatch.StartNew();
        BuildScene();

        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        float waitUntil = 0;
        while (!UnityHost.QuitRequested)
        {
            // Game time runs ahead of real time during waits, and so does the game's clock, which
            // it ticks: the server's clock follows game time too, so the two stay in step (the CD
            // key reply is only good for ten seconds on the game's clock).
            if (server != null)
                server.TimeOffsetSeconds = serverOffset + (long)(Time.time - realTime.Elapsed.TotalSeconds);
            if (Time.time < waitUntil)
            {
                // Game time runs ahead of real time here, but not ahead of the network.
                for (int i = 0; UnityHost.RequestsInFlight > 0 && i < 10000; i++)
                    Thread.Sleep(1);
                Frame(5);
                continue;
            }
            string command;
            if (commands.TryTake(out command, 0))
            {
                Console.WriteLine("> " + command);
                waitUntil = Run(command);
                continue;
            }
            if (commands.IsCompleted)
                break;
            Frame(FrameTime * 1000);
        }
        UnityHost.Quit();
        if (server != null)
            server.Dispose();
        return 0;
    }

    static void Frame(float sleepMs)
    {
        UnityHost.Step(FrameTime);
        Thread.Sleep((int)sleepMs);
    }

    /// <summary>Runs one command; returns the game time until which frames run before the next.</summary>
    static float Run(string command)
    {
        string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return 0;
        // Paths may hold spaces ("Scroll View"): click and show take the rest of the line.
        string rest = command.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "click":
                    UnityHost.Click(Lookup(rest));
                    break;
                case "type":
                    UnityHost.Type(Lookup(words[1]), words.Length > 2 ? words[2] : "");
                    break;
                case "drag":
                    DragPaths(rest);
                    break;
                case "key":
                    UnityHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    break;
                case "wait":
                    return Time.time + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                case "show":
                    Show(Lookup(rest), rest.Length > 0 ? rest : "Canvas");
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("! " + e.Message);
        }
        return 0;
    }

    /// <summary>Drags between the two paths of "from to", split at the space where both exist.</summary>
    static void DragPaths(string paths)
    {
        for (int i = paths.IndexOf(' '); i > 0; i = paths.IndexOf(' ', i + 1))
        {
            GameObject from = Find(paths.Substring(0, i)), to = Find(paths.Substring(i + 1));
            if (from != null && to != null)
            {
                UnityHost.Drag(from, to);
                return;
            }
        }
        throw new ArgumentException("nothing at " + paths);
    }

    static GameObject Find(string path)
    {
        try { return Lookup(path); } catch (ArgumentException) { return null; }
    }

    /// <summary>Finds an existing object by its path under Canvas, without making one. A part
    /// "Name#n" is the n-th child of that name (list items are all "Item(Clone)").</summary>
    static GameObject Lookup(string path)
    {
        Transform node = canvas.transform;
        foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] nameNth = part.Split('#');
            int nth = nameNth.Length > 1 ? int.Parse(nameNth[1]) : 1;
            Transform next = null;
            for (int i = 0; i < node.childCount && next == null; i++)
                if (node.GetChild(i).name == nameNth[0] && --nth == 0)
                    next = node.GetChild(i);
            if (next == null)
                throw new ArgumentException("nothing at " + path);
            node = next;
        }
        return node.gameObject;
    }

    static void Show(GameObject go, string path)
    {
        if (!go.activeInHierarchy)
            return;
        foreach (Text text in go.GetComponents<Text>())
            if (!string.IsNullOrEmpty(text.text))
                Console.WriteLine(path + ": " + text.text);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Transform child = go.transform.GetChild(i);
            Show(child.gameObject, path + "/" + child.name);
        }
    }

    /// <summary>The scene: Canvas, Main Camera, and the scene-only components with their
    /// inspector fields as blank placeholders. Prefabs sit under an inactive root, like assets.</summary>
    static void BuildScene()
    {
        canvas = new GameObject("Canvas");
        GameObject camera = new GameObject("Main Camera");
        ShareSDKUtils share = camera.AddComponent<ShareSDKUtils>();
        share.ssdk = camera.AddComponent<cn.sharesdk.unity3d.ShareSDK>();

        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject game = new GameObject("Game");
        game.AddComponent<AudioPlayer>();
        game.AddComponent<AndroidPurchaser>();
        XDAndroidSdk.Register();
        EffectPlayer effects = game.AddComponent<EffectPlayer>();
        effects.UpgradeEffectPrefab = FramePrefab(prefabs, "UpgradeEffect");
        effects.NormalAttackEffectPrefab = FramePrefab(prefabs, "NormalAttackEffect");
        for (int i = 1; i <= 16; i++)
            effects.skillList.Add(FramePrefab(prefabs, "SkillEffect" + i));

        Main main = game.AddComponent<Main>();
        main.bloodPrefab = Prefab(prefabs, "Blood");
        main.tipsPrefab = Prefab(prefabs, "Tips");
        main.spriteGrayMaterial = new Material { name = "SpriteGray" };
        main.priceTypeSprite = new Sprite[] { new Sprite { name = "gold" }, new Sprite { name = "diamond" } };
        main.vipTypeSprite = new Sprite[] { new Sprite { name = "vip" }, new Sprite { name = "svip" } };
    }

    static GameObject Prefab(GameObject prefabs, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(prefabs.transform);
        return go;
    }

    static FramePlayer FramePrefab(GameObject prefabs, string name)
    {
        GameObject go = Prefab(prefabs, name);
        FramePlayer player = go.AddComponent<FramePlayer>();
        player.ImageSource = go.AddComponent<Image>();
        player.frames = new Sprite[] { new Sprite { name = name + "1" }, new Sprite { name = name + "2" } };
        return player;
    }
}
