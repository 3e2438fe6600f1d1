/*
 * Plays the talent panel through scripted clicks and checks the tips, the detail panel, the
 * research queues and the saved talent data. One test gives the role enough experience, gold and
 * diamonds. It studies 力量 to completion, starts 坚韧 and speeds it up for a diamond, then opens the
 * VIP and paid queues. The other test checks the refusals for gold, level, prerequisite and
 * diamonds. It then moves server time an hour on and logs in again, so the queued study finishes
 * while the game was closed.
 */
using System.Text.Json.Nodes;
using Xunit;

public class TalentTests
{
    /// <summary>
    /// Prefix of the talent items in the list; the click scripts and assertions append an item name
    /// to it.
    /// </summary>
    const string Talents = "PanelTalent/ScrollViewListRune/Viewport/Content/ItemSkillTalent/";
    /// <summary>
    /// Parent of the free, VIP and paid queue lists.
    /// </summary>
    const string Queues = "PanelTalent/SubUIQueue/";
    const string Open = "click UIMain/ButtonRole\nwait 1\nclick PanelRole/ButtonTalent\nwait 0.5\n";
    // Talent 1 力量 (no prerequisite, level 1, 1000 gold); talent 2 坚韧 (力量 Lv1, level 3, 1000 gold).
    const string Strength = "click " + Talents + "ItemTalent_1\nwait 0.5\n";
    const string Toughness = "click " + Talents + "ItemTalent_2\nwait 0.5\n";
    // Tips show 0.2 s apart for one second each, after any reward tips of the level battle.
    const string Tip = "wait 0.3\nshow\nwait 0.5\nshow\n";
    /// <summary>
    /// Starts the study in the open detail panel, records the tips, then closes the panel so the
    /// next item can be clicked.
    /// </summary>
    const string Start = "click PanelTalentDetail/ButtonStart\n" + Tip + "click PanelTalentDetail/ButtonClose\n";

    [Fact]
    public void TalentsAreStudiedInTheQueueAndSpedUp()
    {
        using (var run = new GameRun())
        {
            run.Play(SaveEdit.NewRole);
            // The profile is edited only after the new role has been saved by the first Play, and
            // the changes take effect at the next login.
            SaveEdit.Profile(run, ("exp", 3100), ("gold", 100000), ("money", 1000));
            // 力量 is started and its queue slot shown, and 坚韧 is refused while the only free queue
            // is busy. 力量 is then sped up only after its 60 s have passed, and 坚韧 is started and
            // sped up at once. Last, the VIP queue shows its price and the paid queue is bought.
            string output = run.Play(SaveEdit.Login + Open
                + Strength + "show PanelTalentDetail\nclick PanelTalentDetail/ButtonStart\nwait 0.5\nshow " + Queues + "FixedListQueueFree/ItemQueue_1\nclick PanelTalentDetail/ButtonClose\n"
                + Toughness + Start
                // The speed-up is confirmed only after the study finished on server time.
                + Strength + "click PanelTalentDetail/ButtonSpeedUp\nwait 62\nclick PanelAlert/ButtonSure\n" + Tip + "click PanelTalentDetail/ButtonClose\n"
                + "show " + Talents + "ItemTalent_1\n"
                + Toughness + "click PanelTalentDetail/ButtonStart\nwait 0.5\nclick PanelTalentDetail/ButtonSpeedUp\nwait 0.3\nshow PanelAlert\nclick PanelAlert/ButtonSure\n" + Tip + "click PanelTalentDetail/ButtonClose\n"
                + "click " + Queues + "FixedListQueueVip/ItemQueue_1/ButtonOpen\nwait 0.3\nshow PanelVip/TextPrice\nclick PanelVip/ButtonClose\n"
                + "click " + Queues + "FixedListQueueMoney/ItemQueue_1/ButtonOpen\nwait 0.3\nshow PanelAlert\nclick PanelAlert/ButtonSure\nwait 0.3\n");

            Assert.Contains("PanelTalentDetail/TextName: 力量(LV0)\nPanelTalentDetail/TextUserLv: 1级\nPanelTalentDetail/TextGold: 1000金币\n", output);
            // Left time may read 00:00:5x or 00:01:00, since half a second passed before it was
            // shown.
            Assert.Matches(Queues + "FixedListQueueFree/ItemQueue_1/TextTalentName: 力量\n" + Queues + "FixedListQueueFree/ItemQueue_1/TextLeftTime: 00:0(0:5\\d|1:00)\n", output);
            // The one free queue is busy.
            Assert.Contains("Tips(Clone)/Text: 研究队列不足", output);
            // Done on server time after 60 s.
            Assert.Contains(Talents + "ItemTalent_1/TextLv: 1\n", output);
            // The speed-up for 坚韧 costs one diamond.
            Assert.Contains("PanelAlert/TextDesc: 确定使用1钻石直接完成研究?", output);
            // 力量's speed-up, confirmed after 62 s, is refused because the study is already done.
            Assert.Contains("Tips(Clone)/Text: 研究已完成，不需要加速", output);
            Assert.Contains("Tips(Clone)/Text: 坚韧(LV1)研究完成", output);
            Assert.Contains("PanelVip/TextPrice: 价格25元", output);
            // Opening a paid queue costs 500 diamonds.
            Assert.Contains("PanelAlert/TextDesc: 确定使用500钻石解锁队列?", output);

            // Both talents are at level 1, no study is queued, and one paid queue was bought.
            Assert.Equal("[{\"cfg_talent_id\":1,\"level\":1},{\"cfg_talent_id\":2,\"level\":1}]", SaveEdit.Get(run, "TalentModel_TalentData"));
            Assert.Equal("[]", SaveEdit.Get(run, "TalentModel_QueueData"));
            Assert.Equal("{\"buyMoneyQueueNum\":1}", SaveEdit.Get(run, "TalentModel_ProfileData"));
            // 1000 less one for the speed-up that was needed and 500 for the paid queue.
            Assert.Equal(499, (int)JsonNode.Parse(SaveEdit.Get(run, "UserProfile"))["money"]);
        }
    }

