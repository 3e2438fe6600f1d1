using System.Text.Json.Nodes;
using Xunit;

public class HeroSkillTests
{
    const string Skills = "PanelSkill/ScrollSkillView/Viewport/Content/";
    const string SlotUI = "PanelSkill/PlayerSkillUI";
    const string Slots = SlotUI + "/";
    // Level 10 (reincarnation 0): skills 1 重击, 3 铁壁, 2 横扫, 4 狂怒 and 6 嗜血 are unlocked, 5 破甲 at 12.
    const string Open = SaveEdit.Login + "click UIMain/ButtonSkill\nwait 1\n";

    static string SkillPos(GameRun run)
    {
        return JsonNode.Parse(SaveEdit.Get(run, "Role"))["skillPos"].ToJsonString();
    }

    [Fact]
    public void SkillsGoOnCastSlotsMoveAndComeOffByDrag()
    {
        using (var run = new GameRun())
        {
            run.Play(SaveEdit.NewRole);
            SaveEdit.Profile(run, ("exp", 3100));
            string output = run.Play(Open
                + "drag " + Skills + "ItemSkill " + Slots + "ItemPlayerSkill1\n"
                + "drag " + Skills + "ItemSkill(Clone) " + Slots + "ItemPlayerSkill2\nwait 0.3\nshow " + SlotUI + "\n"
                + "drag " + Slots + "ItemPlayerSkill2 " + Slots + "ItemPlayerSkill3\n"
                + "drag " + Slots + "ItemPlayerSkill1 PanelSkill/TextDesc\nwait 0.3\nshow " + SlotUI + "\n"
                // 破甲 is still locked: its details say so, and it cannot be dragged.
                + "click " + Skills + "ItemSkill(Clone)#5\nwait 0.3\nshow PanelSkill/TextUnlock\n"
                + "drag " + Skills + "ItemSkill(Clone)#5 " + Slots + "ItemPlayerSkill1\nwait 0.3\nshow " + SlotUI + "\n");

            Assert.Contains(Slots + "ItemPlayerSkill1/TextName: 重击\n" + Slots + "ItemPlayerSkill2/TextName: 铁壁\n", output);
            Assert.Contains("> show " + SlotUI + "\n" + Slots + "ItemPlayerSkill3/TextName: 铁壁\n>", output);
            Assert.Contains("PanelSkill/TextUnlock: 12级解锁", output);
            Assert.DoesNotContain("TextName: 破甲", output);
            Assert.Equal("[{\"pos\":3,\"cfgSkillId\":3}]", SkillPos(run));
        }
    }

    [Fact]
    public void OneSkillOfATypeAndNoPassiveSkillOnTheSlots()
    {
        using (var run = new GameRun())
        {
            run.Play(SaveEdit.NewRole);
            SaveEdit.Profile(run, ("exp", 3100));
            // 重击 and 横扫 are both damage skills: the second one takes the first one's place.
            // 嗜血 (#4) is passive and is not cast from a slot. The same skill dropped on its own
            // slot changes nothing.
            string output = run.Play(Open
                + "drag " + Skills + "ItemSkill " + Slots + "ItemPlayerSkill1\n"
                + "drag " + Skills + "ItemSkill(Clone)#2 " + Slots + "ItemPlayerSkill2\n"
                + "drag " + Skills + "ItemSkill(Clone)#4 " + Slots + "ItemPlayerSkill1\n"
                + "drag " + Skills + "ItemSkill(Clone)#2 " + Slots + "ItemPlayerSkill2\nwait 0.3\nshow " + SlotUI + "\n");

            Assert.Contains("> show " + SlotUI + "\n" + Slots + "ItemPlayerSkill2/TextName: 横扫", output);
            Assert.Equal("[{\"pos\":2,\"cfgSkillId\":2}]", SkillPos(run));
        }
    }
}
