using System.Text.Json.Nodes;
using Xunit;

// The partner panel (PanelPet) buys pets with diamonds, sends them to slot 1 or 2, recalls
// them and stars them up with fragments.
public class PetTests
{
    [Fact]
    public void BuyDeployRecallAndStarUpPets()
    {
        using (var run = new GameRun())
        {
            string output = run.Play(PaymentTests.NewRole + "click UIMain/ButtonPartner\nwait 1\nclick PanelPet/ButtonBuy\nwait 0.5\nshow\n");
            // No diamonds: the code's own message, and nothing bought.
            Assert.Contains("Tips(Clone)/Text: 钻石不足200", output);
            Assert.Contains("PanelPet/TextState: 未获得", output);

            PaymentTests.EditSave(run.DataDir, "UserProfile", p => p["money"] = 700);
            PaymentTests.EditSave(run.DataDir, "petFragments", f => f.AsArray().Add(new JsonObject { ["cfgPetId"] = 1, ["count"] = 20 }));
            const string Buy = "show UIMain/Attri1\nclick PanelPet/ButtonBuy\nshow UIMain/Attri1\n";
            output = run.Play(PaymentTests.Login
                + "click UIMain/ButtonPartner\nwait 1\n" + Buy + "wait 0.5\nclick PanelPet/ButtonPos1\nwait 0.5\nshow\n"
                + "click PanelPet/ButtonUpgrade\nwait 0.5\nshow PanelPet/TextProgress\n"
                + "click PanelPet/ButtonNext\nwait 0.5\n" + Buy + "wait 0.5\nclick PanelPet/ButtonPos1\nwait 0.5\n"
                + "click PanelPet/ButtonPre\nwait 0.5\nshow PanelPet/TextState\n"
                + "click PanelPet/ButtonNext\nwait 0.5\nclick PanelPet/ButtonPos2\nwait 0.5\nclick PanelPet/ButtonPos2Down\nwait 0.5\nshow\n");
            // The dragon (200) in slot 1, 20 fragments against 10 for the second star.
            Assert.Contains("PanelPet/TextState: 已上阵", output);
            Assert.Contains("PanelPet/TextProgress: 20/10", output);
            Assert.Contains("Tips(Clone)/Text: 小火龙出战成功", output);
            // Starred up: 10 fragments spent, the third star needs 20.
            Assert.Contains("PanelPet/TextProgress: 10/20", output);
            // The wolf (500) took slot 1, so the dragon left it; then slot 2, then recalled.
            Assert.Contains("PanelPet/TextState: 未上阵", output);
            Assert.Contains("Tips(Clone)/Text: 冰霜狼下阵成功", output);
            // Each price paid (battle drops may add diamonds, so only at the click).
            int[] diamonds = PaymentTests.Diamonds(output);
            Assert.Equal(4, diamonds.Length);
            Assert.Equal(200, diamonds[0] - diamonds[1]);
            Assert.Equal(500, diamonds[2] - diamonds[3]);

            Assert.Equal("[{\"cfgPetId\":1,\"start\":2,\"pos\":0},{\"cfgPetId\":2,\"start\":1,\"pos\":0}]", GameRun.SavedText(run.DataDir, "pets"));
            Assert.Equal("[{\"cfgPetId\":1,\"count\":10}]", GameRun.SavedText(run.DataDir, "petFragments"));
        }
    }
}
