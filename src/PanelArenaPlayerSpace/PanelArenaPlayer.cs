/*
 * Main arena panel: it lists challengeable opponents, shows the player's wins, rank, win rate,
 * remaining challenges and season state, and opens the reward, battle-log and ranking panels.
 * setData runs refresh, which compares server time with the season times from arenaModel and sets
 * isSeasonOpen. OnEnable then either clears the list when the season is closed or loads targets
 * through arenaModel.loadArenaList. Game events keep the panel current: a battle start closes it,
 * a battle end reloads targets now or marks them stale for the next enable, and day or
 * challenge-time changes redraw the remaining-challenge label. Each ItemArenaPlayer row keeps the
 * opponent record it was clicked with and asks arenaModel for that opponent's details before
 * starting the battle.
 */
using UnityEngine;
using UnityEngine.UI;


namespace PanelArenaPlayerSpace
{
    public class PanelArenaPlayer : PanelBase
    {
        private Button ButtonClose;
        private old.ScrollViewList<ItemArenaPlayer, SysArenaRank> ScrollViewPlayer;
        private Button ButtonRewardLog;
        private Text TextSucNum;
        private Text TextLeftNum;
        private Text TextSucRate;
        private Text TextMyRank;
        private Button ButtonBattleLog;
        private Button ButtonRefresh;
        private Button ButtonRank;
        private Button ButtonUpdate;
        private Button ButtonAdd;
        private Text TextSeasonDesc;
        /// <summary>
        /// Set only by refresh, which is reached through setData. It is false until setData has
        /// run, so an enable before that shows an empty list.
        /// </summary>
        private bool isSeasonOpen;

        /// <summary>
        /// Starts true so the first open with an open season loads targets. onArenaBattleEnd sets
        /// it again when a battle ends while the panel is hidden.
        /// </summary>
        private bool isNeedRefresh = true;

        public override void initComponent()
        {
            ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
            ScrollViewPlayer = new old.ScrollViewList<ItemArenaPlayer, SysArenaRank>();
            ScrollViewPlayer.init(transform, "ScrollViewPlayer", "ItemArenaPlayer");
            ButtonRewardLog = transform.Find("ButtonRewardLog").GetComponent<Button>();
            TextSucNum = transform.Find("TextSucNum").GetComponent<Text>();
            TextLeftNum = transform.Find("TextLeftNum").GetComponent<Text>();
            TextSucRate = transform.Find("TextSucRate").GetComponent<Text>();
            TextMyRank = transform.Find("TextMyRank").GetComponent<Text>();
            ButtonBattleLog = transform.Find("ButtonBattleLog").GetComponent<Button>();
            ButtonRefresh = transform.Find("ButtonRefresh").GetComponent<Button>();
            ButtonRank = transform.Find("ButtonRank").GetComponent<Button>();
            ButtonUpdate = transform.Find("ButtonUpdate").GetComponent<Button>();
            ButtonAdd = transform.Find("ButtonAdd").GetComponent<Button>();
            TextSeasonDesc = transform.Find("TextSeasonDesc").GetComponent<Text>();

            ButtonClose.onClick.AddListener(delegate { this.onButtonCloseClick(); });
            ButtonRewardLog.onClick.AddListener(delegate { this.onButtonRewardLogClick(); });
            ButtonBattleLog.onClick.AddListener(delegate { this.onButtonBattleLogClick(); });
            ButtonRefresh.onClick.AddListener(delegate { this.onButtonRefreshClick(); });
            ButtonRank.onClick.AddListener(delegate { this.onButtonRankClick(); });
            ButtonUpdate.onClick.AddListener(delegate { this.onButtonUpdateClick(); });
            ButtonAdd.onClick.AddListener(delegate { this.onButtonAddClick(); });

            // These handlers are attached once, in initComponent and not in OnEnable.
            // onArenaBattleEnd checks activeSelf because a battle can end while this panel is
            // hidden.
            EventsMgr.instance.AttachEvent(GameEvents.ARENA_BATTLE_START, onArenaBattleStart);
            EventsMgr.instance.AttachEvent(GameEvents.ARENA_BATTLE_END, onArenaBattleEnd);
            EventsMgr.instance.AttachEvent(GameEvents.ARENA_CHALLENGE_TIME_CHANGE, onChallengeTimeReset);
            EventsMgr.instance.AttachEvent(GameEvents.DAY_CHANGE, onDayChange);

            // Fills the challenge label once at setup. After that it changes only through the
            // day-change and challenge-time events.
            refreshChallengeTime();
        }

        void OnEnable()
        {
            if (!isSeasonOpen) {
                ScrollViewPlayer.setData(null);
                return;
            }
            // Placeholder texts replace the previous numbers until onListLoaded fills in fresh
            // ones after the reply.
            if (isNeedRefresh)
            {
                isNeedRefresh = false;
                TextSucNum.text = "获胜次数：--";
                TextMyRank.text = "我的排名：--";
                TextSucRate.text = "我的胜率：--";
                ScrollViewPlayer.setData(null);
                refreshTargetList();
            }

            // This check runs on every enable with an open season, not only when a reload is due.
            // autoUploadMyTroop still sends nothing unless the role's hasResetHeroAttri flag is
            // set.
            if (GameManager.instance.cfgManager.needAutoUploadArenaInfo)
            {
                autoUploadMyTroop();
            }
        }

