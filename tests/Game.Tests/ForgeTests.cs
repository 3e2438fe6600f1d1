using System.Collections.Generic;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// Reads and edits the saved game between two runs, in the game's own save format
/// (persistent/PlayerPrefs.json: key -> ["string", json]).
/// </summary>
public static class SaveEdit
{
    // GameRun's start and login with more time for their network steps, which need real time
    // (short when several tests play side by side); the level battle only runs after them.
    public const string NewRole = "wait 40\nclick UILoading/ButtonStart\nwait 20\ntype UICreateRole/InputFieldName Hero\nclick UICreateRole/ButtonCreate\nwait 20\n";
    public const string Login = "wait 40\nclick UILoading/ButtonStart\nwait 20\n";

    public static string Get(GameRun run, string key)
    {
        return GameRun.SavedText(run.DataDir, key);
    }

    public static void Set(GameRun run, string key, string json)
    {
        GameRun.SetSavedText(run.DataDir, key, json);
    }

    /// <summary>Sets fields of UserProfile, e.g. ("gold", 1000). The level follows from exp on load.</summary>
    public static void Profile(GameRun run, params (string field, long value)[] fields)
    {
        JsonNode profile = JsonNode.Parse(Get(run, "UserProfile"));
        foreach (var f in fields)
            profile[f.field] = f.value;
        Set(run, "UserProfile", profile.ToJsonString());
    }

    /// <summary>A saved list of {idField, countField} as a dictionary.</summary>
    public static Dictionary<int, int> Counts(GameRun run, string key, string idField, string countField)
    {
        var counts = new Dictionary<int, int>();
        foreach (JsonNode item in JsonNode.Parse(Get(run, key)).AsArray())
            counts[(int)item[idField]] = (int)item[countField];
        return counts;
    }

    public static int Count(this Dictionary<int, int> counts, int id)
    {
        int n;
        return counts.TryGetValue(id, out n) ? n : 0;
    }
}

public class ForgeTests
{
    const string Embed = "PanelForged/EmbedUI/";
    const string Gems = "PanelForged/EmbedUI/Scroll View/Viewport/Content/";
    // The scene held ToggleEmbed off; the stand-in's toggles start on, so the first click turns it off.
    const string OpenEmbed = "click PanelForged/ToggleEmbed\nclick PanelForged/ToggleEmbed\nwait 0.3\n";
    // Tips show one after another, 0.2 s apart, for one second each; the level battle's reward
    // tips may be queued first, so the screen is looked at twice.
    const string Tip = "wait 0.3\nshow\nwait 0.5\nshow\n";

    static JsonNode Part(GameRun run, int part)
    {
        return JsonNode.Parse(SaveEdit.Get(run, "Role"))["parts"][part - 1];
    }

    [Fact]
    public void ForgeStrengthensUpgradesAndEmbedsGems()
    {
        using (var run = new GameRun())
        {
            run.Play(SaveEdit.NewRole);
            SaveEdit.Profile(run, ("exp", 100000), ("gold", 1000000), ("money", 1000));
            SaveEdit.Set(run, "goods", "[{\"cfgGoodId\":90700,\"count\":50},{\"cfgGoodId\":90400,\"count\":10},{\"cfgGoodId\":90100,\"count\":2},{\"cfgGoodId\":90200,\"count\":1}]");
            string output = run.Play(SaveEdit.Login + "click UIMain/ButtonDifficult\nwait 1\n"
                + "click PanelForged/StrongUI/ButtonStong1\n" + Tip
                + "click PanelForged/StrongUI/ButtonStong5\nwait 0.3\nclick PanelForged/StrongUI/ButtonUpgrade\n" + Tip
                + OpenEmbed
                + "drag " + Gems + "ItemStoneNum " + Embed + "ItemStone1\nwait 0.3\n"
                + "drag " + Gems + "ItemStoneNum " + Embed + "ItemStone2\n" + Tip
                + "drag " + Gems + "ItemStoneNum(Clone) " + Embed + "ItemStone2\nwait 0.3\n"
                + "drag " + Embed + "ItemStone1 " + Embed + "ImageSelected\nwait 0.3\n"
                + "click " + Embed + "ItemStone3\nwait 0.3\nshow PanelUnlockBag\nclick PanelUnlockBag/ButtonSure\n" + Tip);

            Assert.Contains("PanelForged/StrongUI/ButtonStong5/Text: 强化4次", output);
            Assert.Contains("部位强化成功", output);
            Assert.Contains("部位进阶成功", output);
            Assert.Contains("PanelForged/ArmorUI/ItemArmorForged1/TextLv: Lv.6", output);
            Assert.Contains("已镶嵌有该类型的宝石，不能重复镶嵌", output);
            Assert.Contains("PanelUnlockBag/TextDesc: 是否使用<color=yellow>300</color>            解锁一个宝石孔", output);
            Assert.Contains("解锁成功!", output);

            JsonNode part = Part(run, 1);
            Assert.Equal(6, (int)part["level"]);
            Assert.Equal(0, (int)part["cfgStone1Id"]);
            Assert.Equal(90200, (int)part["cfgStone2Id"]);
            // The level battle may drop stones and gems meanwhile, so the bag counts are not exact.
            Assert.Contains("\"id\":3001", SaveEdit.Get(run, "unlockhole"));
        }
    }

