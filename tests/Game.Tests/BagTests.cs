/*
 * Each test builds a bag by rewriting keys of a real saved game, replays it through the game's
 * screens, and then checks two things: the printed screen text and the saved game as it stands
 * afterwards. The first Play with GameRun.NewRole creates a role, so a saved game exists to edit.
 * EditSave then replaces the keys a test needs, and a second Play that starts with GameRun.Login
 * loads the edited save and runs the clicks. The helpers build armours, goods and role parts as
 * JSON text in the save's own format. Saved, SavedArmor and GoodCount read values back out of that
 * saved game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// Role screen, bag, armour and goods. Each test makes a role, writes the bag it
/// needs into the saved game (the game's own save format), then plays the job
/// through the screens.
/// </summary>
public class BagTests
{
    /// <summary>
    /// Role opens the role screen and waits half a second so its cells exist before the next click.
    /// Tip waits for a tip to appear, then prints the screen so the tip's text lands in the output
    /// that the asserts search.
    /// </summary>
    const string Role = "click UIMain/ButtonRole\nwait 0.5\n";
    const string Tip = "wait 0.6\nshow\n";

    /// <summary>
    /// Builds one armour in the save format, with additional attributes 3 and 4 and both special
    /// attributes zeroed and lockAttriDic set to the text "[]". Armor(10000002, 2001, 2, 1, 190)
    /// gives armour 10000002 of config 2001 and grade 2, with base attribute 1 at 190 and no
    /// affixes. The tenth argument is lockState, so passing 1 there locks the armour.
    /// </summary>
    static string Armor(int id, int cfgId, int grade, int baseId, int baseValue, int add1Id = 0, int add1Value = 0,
        int add2Id = 0, int add2Value = 0, int lockState = 0, int resetNum = 0)
    {
        return "{\"sysArmorId\":" + id + ",\"cfgArmorId\":" + cfgId + ",\"grade\":" + grade + ",\"baseAttriId\":" + baseId
            + ",\"baseAttriValue\":" + baseValue + ",\"additionalAttri1Id\":" + add1Id + ",\"additionalAttri1Value\":" + add1Value
            + ",\"additionalAttri2Id\":" + add2Id + ",\"additionalAttri2Value\":" + add2Value
            + ",\"additionalAttri3Id\":0,\"additionalAttri3Value\":0,\"additionalAttri4Id\":0,\"additionalAttri4Value\":0"
            + ",\"specailAttri1Id\":0,\"specailAttri1Value\":0,\"specailAttri2Id\":0,\"specailAttri2Value\":0"
            + ",\"lockState\":" + lockState + ",\"attriResetNumToday\":" + resetNum + ",\"lockAttriDic\":\"[]\"}";
    }

    /// <summary>
    /// Takes id and count pairs. Goods(90900, 1, 90700, 1) gives
    /// [{"cfgGoodId":90900,"count":1},{"cfgGoodId":90700,"count":1}]. An odd number of arguments
    /// makes idCount[i + 1] throw on the last id.
    /// </summary>
    static string Goods(params int[] idCount)
    {
        var items = new List<string>();
        for (int i = 0; i < idCount.Length; i += 2)
            items.Add("{\"cfgGoodId\":" + idCount[i] + ",\"count\":" + idCount[i + 1] + "}");
        return "[" + string.Join(",", items) + "]";
    }

    /// <summary>
    /// Every key of the saved game maps to an array whose second element holds that key's value as
    /// JSON text, which is why Saved reads [key][1].
    /// </summary>
    static JsonObject Load(GameRun run)
    {
        return GameRun.SavedGame(run.DataDir);
    }

    /// <summary>
    /// A key missing from the save makes the indexer give null, so the [1] that follows throws and
    /// fails the test.
    /// </summary>
    static JsonNode Saved(GameRun run, string key)
    {
        return JsonNode.Parse((string)Load(run)[key][1]);
    }

    /// <summary>Sets saved keys to JSON texts, and profile fields in UserProfile.</summary>
    static void EditSave(GameRun run, Dictionary<string, string> keys, Dictionary<string, long> profile)
    {
        // The profile is edited first and written back before the other keys. A "UserProfile"
        // entry in keys would therefore overwrite these edits. autoArmorId is set to 10000100:
        // every armour the tests write has an id below that, and the reincarnation test keeps only
        // ids under 10000100 so that it leaves out armours gained while playing.
        JsonObject user = Saved(run, "UserProfile").AsObject();
        user["autoArmorId"] = 10000100;
        foreach (var p in profile)
            user[p.Key] = p.Value;
        GameRun.SetSavedText(run.DataDir, "UserProfile", user.ToJsonString());
        foreach (var k in keys)
            GameRun.SetSavedText(run.DataDir, k.Key, k.Value);
    }

    static string RoleWith(int part, int sysArmorId)
    {
        // Always writes parts 1 to 7 at level 0 with no stones. Only the given part wears
        // sysArmorId, so RoleWith(5, 10000003) puts armour 10000003 on part 5 and leaves the other
        // six empty.
        var parts = Enumerable.Range(1, 7).Select(p => "{\"part\":" + p
            + ",\"level\":0,\"cfgStone1Id\":0,\"cfgStone2Id\":0,\"cfgStone3Id\":0,\"sysArmorId\":" + (p == part ? sysArmorId : 0) + "}");
        return "{\"parts\":[" + string.Join(",", parts) + "],\"buffs\":[],\"skills\":[],\"skillPos\":[]}";
    }

    static JsonNode SavedArmor(GameRun run, int id)
    {
        // First throws when no armour has the id, so an armour that was sold or lost fails the
        // test here.
        return Saved(run, "armors").AsArray().First(a => (int)a["sysArmorId"] == id);
    }

    static int GoodCount(GameRun run, int id)
    {
        // A good that is missing from the list counts as 0, so a stack that was used up passes as
        // 0 whether the game removed it or kept it at count 0.
        JsonNode good = Saved(run, "goods").AsArray().FirstOrDefault(g => (int)g["cfgGoodId"] == id);
        return good == null ? 0 : (int)good["count"];
    }

    /// <summary>
    /// The bag is full (3 goods + 47 armours = packNum 50), so battle drops are lost
    /// and the cells keep their order: goods 1-3, the unidentified crystal 4, the level-20 sword 5,
    /// 45 helmets after; a body armour with two affixes is worn.
    /// </summary>
    [Fact]
    public void IdentifyPutOnAndTheArmourPanelRules()
    {
        using (var run = new GameRun())
        {
            // This run only creates the role and its save; the edits below need that save to
            // exist.
            run.Play(GameRun.NewRole);
            var armors = new List<string>
            {
                Armor(10000001, 1007, 0, 7, 0),
                Armor(10000002, 2001, 2, 1, 190),
                Armor(10000003, 1005, 1, 2, 25, 1, 15, 3, 80, 0, 1),
            };
            // i runs from 4 to 48, so this adds 45 helmets with ids 10000004 to 10000048. That
            // makes 48 armours in all, but 10000003 is worn on part 5, so 47 of them sit in the
            // bag. With the 3 goods that fills packNum 50.
            for (int i = 4; i <= 48; i++)
                armors.Add(Armor(10000000 + i, 1006, 1, 3, 200));
            // userLv 1 is what keeps the level-20 sword from being put on. The 30 diamonds pay for
            // exactly one reset at 25.
            EditSave(run, new Dictionary<string, string>
            {
                ["goods"] = Goods(90900, 1, 90700, 1, 90100, 1),
                ["armors"] = "[" + string.Join(",", armors) + "]",
                ["petFragments"] = "[]",
                ["Role"] = RoleWith(5, 10000003),
            }, new Dictionary<string, long> { ["gold"] = 1000000, ["money"] = 30, ["userLv"] = 1, ["exp"] = 0 });
            // The start repairs only armours whose base value is outside their grade's range.
            run.Server.Config["notice"]["repairArmor"] = 1;

            // The script runs in this order. The sword is refused for the role's level, and the
            // worn body armour cannot come off into the full bag. ButtonUse2 on the crystal fails
            // for quantity, while ButtonUse1 identifies it and the crystal is put on. The worn
            // body armour is then sold while locked and while unlocked, failing both times.
            // Finally, with affix 1 locked, it is reset once with diamonds and twice with gold;
            // the last of these is refused because the daily count has reached 3.
            string output = run.Play(GameRun.Login + Role
                + "click PanelRole/ItemGood5\nclick PanelArmorAttri/ButtonPutOn\n" + Tip
                + "click PanelRole/ItemArmor5/ImageArmor\nclick PanelArmorAttri/ButtonPutOff\n" + Tip
                + "click PanelRole/ItemGood4\nwait 0.2\nshow PanelArmorIdentify\nclick PanelArmorIdentify/ButtonUse2\n" + Tip
                + "click PanelArmorIdentify/ButtonUse1\nwait 0.2\nclick PanelArmorAttri/ButtonPutOn\nwait 0.2\nshow PanelRole/ItemArmor7\n"
                + "click PanelRole/ItemArmor5/ImageArmor\nclick PanelArmorAttri/ButtonLock\nclick PanelArmorAttri/ButtonSell\n" + Tip
                + "click PanelArmorAttri/ButtonUnlock\nclick PanelArmorAttri/ButtonSell\n" + Tip
                + "click PanelArmorAttri/AttriItem1/ButtonLock\nwait 0.2\nshow PanelArmorAttri\n"
                + "click PanelArmorAttri/ButtonReset\nclick PanelAlert/ButtonSure\nwait 0.2\nshow PanelArmorAttri\n"
                + "click PanelArmorAttri/ToggleGold\nclick PanelArmorAttri/ButtonReset\nclick PanelAlert/ButtonSure\n"
                + "click PanelArmorAttri/ButtonReset\nclick PanelAlert/ButtonSure\n" + Tip
                + "click PanelArmorAttri/AttriItem1/ButtonUnlock\nwait 0.2\nshow PanelArmorAttri\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("等级不足20级，无法穿戴该装备", output);
            Assert.Contains("背包已满，无法卸下", output);
            Assert.Contains("PanelArmorIdentify/TextName: 铁能量水晶", output);
            Assert.Contains("数量不足", output);
            // The identified crystal is put on from the panel the identification opens.
            Assert.Contains("PanelRole/ItemArmor7/TextPutonLv: Lv.1", output);
            Assert.Contains("请先解锁", output);
            Assert.Contains("请先卸下当前装备再出售", output);
            // One locked affix: the second price of each list.
            Assert.Contains("PanelArmorAttri/ToggleGold/Label: 金币重铸 375000金币", output);
            Assert.Contains("PanelArmorAttri/ToggleMoney/Label: 钻石重铸 25钻石", output);
            // The body armour came in with attriResetNumToday 1, and the first reset, paid in
            // diamonds, raised it to 2 out of 3.
            Assert.Contains("PanelArmorAttri/TextTodayResetNum: 装备今日已重铸:2/3", output);
            Assert.Contains("今日重铸次数已满,获得佣兵可提升次数", output);
            // The search starts at the last ButtonUnlock, so the earlier 375000 price line cannot
            // satisfy it. Only the price printed after the affix is unlocked counts.
            Assert.Contains("PanelArmorAttri/ToggleGold/Label: 金币重铸 150000金币", output.Substring(output.LastIndexOf("ButtonUnlock")));
            Assert.Contains("PanelArmorAttri/AttriItem1/TextAttri: 攻击:15", output);

            JsonNode crystal = SavedArmor(run, 10000001);
            // The crystal was saved at grade 0 before identification; once identified it must hold
            // a grade from 1 to 4.
            Assert.InRange((int)crystal["grade"], 1, 4);
            JsonNode part7 = Saved(run, "Role")["parts"].AsArray().First(p => (int)p["part"] == 7);
            Assert.Equal(10000001, (int)part7["sysArmorId"]);
            Assert.Equal(0, GoodCount(run, 90900));
            // The sword's base value is within its grade's range: the repair at start left it alone.
            JsonNode sword = SavedArmor(run, 10000002);
            Assert.Equal(190, (int)sword["baseAttriValue"]);
            Assert.Equal(0, (int)sword["additionalAttri1Id"]);
            JsonNode body = SavedArmor(run, 10000003);
            // The gold reset brought the count to its limit of 3, and unlocking the affix cleared
            // lockState. Affix 1 still holds id 1 at 15 because it was locked through every reset.
            Assert.Equal(3, (int)body["attriResetNumToday"]);
            Assert.Equal(0, (int)body["lockState"]);
            Assert.Equal(1, (int)body["additionalAttri1Id"]);
            Assert.Equal(15, (int)body["additionalAttri1Value"]);
            // 30 diamonds less the 25 paid for the first reset leaves 5.
            Assert.Equal(5, (int)Saved(run, "UserProfile")["money"]);
            // 1000000 less one gold reset at 375000 is 625000. The top of the range leaves room
            // for gold gained while the script plays.
            Assert.InRange((int)Saved(run, "UserProfile")["gold"], 625000, 630000);
        }
    }

    /// <summary>
    /// Bag pages and their unlock price, the attribute panel, bulk sell by grade
    /// (a locked armour stays), auto-sell of the grades a box drops, and reincarnation at level 50.
    /// </summary>
    [Fact]
    public void BagPagesSellByGradeAndReincarnation()
    {
        using (var run = new GameRun())
        {
            run.Play(GameRun.NewRole);
            // Three grade-1 armours, of which 10000003 is locked, and two grade-2 armours. Level
            // 50 with this exp lets the role reincarnate, and the auto-sell list starts empty.
            EditSave(run, new Dictionary<string, string>
            {
                ["goods"] = Goods(90900, 1, 90700, 1, 100002, 1, 90100, 1),
                ["armors"] = "[" + Armor(10000001, 1005, 1, 2, 25) + "," + Armor(10000002, 1005, 1, 2, 25) + ","
                    + Armor(10000003, 1005, 1, 2, 25, 0, 0, 0, 0, 1) + "," + Armor(10000004, 2001, 2, 1, 190) + ","
                    + Armor(10000005, 2001, 2, 1, 190) + "]",
                ["petFragments"] = "[]",
                ["ArmorModel_AutoSell"] = "[]",
            }, new Dictionary<string, long> { ["money"] = 600, ["packNum"] = 50, ["userLv"] = 50, ["exp"] = 405230 });

            // Page 3 unlocks for 500 of the 600 diamonds, leaving 100, so page 4's price of 1000
            // is refused. The grade-1 row of the bulk sell sells the two unlocked armours for 200
            // gold and keeps the locked one. Grades 2 and 3 are ticked for auto-sell before the
            // rare box is opened. The first reincarnation click succeeds; by the second, the
            // button is hidden.
            string output = run.Play(GameRun.Login + "click UIMain/ImageHead\nwait 0.5\nshow PanelRole\n"
                + "click PanelRole/ImageLockPage3\nwait 0.2\nshow PanelUnlockBag\nclick PanelUnlockBag/ButtonSure\n" + Tip
                + "click PanelRole/ImageLockPage4\nwait 0.2\nshow PanelUnlockBag\nclick PanelUnlockBag/ButtonSure\n" + Tip
                + "click PanelUnlockBag/ButtonCancel\nclick PanelRole/TogglePage3\nclick PanelRole/TogglePage3\nwait 0.2\nshow PanelRole\n"
                + "click PanelRole/TogglePage1\nclick PanelRole/TogglePage1\n"
                + "click PanelRole/ButtonAttri\nwait 0.2\nshow PanelHeroAttri\nclick PanelHeroAttri/ButtonClose\n"
                + "click PanelRole/ButtonSell\nwait 0.2\nshow PanelSell\nclick PanelSell/ItemSellingArmor1/ButtonSell\n" + Tip
                + "show PanelSell\nclick PanelSell/ToggleGrade2\nclick PanelSell/ToggleGrade3\nclick PanelSell/ButtonClose\n"
                + "click PanelRole/ItemGood3\nwait 0.2\nshow PanelGoodBox/TextName\nclick PanelGoodBox/ButtonUse\n" + Tip
                + "click PanelRole/ButtonReincarnationLevel\n" + Tip + "click PanelRole/ButtonReincarnationLevel\n" + Tip);

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("PanelUnlockBag/TextDesc: 是否使用<color=yellow>500</color>", output);
            Assert.Contains("解锁成功!", output);
            Assert.Contains("PanelUnlockBag/TextDesc: 是否使用<color=yellow>1000</color>", output);
            Assert.Contains("钻石不足1000", output);
            string page3 = output.Substring(output.IndexOf("click PanelRole/TogglePage3"));
            Assert.Contains("PanelRole/ItemGood1/TextNum: 1", output);
            // Only the stretch between opening page 3 and going back to page 1 is searched. The
            // first good's count must not be printed there, because that good sits on page 1.
            Assert.DoesNotContain("ItemGood1/TextNum", page3.Substring(0, page3.IndexOf("TogglePage1")));
            Assert.Contains("PanelHeroAttri/UIAttri/TextAttri1 (1): 经验值:", output);
            Assert.Contains("PanelHeroAttri/TextTotalCharge: 当前累计充值:0", output);
            Assert.Contains("PanelSell/ItemSellingArmor1/TextName: 普通 X 2", output);
            Assert.Contains("金币+200", output);
            // The search starts after the sale's gold tip, so this checks the list as it stands
            // after the grade-1 row is gone.
            Assert.Contains("PanelSell/ItemSellingArmor1/TextName: 优秀 X 2", output.Substring(output.IndexOf("金币+200")));
            Assert.Contains("PanelGoodBox/TextName: 稀有宝箱", output);
            Assert.Contains("装备自动出售金币", output);
            Assert.Contains("UIMain/TextLv: 1转1级", output);
            // At the highest reincarnation the button is hidden.
            Assert.Contains("ButtonReincarnationLevel is not active", output);

            JsonNode user = Saved(run, "UserProfile");
            // 50 cells plus the 25 of page 3 give 75; page 4 was never bought.
            Assert.Equal(75, (int)user["packNum"]);
            // 600 less the 500 for page 3; battle drops may add diamonds.
            Assert.InRange((int)user["money"], 100, 599);
            Assert.Equal(1, (int)user["reincarnationLv"]);
            // Ids of 10000100 and above are dropped so that armours won while playing do not
            // count. What is left is the locked armour, which bulk sell skipped, and both grade-2
            // armours.
            Assert.Equal(new[] { 10000003, 10000004, 10000005 },
                Saved(run, "armors").AsArray().Select(a => (int)a["sysArmorId"]).Where(id => id < 10000100).OrderBy(id => id));
            Assert.Contains("{\"id\":2,\"value\":1}", (string)Load(run)["ArmorModel_AutoSell"][1]);
            // The single rare box 100002 was used up when it was opened.
            Assert.Equal(0, GoodCount(run, 100002));
        }
    }

    /// <summary>
    /// Every kind of good from the bag, from the last cell back so the cells keep their
    /// places: compose gems (the count chooser keeps to what the stack allows), open a box and a
    /// pack, use a buff and an exp potion, compose strengthening stones and go to the forge, sell
    /// the scrolls, sell and use a pet fragment, and use hang-up potions up to the daily limit.
    /// </summary>
    [Fact]
    public void UseSellAndComposeGoods()
    {
        using (var run = new GameRun())
        {
            run.Play(GameRun.NewRole);
            // Eight stacks and one pet with 2 fragments. The stack of 7 gives the compose test its
            // numbers: 7 gems at 3 per compose make at most 2.
            EditSave(run, new Dictionary<string, string>
            {
                ["goods"] = Goods(91100, 6, 90800, 1, 90900, 2, 90700, 6, 90500, 1, 90600, 1, 100001, 1, 90100, 7),
                ["armors"] = "[]",
                ["petFragments"] = "[{\"cfgPetId\":1,\"count\":2}]",
            }, new Dictionary<string, long>());

            // Uses one hang-up potion and closes the reward panel it opens. Five of these, then
            // one more use, reach the daily limit of 5.
            string hangUp = "click PanelGoodBuff/ButtonUse\nwait 0.2\nclick PanelHangUpReward/ButtonClose\n";
            // The cells are worked from the highest number down so that emptied cells do not shift
            // the ones still to be clicked. In the compose panel, 5 is typed, cut to 2 and lowered
            // to 1 by ButtonMinu, so one level-2 gem is made.
            string output = run.Play(GameRun.Login + Role
                + "click PanelRole/ItemGood9\nclick PanelGoodGemstone/ButtonCompose\nwait 0.2\nshow PanelGoodCompose\n"
                + "type PanelGoodCompose/InputNum 5\nclick PanelGoodCompose/ButtonMinu\nclick PanelGoodCompose/ButtonCompose\n" + Tip
                + "click PanelGoodCompose/ButtonClose\nclick PanelGoodGemstone/ButtonClose\n"
                + "click PanelRole/ItemGood8\nwait 0.2\nshow PanelGoodBox/TextName\nclick PanelGoodBox/ButtonUse\n" + Tip
                + "click PanelRole/ItemGood7\nclick PanelGoodBuff/ButtonUse\n" + Tip
                + "click PanelRole/ItemGood6\nwait 0.2\nshow PanelGoodPack/TextName\nclick PanelGoodPack/ButtonUse\n" + Tip
                + "click PanelRole/ItemGood5\nclick PanelGoodStrongStone/ButtonCompose\nwait 0.2\nshow PanelGoodCompose\n"
                + "click PanelGoodCompose/ButtonCompose\n" + Tip + "click PanelGoodCompose/ButtonClose\n"
                + "click PanelGoodStrongStone/ButtonStrong\nwait 0.2\nshow PanelForged/StrongUI\nclick PanelForged/ButtonClose\n"
                + "click PanelRole/ItemGood4\nwait 0.2\nshow PanelGoodIdentifyScroll/TextName\nclick PanelGoodIdentifyScroll/ButtonSell\n" + Tip
                + "click PanelRole/ItemGood3\nclick PanelGoodBuff/ButtonUse\n" + Tip
                + "click PanelRole/ItemGood1\nclick PanelGoodBuff/ButtonSell\n" + Tip
                + "click PanelGoodBuff/ButtonUse\nwait 0.2\nshow PanelPet/TextName\nclick PanelPet/ButtonClose\nclick PanelGoodBuff/ButtonClose\n"
                + "click PanelRole/ItemGood2\nwait 0.2\nshow PanelGoodBuff/TextName\n" + hangUp + hangUp + hangUp + hangUp + hangUp
                + "click PanelGoodBuff/ButtonUse\n" + Tip);

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("PanelGoodCompose/TextName: 3 合 1", output);
            Assert.Contains("PanelGoodCompose/TextNameDst: 攻击宝石Lv2", output);
            // 5 is more than 7 gems make (2), so it is cut to 2, then one less.
            Assert.Contains("合成获得 攻击宝石Lv2*1", output);
            Assert.Contains("PanelGoodBox/TextName: 普通宝箱", output);
            Assert.Contains("Hero 基础攻击+20", output);
            Assert.Contains("PanelGoodPack/TextName: 新手礼包", output);
            Assert.Contains("PanelGoodCompose/TextName: 5 合 1", output);
            Assert.Contains("合成获得 进阶石*", output);
            Assert.Contains("PanelForged/StrongUI/TextStone: 强化石:", output);
            Assert.Contains("PanelGoodIdentifyScroll/TextName: 低级鉴定卷轴", output);
            Assert.Contains("金币+400", output);
            Assert.Contains("增加1000经验", output);
            Assert.Contains("PanelPet/TextName: 小火龙", output);
            Assert.Contains("PanelGoodBuff/TextName: 挂机卷轴(1小时)", output);
            Assert.Contains("已达到每日使用上限5次", output);

            // Six in the stack, less the five uses the daily limit allowed, leaves one; the sixth
            // use was refused.
            Assert.Equal(1, GoodCount(run, 91100));
            Assert.Contains("{\"id\":1,\"value\":5}", (string)Load(run)["hangUpGoodUse"][1]);
            foreach (int used in new[] { 90800, 90900, 90500, 90600, 100001 })
                Assert.Equal(0, GoodCount(run, used));
            Assert.True(GoodCount(run, 90101) >= 1);
            Assert.True(GoodCount(run, 90400) >= 1);
            // The pet's fragments started at 2, and one is left after the sell and the use.
            Assert.Equal(1, (int)Saved(run, "petFragments")[0]["count"]);
            // The first buff's value of 20 matches the +20 base attack that the buff good's tip
            // showed.
            Assert.Equal(20, (int)Saved(run, "Role")["buffs"][0]["value"]);
        }
    }
}