        private void autoUploadMyTroop()
        {
            if (GameManager.instance.userModel.role.hasResetHeroAttri) {
                // The automatic upload passes 3, where the manual update button passes 2.
                StartCoroutine(arenaModel.uploadArenaInfo(3, onAutoUploadArenaInfo));
            }
        }
        private void onAutoUploadArenaInfo(bool suc, string msg) {
            // Clearing the flag after success stops later enables from uploading again. On failure
            // the flag stays set, so the next enable retries and the error is only logged.
            if (suc)
            {
                GameManager.instance.userModel.role.hasResetHeroAttri = false;
            }
            else
            {
                LogManager.instance.postMsg("自动上传竞技场数据失败:" + msg);
            }
        }

        void refreshChallengeTime()
        {
            // Example: 3 battles left and a configured free count of 5 put "3/5" after the label
            // prefix.
            TextLeftNum.text = "剩余决斗次数：" + arenaModel.leftBattleNum + "/" + GameManager.instance.cfgManager.arenaChallengeFreeTime;
        }

        void onDayChange(object data)
        {
            refreshChallengeTime();
        }
        void onChallengeTimeReset(object data)
        {
            refreshChallengeTime();
        }

        void onArenaBattleStart(object data)
        {
            onButtonCloseClick();
        }

        void onArenaBattleEnd(object data)
        {
            // When the panel is showing, targets reload at once. When it is hidden, for example
            // after onArenaBattleStart closed it, the reload waits for the next OnEnable through
            // isNeedRefresh, and that OnEnable only reloads if isSeasonOpen is true.
            if (this.gameObject.activeSelf)
            {
                 refreshTargetList();
            }else
            {
                isNeedRefresh = true;
            }
        }

        public override void setData(object data)
        {
            refresh();
        }

        private void refresh()
        {
            // Reset first so that any branch that does not open the season leaves the panel
            // closed.
            isSeasonOpen = false;
          
            // Comparisons are strict, so a server time equal to firstSeasonStartTime or to
            // curSeasonEndTime falls into the open case.
            if (TimeUtils.instance.serverTime < (arenaModel.firstSeasonStartTime))
            {
                TextMyRank.text = "我的排名：--" ;
                TextSeasonDesc.text = "首赛季即将在" + TimeUtils.instance.getMonthDateHourByTimeStamp(arenaModel.firstSeasonStartTime) + "开启，敬请期待";
            }
            else if (TimeUtils.instance.serverTime > arenaModel.curSeasonEndTime)
            {
                // Between seasons the label gives the next start time and the rank shows as being
                // processed.
                TextSeasonDesc.text = "本赛季数据整理中,赛季休战" + ",下赛季开始开始时间:" + TimeUtils.instance.getMonthDateHourByTimeStamp(arenaModel.nextSeasonStartTime);
                TextMyRank.text = "我的排名：整理中";
            }
            else
            {
                isSeasonOpen = true;
                TextSeasonDesc.text = string.Empty;
            }
        }

        private void onListLoaded(bool isSuc, string msg)
        {
            // On failure the list stays as refreshTargetList cleared it, and the self info keeps
            // its placeholders.
            if (!isSuc) {
                return;
            }
            ScrollViewPlayer.setData(arenaModel.targetList);
            refreshSelfInfo();
        }

        private void refreshSelfInfo()
        {
            TextSucNum.text = "获胜次数：" + arenaModel.winNum;
            TextMyRank.text = "我的排名：第" + arenaModel.areanRank + "名";
            // Example: winNum 7 and failNum 3 put 7 wins and 3 losses in the bracket, while
            // sucRate is printed unchanged before it.
            TextSucRate.text = "我的胜率：" + arenaModel.sucRate + "(" + arenaModel.winNum + "胜" + arenaModel.failNum + "负)";
        }

        private void refreshTargetList() {
            // This checks arenaModel.isSeasonOpening, a flag held by the model, not this panel's
            // isSeasonOpen. When it is false, only a tip is shown and the list is left as it was.
            if (!arenaModel.isSeasonOpening)
            {
                showTips("赛季未开启");
                return;
            }
            ScrollViewPlayer.setData(null);
            StartCoroutine(arenaModel.loadArenaList(onListLoaded));
        }

        private void onButtonCloseClick() {
            this.gameObject.SetActive(false);
        }

        private void onButtonRewardLogClick()
        {
            GameManager.instance.viewManager.showPanel<PanelArenaReward>();
        }

        private void onButtonBattleLogClick()
        {
            GameManager.instance.viewManager.showPanel<PanelArenaBattleLogSpace.PanelArenaBattleLog>();
        }

        private void onButtonRefreshClick()
        {
            refreshTargetList();
        }
        private void onButtonRankClick()
        {
            GameManager.instance.viewManager.showPanel<PanelArenaRank>();
        }