    [Fact]
    public void ForgeRefusesBeyondThePlayerLevelWithoutGoldOrStonesAndOnLockedHoles()
    {
        using (var run = new GameRun())
        {
            run.Play(SaveEdit.NewRole);
            // Level 11 and 60000 gold: gem hole 2 opens at level 30. Part 1 (level 5) and part 2
            // (level 10) wait for an upgrade; part 3 (level 0) and part 4 (level 11) are strengthened.
            SaveEdit.Profile(run, ("exp", 4100), ("gold", 60000), ("money", 0));
            SaveEdit.Set(run, "goods", "[{\"cfgGoodId\":90700,\"count\":2},{\"cfgGoodId\":90100,\"count\":1}]");
            // The parts are saved once the forge first shows them; here they are written in full.
            JsonNode role = JsonNode.Parse(SaveEdit.Get(run, "Role"));
            var parts = new JsonArray();
            for (int i = 1; i <= 6; i++)
                parts.Add(new JsonObject { ["part"] = i, ["level"] = i == 1 ? 5 : i == 2 ? 10 : i == 4 ? 11 : 0, ["cfgStone1Id"] = 0, ["cfgStone2Id"] = 0, ["cfgStone3Id"] = 0, ["sysArmorId"] = 0 });
            role["parts"] = parts;
            SaveEdit.Set(run, "Role", role.ToJsonString());

            string output = run.Play(SaveEdit.Login + "click UIMain/ButtonDifficult\nwait 1\n"
                + "click PanelForged/StrongUI/ButtonUpgrade\n" + Tip
                + "click PanelForged/ArmorUI/ItemArmorForged2\nclick PanelForged/StrongUI/ButtonUpgrade\n" + Tip
                + "click PanelForged/ArmorUI/ItemArmorForged3\nclick PanelForged/StrongUI/ButtonStong5\n" + Tip
                + "click PanelForged/ArmorUI/ItemArmorForged4\nclick PanelForged/StrongUI/ButtonStong1\n" + Tip
                + "click PanelForged/ArmorUI/ItemArmorForged3\n"
                + OpenEmbed
                + "drag " + Gems + "ItemStoneNum " + Embed + "ItemStone2\nwait 0.3\n"
                + "click " + Embed + "ItemStone2\nwait 0.3\nshow PanelUnlockBag\nclick PanelUnlockBag/ButtonSure\n" + Tip);

            Assert.Contains("进阶石不足3", output);
            Assert.Contains("金币不足100000", output);
            Assert.Contains("强化等级超过玩家等级,无法强化", output);
            Assert.Contains("强化石不足30", output);
            Assert.Contains("PanelUnlockBag/TextDesc: 是否使用<color=yellow>100</color>", output);
            Assert.Contains("钻石不足100", output);

            Assert.Equal(5, (int)Part(run, 1)["level"]);
            Assert.Equal(10, (int)Part(run, 2)["level"]);
            Assert.Equal(0, (int)Part(run, 3)["level"]);
            Assert.Equal(11, (int)Part(run, 4)["level"]);
            Assert.Equal(0, (int)Part(run, 3)["cfgStone2Id"]);
            Assert.Equal("[]", SaveEdit.Get(run, "unlockhole"));
        }
    }
}
