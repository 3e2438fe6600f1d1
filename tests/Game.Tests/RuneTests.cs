using Xunit;

public class RuneTests
{
    const string List = "PanelRuneBag/ScrollViewListRune/Viewport/Content";
    const string Item = List + "/ItemListRune";
    const string Puton = "PanelRuneBag/SubUIPuton/";
    const string Fusion = "PanelRuneBag/SubUIUpgrade/";
    const string Mix = "PanelRuneBag/SubUIMix/";
    const string Open = SaveEdit.Login + "click UIMain/ButtonRole\nwait 1\nclick PanelRole/ButtonRune\nwait 0.3\n";
    // Rune items hold a single click back for the double-click time (0.5 s).
    const string Click = "wait 0.6\n";
    // Tips show one after another, 0.2 s apart, for one second each; the level battle's reward
    // tips may be queued first, so the screen is looked at twice.
    const string Tip = "wait 0.4\nshow\nwait 0.5\nshow\n";

    static GameRun NewRole(long exp, long money, string runes)
    {
        var run = new GameRun();
        run.Play(SaveEdit.NewRole);
        SaveEdit.Profile(run, ("exp", exp), ("gold", 1000000), ("money", money));
        SaveEdit.Set(run, "RuneModel_RuneData", runes);
        return run;
    }

    [Fact]
    public void RunesGoOnAndOffAndAreFusedAndMixed()
    {
        // Level 31: slots 1-5 of each colour are open. Runes 1 攻击·1阶, 2 攻击·2阶, 16 烈焰·1阶 (red),
        // 6 守护·1阶 (blue).
        using (var run = NewRole(100000, 1000, "[{\"cfgRuneId\":1,\"count\":6,\"pos\":0},{\"cfgRuneId\":2,\"count\":2,\"pos\":0},{\"cfgRuneId\":6,\"count\":3,\"pos\":0},{\"cfgRuneId\":16,\"count\":1,\"pos\":0}]"))
        {
            string output = run.Play(Open
                + "click PanelRuneBag/ToggleType_2\nwait 0.3\nshow " + List + "\n"
                + "drag " + Item + " " + Puton + "FixedListBlue/ItemRuneBlue_2\nwait 0.3\n"
                + "click PanelRuneBag/ToggleType_4\nwait 0.3\nclick " + Item + "\nclick " + Item + "\n" + Click
                + "click " + Puton + "FixedListBlue/ItemRuneBlue_2\nclick " + Puton + "FixedListBlue/ItemRuneBlue_2\n" + Click
                + "show " + List + "\n"
                + "click " + Puton + "ButtonAutoPuton\nwait 0.3\nclick " + Puton + "ButtonAllAttri\nwait 0.3\nshow PanelHeroAttri\nclick PanelHeroAttri/ButtonClose\n"
                + "click " + Puton + "ButtonAutoPutoff\nwait 0.3\n"
                + "click " + Puton + "FixedListRed/ItemRuneRed_6\n" + Click + "show PanelUnlockBag\nclick PanelUnlockBag/ButtonSure\n" + Tip
                + "click " + Item + "\n" + Click + "show PanelRuneDetail\nclick PanelRuneDetail/ButtonClose\n"
                + "click " + Puton + "ButtonMix\nclick PanelRuneBag/ToggleType_2\nwait 0.3\n"
                + "drag " + Item + " " + Mix + "ItemRuneMaterial_1\ndrag " + Item + " " + Mix + "ItemRuneMaterial_2\nwait 0.3\nshow " + Mix + "ToggleMoney\n"
                + "click " + Mix + "ButtonMixMoney\nwait 0.3\nshow PanelAlert\nclick PanelAlert/ButtonSure\n" + Tip
                + "click " + Mix + "ButtonCancel\nclick " + Puton + "ButtonUpgrade\nclick PanelRuneBag/ToggleType_4\nclick " + Fusion + "ButtonAuto\nwait 0.3\nshow " + List + "\nclick " + Fusion + "ButtonUpgrade\nwait 0.3\nshow PanelAlert\nclick PanelAlert/ButtonSure\n" + Tip);

            // The filter shows the blue runes only; a drag puts one on blue slot 2 and a
            // double-click takes it off again; a double-click on 攻击·2阶 puts it on red slot 1.
            Assert.Contains("> show " + List + "\n" + Item + "/TextName: 守护符文·1阶\n" + Item + "/TextAttri_1: 防御+10\n" + Item + "/TextNum: 3\n>", output);
            Assert.Contains(Item + "/TextName: 攻击符文·2阶\n" + Item + "/TextAttri_1: 攻击+50\n" + Item + "/TextNum: 1\n", output);
            // Auto put-on: 2, 2, 1, 1, 1 on red 1-5 and three 守护·1阶 on blue.
            Assert.Contains("PanelHeroAttri/UIAttri/TextAttri1 (1): 攻击:160\nPanelHeroAttri/UIAttri/TextAttri1 (2): 防御:30\n", output);
            Assert.Contains("PanelUnlockBag/TextDesc: 是否使用<color=yellow>60</color>            开启符文槽", output);
            Assert.Contains("Tips(Clone)/Text: 解锁成功", output);
            Assert.Contains("PanelRuneDetail/TextName: 攻击符文·2阶", output);
            // Auto-fill takes five of the six 攻击·1阶 for the fusion.
            Assert.Contains(Item + "(Clone)/TextName: 攻击符文·1阶\n" + Item + "(Clone)/TextAttri_1: 攻击+20\n" + Item + "(Clone)/TextNum: 1\n", output);
            Assert.Contains("PanelAlert/TextDesc: 确定熔炼?", output);
            Assert.Contains("Tips(Clone)/Text: 恭喜熔炼获得 ", output);
            Assert.Contains(Mix + "ToggleMoney/Label: 钻石融合 100钻石", output);
            Assert.Contains("PanelAlert/TextDesc: 确定使用100钻石融合?", output);
            Assert.Contains("Tips(Clone)/Text: 恭喜融合获得 混合守护符文·1阶", output);

            Assert.Equal("[]", SaveEdit.Get(run, "RuneModel_PutonRuneData"));
            Assert.Equal("[{\"id\":10006,\"value\":6}]", SaveEdit.Get(run, "RuneModel_MoneyUnlockData"));
            Assert.Equal(1, SaveEdit.Counts(run, "RuneModel_RuneData", "cfgRuneId", "count").Count(1000006006));
        }
    }