        private void onButtonAddClick()
        {
            int price = GameManager.instance.cfgManager.arenaChallengeBuyTimePrice;
            // The reset happens only after the alert is confirmed, through
            // onSureResetChallengeTime, and the challenge label is not redrawn here.
            GameManager.instance.viewManager.showAlert("确定使用" + price + "钻石重置决斗次数?", onSureResetChallengeTime);
        }

        void onSureResetChallengeTime(object data)
        {
            arenaModel.resetyChallengeTime();
        }

        private void onButtonUpdateClick()
        {
            // The result is reported to the player as a tip or a warning, whereas the automatic
            // upload only logs failures.
            StartCoroutine(arenaModel.uploadArenaInfo(2, onUploadArenaInfo));
        }

        private void onUploadArenaInfo(bool suc, string msg)
        {
            if (suc)
            {
                GameManager.instance.viewManager.showTips("更新成功");
            }
            else
            {
                GameManager.instance.viewManager.showWarning(msg);
            }
        }
    }

    class ItemArenaPlayer : old.ItemScrollViewBase
    {
        private Image ImageBg;
        private old.FixedList<ItemPlayerSkill, CfgManager.CfgSkill> FixListSkill;
        private Image ImageHead;
        private Text TextLevel;
        private Text TextName;
        private Text TextRate;
        private Text TextRank;
        private Text TextHP;
        private Button ButtonBattle;

        /// <summary>
        /// _rankData follows whichever record the row currently displays; _pendingTarget is the
        /// record captured at the last battle click.
        /// </summary>
        private SysArenaRank _rankData;
        private SysArenaRank _pendingTarget;

        public override void initComponent(ScrollRect scrollRect)
        {
            ImageBg = transform.Find("ImageBg").GetComponent<Image>();
            FixListSkill = new old.FixedList<ItemPlayerSkill, CfgManager.CfgSkill>();
            FixListSkill.createList(transform.Find("FixListSkill"), "ItemPlayerSkill_", false);
            ImageHead = transform.Find("ImageHead").GetComponent<Image>();
            TextLevel = transform.Find("TextLevel").GetComponent<Text>();
            TextName = transform.Find("TextName").GetComponent<Text>();
            TextRate = transform.Find("TextRate").GetComponent<Text>();
            TextRank = transform.Find("TextRank").GetComponent<Text>();
            TextHP = transform.Find("TextHP").GetComponent<Text>();
            ButtonBattle = transform.Find("ButtonBattle").GetComponent<Button>();
            ButtonBattle.onClick.AddListener(delegate { this.onButtonBattleClick(); });
            
        }

        private void onButtonBattleClick()
        {
            // The remaining-challenge check runs before the null check, so the warning appears
            // even on a row with no data.
            if (GameManager.instance.arenaModel.leftBattleNum <= 0) {
                GameManager.instance.viewManager.showWarning("今日挑战次数已用完");
                return;
            }
            if (_rankData == null)
            {
                return;
            }
            // The opponent is fetched by rank. The record is kept at click time, so a row recycled
            // before the reply arrives does not change the opponent.
            _pendingTarget = _rankData;
            StartCoroutine(GameManager.instance.arenaModel.loadTargetInfo(_rankData.rank,OnInfoLoaded));
        }

        private void OnInfoLoaded(bool isSuc, string data)
        {
            // On failure no battle starts and no message is shown.
            if (!isSuc)
                return;

            // The record used is the one captured at the latest click, and the downloaded data
            // string is passed along unchanged.
            GameManager.instance.arenaModel.battleWithPlayer(_pendingTarget, data);
        }

        public override void setData(object data)
        {
            _rankData = data as SysArenaRank;
            refresh();
        }

        private void refresh()
        {
            if (_rankData == null) {
                return;
            }

            TextRank.text = "排名：" + _rankData.rank;
            TextLevel.text = "Lv." + _rankData.lv;
            TextName.text = _rankData.name;
            TextRate.text = "胜率:" + _rankData.sucRate;
            TextHP.text = "血量:" + _rankData.hp;
            // The skill slots receive the record's skill list, and each slot shows or hides its
            // icon in ItemPlayerSkill.refresh.
            FixListSkill.setData(_rankData.skillList);
            // The rank text colour comes from the armor grade config entry looked up by the
            // record's grade.
            TextRank.color = GameManager.instance.cfgManager.getArmorGrade(_rankData.grade).unityColor;
        }

    }

    class ItemPlayerSkill : old.ItemBase
    {
        private Image ImageBg;
        private Image ImageSkill;
        private CfgManager.CfgSkill cfgSkill;

        public override void initComponent()
        {
            ImageBg = this.transform.Find("ImageBg").GetComponent<Image>();
            ImageSkill = this.transform.Find("ImageSkill").GetComponent<Image>();
        }

        public override void setData(object data)
        {
            cfgSkill = data as CfgManager.CfgSkill;
            refresh();
        }

        private void refresh()
        {
            // A null entry hides the icon and returns early, leaving the previous sprite on the
            // hidden image.
            ImageSkill.gameObject.SetActive(null != cfgSkill);
            if (cfgSkill == null) {
                return;
            }
            ImageSkill.sprite = cfgSkill.imageSprite;
        }
    }
   
}