    [Fact]
    public void StudyNeedsGoldLevelAndPrerequisiteAndFinishesOnServerTimeWhileAway()
    {
        using (var run = new GameRun())
        {
            // A new role: level 1, no gold.
            string output = run.Play(SaveEdit.NewRole + Open + Strength + Start + Toughness + Start);
            // The first Start, for 力量, is refused for gold; the second, for 坚韧, for level.
            Assert.Contains("Tips(Clone)/Text: 金币不足，无法研究", output);
            Assert.Contains("Tips(Clone)/Text: 玩家等级不足，无法研究", output);
            Assert.Equal("[]", SaveEdit.Get(run, "TalentModel_QueueData"));

            // 1500 gold pays for one 1000-gold study, and with no diamonds the speed-up must fail.
            SaveEdit.Profile(run, ("exp", 3100), ("gold", 1500), ("money", 0));
            output = run.Play(SaveEdit.Login + Open + Toughness + Start + Strength
                + "click PanelTalentDetail/ButtonStart\nwait 0.5\nclick PanelTalentDetail/ButtonSpeedUp\n" + Tip);
            // 坚韧 needs 力量 at level 1, and 力量 is still at level 0.
            Assert.Contains("Tips(Clone)/Text: 前置天赋等级不足,无法研究", output);
            Assert.Contains("Tips(Clone)/Text: 钻石不足1", output);
            // The 力量 study waits in the queue, starting from level 0.
            Assert.Contains("\"cfg_talent_id\":1,\"start_level\":0", SaveEdit.Get(run, "TalentModel_QueueData"));

            // An hour later on the server: the study finished while the game was closed.
            run.Server.TimeOffsetSeconds = 3600;
            // A login with the server an hour ahead is enough to move the 60 s study into the
            // talent data.
            run.Play(SaveEdit.Login + "wait 2\n");
            Assert.Equal("[{\"cfg_talent_id\":1,\"level\":1}]", SaveEdit.Get(run, "TalentModel_TalentData"));
            Assert.Equal("[]", SaveEdit.Get(run, "TalentModel_QueueData"));
        }
    }
}