    [Fact]
    public void LockedSlotsAndMismatchedMaterialsAreRefused()
    {
        // Level 1, no diamonds. Runes 2 攻击·2阶 and 7 守护·2阶 (two each), 1 攻击·1阶.
        using (var run = NewRole(0, 0, "[{\"cfgRuneId\":2,\"count\":2,\"pos\":0},{\"cfgRuneId\":7,\"count\":2,\"pos\":0},{\"cfgRuneId\":1,\"count\":1,\"pos\":0}]"))
        {
            string output = run.Play(Open
                + "click " + Puton + "FixedListRed/ItemRuneRed_2\n" + Click + "show\n"
                + "click " + Puton + "FixedListRed/ItemRuneRed_6\n" + Click + "click PanelUnlockBag/ButtonSure\n" + Tip
                // Fusion: with 攻击·2阶 in slot 1 only three free 2阶 runes are left for four slots.
                + "click " + Puton + "ButtonUpgrade\nwait 0.3\ndrag " + Item + " " + Fusion + "FixedListMaterial/ItemRuneMaterial_1\n"
                + "click " + Fusion + "ButtonAuto\n" + Tip
                + "click " + Fusion + "ButtonUpgrade\n" + Tip
                + "drag " + Item + "(Clone)#2 " + Fusion + "FixedListMaterial/ItemRuneMaterial_2\n" + Tip
                // Mix: 攻击·2阶 and 守护·2阶 differ in type, 攻击·2阶 and 攻击·1阶 in grade.
                + "click " + Fusion + "ButtonCancel\nclick " + Puton + "ButtonMix\nwait 0.3\n"
                + "drag " + Item + " " + Mix + "ItemRuneMaterial_1\ndrag " + Item + "(Clone) " + Mix + "ItemRuneMaterial_2\n" + Tip
                + "drag " + Item + "(Clone)#2 " + Mix + "ItemRuneMaterial_2\n" + Tip
                + "click " + Mix + "ButtonMixMoney\n" + Tip);

            Assert.Contains("Tips(Clone)/Text: 5级自动开启", output);
            Assert.Contains("Tips(Clone)/Text: 钻石不足60", output);
            Assert.Contains("Tips(Clone)/Text: 无法凑齐符合条件的符文", output);
            Assert.Contains("Tips(Clone)/Text: 符文不足，无法熔炼", output);
            Assert.Contains("Tips(Clone)/Text: 熔炼需要相同品质的符文", output);
            Assert.Contains("Tips(Clone)/Text: 融合需要相同类型的符文", output);
            Assert.Contains("Tips(Clone)/Text: 融合需要相同品质的符文", output);
            Assert.Contains("Tips(Clone)/Text: 材料不足，无法融合", output);

            Assert.Equal("[]", SaveEdit.Get(run, "RuneModel_MoneyUnlockData"));
            // Nothing was used up (the level battle may drop runes meanwhile).
            var runes = SaveEdit.Counts(run, "RuneModel_RuneData", "cfgRuneId", "count");
            Assert.True(runes.Count(2) >= 2 && runes.Count(7) >= 2 && runes.Count(1) >= 1);
        }
    }
}
