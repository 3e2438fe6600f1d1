/*
 * Shows the player's arena battle history one server page at a time and draws each entry from the
 * player's side. On enable, the panel gives its Pager page 0 of 0 and asks arenaModel for page 1.
 * Later page changes come from the Pager's buttons through onPageHandle. Each request first
 * empties the list, then runs arenaModel.loadBattleLogList as a coroutine. Its callback hands the
 * returned page and page count to the Pager and the entries to the scroll list. ItemBattleLog rows
 * use isMeAttacker to decide which side of the battle was the player's, then show the opponent's
 * level and name with the player's own rank change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace PanelArenaBattleLogSpace
{
    public class PanelArenaBattleLog : PanelBase
    {
        private Button ButtonClose;
        private old.ScrollViewList<ItemBattleLog, LogBattle> ScrollViewLogList;
        private Button ButtonFirstPage;
        private Button ButtonPrePage;
        private Button ButtonNextPage;
        private Pager pager;

        public override void initComponent()
        {
            ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
            ScrollViewLogList = new old.ScrollViewList<ItemBattleLog, LogBattle>();
            ScrollViewLogList.init(transform, "ScrollViewLogList", "ItemBattleLog");

            ButtonFirstPage = transform.Find("ButtonFirstPage").GetComponent<Button>();
            ButtonPrePage = transform.Find("ButtonPrePage").GetComponent<Button>();
            ButtonNextPage = transform.Find("ButtonNextPage").GetComponent<Button>();
            pager = new Pager();
            // onPageHandle is the callback handed to the Pager, and it is the only route by which
            // a page change reaches this panel.
            pager.initPage(ButtonFirstPage, ButtonPrePage, ButtonNextPage, onPageHandle);

            ButtonClose.onClick.AddListener(delegate { this.onButtonCloseClick(); });
        }

        void OnEnable()
        {
            // Page 0 of 0 stays on the pager until the first reply reaches onLoadLogList, which
            // replaces it with the server's page and total.
            pager.setPage(0, 0);
            refreshList(1);
        }

        private void onPageHandle(int page)
        {
            refreshList(page);
        }

        private void refreshList(int page)
        {
            // Clearing first keeps the previous page's rows off screen while the request runs, and
            // if the request fails the list simply stays empty.
            ScrollViewLogList.setData(null);
            // The coroutine runs on this MonoBehaviour, so Unity stops it if the panel's
            // GameObject is deactivated before the reply arrives, and the callback then never
            // runs.
            StartCoroutine(arenaModel.loadBattleLogList(page, onLoadLogList));
        }

        private void onLoadLogList(bool isSuc, List<LogBattle> logList, int page, int totalPage)
        {
            // On failure nothing is updated: the pager keeps its earlier page and the list stays
            // as refreshList cleared it.
            if (!isSuc)
                return;
            // The page shown comes from the reply, not from the request, so the pager follows what
            // the server actually returned.
            pager.setPage(page, totalPage);
            ScrollViewLogList.setData(logList);
        }

        private void onButtonCloseClick()
        {
            this.gameObject.SetActive(false);
        }
    }

    class ItemBattleLog : old.ItemScrollViewBase
    {
        private Text TextResult;
        private Image ImageHead;
        private Text TextLevel;
        private Text TextName;
        private Text TextTime;
        private Text TextRankChange;
        private Text TextNoChange;

        private Image ImageIcon_up;
        private Image ImageIcon_down;

        /// <summary>
        /// Channels are written as 0-255 values and divided by 255 to fit Color's 0-1 range; the
        /// win and fail colours are reused for the rank-change text.
        /// </summary>
        public static Color winColor = new Color(33f / 255, 233f / 255, 26f / 255);
        public static Color failColor = new Color(197f / 255, 35f / 255, 35f / 255);
        public static Color drawColor = new Color(255f / 255, 255f / 255, 255f / 255);

        private LogBattle _log;
        public override void initComponent(ScrollRect scrollRect)
        {
            TextResult = transform.Find("TextResult").GetComponent<Text>();
            ImageHead = transform.Find("ImageHead").GetComponent<Image>();
            TextLevel = transform.Find("TextLevel").GetComponent<Text>();
            TextName = transform.Find("TextName").GetComponent<Text>();
            TextTime = transform.Find("TextTime").GetComponent<Text>();
            TextRankChange = transform.Find("TextRankChange").GetComponent<Text>();
            TextNoChange = transform.Find("TextNoChange").GetComponent<Text>();
            ImageIcon_up = transform.Find("ImageIcon_up").GetComponent<Image>();
            ImageIcon_down = transform.Find("ImageIcon_down").GetComponent<Image>();
        }

        public override void setData(object data)
        {
            _log = data as LogBattle;
            refresh();
        }

        private void refresh()
        {
            // A null or non-LogBattle item returns here and leaves the row showing whatever it
            // displayed before.
            if (_log == null) {
                return;
            }

            // When the player attacked, the result is read as is and the opponent is the defender.
            // The else branch inverts win and loss and shows the attacker as the opponent.
            if (_log.isMeAttacker)
            {
               
                if (_log.isAttackerWin)
                {
                    TextResult.text = "胜";
                    TextResult.color = winColor;
                }
                else if (_log.isAttackFail) {
                    TextResult.text = "负";
                    TextResult.color = failColor;
                }
                else
                {
                    TextResult.text = "平";
                    TextResult.color = drawColor;
                }

                TextLevel.text = "Lv." + _log.defender_lv;
                TextName.text = _log.defender_name;
                // The code treats a larger rank number as worse. Equal before and after shows only
                // the no-change text and hides the change text and both icons.
                TextNoChange.gameObject.SetActive(_log.attacker_rank_after == _log.attacker_rank_before);
                TextRankChange.gameObject.SetActive(!TextNoChange.gameObject.activeSelf);
                // Both icons are switched on here whenever the rank changed, and the block below
                // turns off the one that does not apply.
                ImageIcon_up.gameObject.SetActive(!TextNoChange.gameObject.activeSelf);
                ImageIcon_down.gameObject.SetActive(!TextNoChange.gameObject.activeSelf);
                if (TextRankChange.gameObject.activeSelf)
                {
                    // Example: before 5 and after 8 makes isDownUp true, which gives failColor,
                    // the down icon and "-3". Before 8 and after 5 gives winColor, the up icon and
                    // "+3".
                    bool isDownUp = _log.attacker_rank_after > _log.attacker_rank_before;
                    TextRankChange.color = isDownUp ? failColor : winColor;
                    ImageIcon_up.gameObject.SetActive(!isDownUp);
                    ImageIcon_down.gameObject.SetActive(isDownUp);
                    if (isDownUp) {
                        TextRankChange.text = "-" + (_log.attacker_rank_after - _log.attacker_rank_before);
                    }
                    else {
                        TextRankChange.text = "+" + (_log.attacker_rank_before - _log.attacker_rank_after);
                    }
                }
            }
            else
            {
                if (_log.isAttackerWin)
                {
                    TextResult.text = "负";
                    TextResult.color = failColor;
                }
                else if(_log.isAttackFail) {
                    TextResult.text = "胜";
                    TextResult.color = winColor;
                }
                else
                {
                    TextResult.text = "平";
                    TextResult.color = drawColor;
                }

                TextLevel.text = "Lv." + _log.attacker_lv;
                TextName.text = _log.attacker_name;
                // Same rank display as the attacker branch, but driven by the defender's before
                // and after ranks because the player was the defender.
                TextNoChange.gameObject.SetActive(_log.defender_rank_after == _log.defender_rank_before);
                TextRankChange.gameObject.SetActive(!TextNoChange.gameObject.activeSelf);
                ImageIcon_up.gameObject.SetActive(!TextNoChange.gameObject.activeSelf);
                ImageIcon_down.gameObject.SetActive(!TextNoChange.gameObject.activeSelf);
                if (TextRankChange.gameObject.activeSelf)
                {
                    bool isDownUp = _log.defender_rank_after > _log.defender_rank_before;
                    TextRankChange.color = isDownUp ? failColor: winColor;
                    ImageIcon_up.gameObject.SetActive(!isDownUp);
                    ImageIcon_down.gameObject.SetActive(isDownUp);
                    if (isDownUp) {
                        TextRankChange.text = "-" + (_log.defender_rank_after - _log.defender_rank_before);
                    } else
                    {
                        TextRankChange.text = "+" + (_log.defender_rank_before - _log.defender_rank_after);
                    }
                }
            }

            // The time text is set for every non-null log, whichever side the player was on.
            TextTime.text = _log.timeFormat;
        }
    }
}
