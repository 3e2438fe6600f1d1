using System.IO;
using System.Text.Json.Nodes;
using Xunit;

// Job J20: the partner panel (PanelPet) buys pets with diamonds, sends them to slot 1 or 2, recalls
// them and stars them up with fragments.
public class PetTests
{
    [Fact]
    public void BuyDeployRecallAndStarUpPets()
    {
        using (var run = new GameRun())
        {
            run.Server.Config["cdKeys"]["PETTEST"] = new JsonObject { ["money"] = 300, ["packs"] = "3,1,20", ["productId"] = "" };
            run.Server.Config["cdKeys"]["PETTEST2"] = new JsonObject { ["money"] = 500, ["packs"] = "", ["productId"] = "" };
            // CD keys first: their answer must come within 10 s of the game's clock, which runs fast here.
            string output = run.Play(GameRun.NewRole + CdKey("PETTEST")
                + "click UIMain/ButtonPartner\nwait 1\nclick PanelPet/ButtonNext\nclick PanelPet/ButtonBuy\nwait 0.3\nshow Tips(Clone)\n"
                + "click PanelPet/ButtonPre\nclick PanelPet/ButtonBuy\nwait 0.5\nclick PanelPet/ButtonPos1\nwait 0.3\nshow\n"
                + "click PanelPet/ButtonUpgrade\nwait 0.5\nshow PanelPet/TextProgress\nshow UIMain/Attri1\n");
            // 300 diamonds: the dragon (200) is bought, the wolf (500) is refused with the code's own message.
            Assert.Contains("Tips(Clone)/Text: 钻石不足500", output);
            Assert.Contains("PanelPet/TextState: 已上阵", output);
            Assert.Contains("Tips(Clone)/Text: 小火龙出战成功", output);
            // 20 fragments against 10 for the second star; starred up, the third needs 20.
            Assert.Contains("PanelPet/TextProgress: 20/10", output);
            Assert.Contains("PanelPet/TextProgress: 10/20", output);
            Assert.Contains("UIMain/Attri1/TextNum: 100\n", output);

            output = run.Play(GameRun.Login + CdKey("PETTEST2")
                + "click UIMain/ButtonPartner\nwait 1\nclick PanelPet/ButtonNext\nclick PanelPet/ButtonBuy\nwait 0.5\nclick PanelPet/ButtonPos1\nwait 0.5\n"
                + "click PanelPet/ButtonPre\nwait 0.5\nshow PanelPet/TextState\n"
                + "click PanelPet/ButtonNext\nwait 0.5\nclick PanelPet/ButtonPos2\nwait 0.5\nclick PanelPet/ButtonPos2Down\nwait 0.3\nshow\n");
            // The wolf took slot 1, so the dragon (saved there) left it; then slot 2, then recalled.
            Assert.Contains("PanelPet/TextState: 未上阵", output);
            Assert.Contains("Tips(Clone)/Text: 冰霜狼下阵成功", output);
            Assert.Contains("UIMain/Attri1/TextNum: 100\n", output);

            JsonNode prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(run.DataDir, "persistent/PlayerPrefs.json")));
            Assert.Equal("[{\"cfgPetId\":1,\"start\":2,\"pos\":0},{\"cfgPetId\":2,\"start\":1,\"pos\":0}]", (string)prefs["pets"][1]);
            Assert.Equal("[{\"cfgPetId\":1,\"count\":10}]", (string)prefs["petFragments"][1]);
        }
    }

    static string CdKey(string key)
    {
        return "click UIMain/ButtonSetting\nclick PanelSetting/ButtonCDKey\ntype PanelCDKey/InputFieldCDKey " + key
            + "\nclick PanelCDKey/ButtonSure\nwait 3\nclick PanelCDKey/ButtonClose\n";
    }
}
