/*
 * Result popup for two kinds of battle. setResult fills a normal result with experience, gold and
 * drop text and hides the rank widgets. setAreanResult records the arena win, the defender id and
 * the diamond reward, and hides the close button. Activating the panel after that starts
 * arenaModel.arenaBattleEnd in OnEnable. Its callback shows the close button again and, on
 * success, fills in best rank, current rank and the positioned change marker; the isArena flag
 * links the setter to OnEnable.
 */
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelBossResult : MonoBehaviour
{
    private Image ImageWin = null;
    private Image ImageFail = null;

    private Text TextExp = null;
    private Text TextGold = null;
    private Text TextFragment = null;

    private Text TextBestRank = null;
    private Text TextCurRank = null;
    private Text TextMoney = null;

    private Image ImageMoney = null;

    private Text TextRankChange = null;
    private Image ImageChangeUp = null;
    private Image ImageChangeDown = null;
    private Image ImageNoChange = null;

    private Button ButtonClose = null;

    /// <summary>
    /// Set by setAreanResult and cleared only by setResult, so every later activation repeats the
    /// arena request until a normal result is set.
    /// </summary>
    private bool isArena = false;
    private bool isArenaWin = false;
    private string defenderId = null;

    public void initComponent()
    {
        ImageWin = transform.Find("ImageWin").GetComponent<Image>();
        ImageFail = transform.Find("ImageFail").GetComponent<Image>();

        TextExp = transform.Find("TextExp").GetComponent<Text>();
        TextGold = transform.Find("TextGold").GetComponent<Text>();
        TextFragment = transform.Find("TextFragment").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();

        TextBestRank = transform.Find("TextBestRank").GetComponent<Text>();
        TextCurRank = transform.Find("TextCurRank").GetComponent<Text>();
        TextMoney = transform.Find("TextMoney").GetComponent<Text>();
        ImageMoney = transform.Find("ImageMoney").GetComponent<Image>();
        TextRankChange = transform.Find("TextRankChange").GetComponent<Text>();

        ImageChangeUp = transform.Find("ImageChangeUp").GetComponent<Image>();
        ImageChangeDown = transform.Find("ImageChangeDown").GetComponent<Image>();
        ImageNoChange = transform.Find("ImageNoChange").GetComponent<Image>();

        ButtonClose.onClick.AddListener(delegate ()
        {
            onButtonCloseClick();
        });
    }

    private void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the panel into normal mode and clears isArena so OnEnable sends no arena request.
    /// Example: exp 1200 with addedExp 200 shows 1200 followed by (+200).
    /// </summary>
    public void setResult(bool isWin, long exp, int gold, long addedExp, int addedGold, string dropItems)
    {
        isArena = false;
        TextExp.gameObject.SetActive(true);
        TextFragment.gameObject.SetActive(true);
        TextGold.gameObject.SetActive(true);
        TextBestRank.gameObject.SetActive(false);
        TextCurRank.gameObject.SetActive(false);
        TextMoney.gameObject.SetActive(false);
        ImageMoney.gameObject.SetActive(false);
        TextRankChange.gameObject.SetActive(false);
        ImageChangeUp.gameObject.SetActive(false);
        ImageChangeDown.gameObject.SetActive(false);
        ImageNoChange.gameObject.SetActive(false);

        ImageWin.gameObject.SetActive(isWin);
        ImageFail.gameObject.SetActive(!isWin);
        TextExp.text = "经 验:  " + exp + "(+" + addedExp + ")";
        TextGold.text = "金 币:  " + gold + "(+" + addedGold + ")";
        TextFragment.text = "掉 落: \n" + dropItems;
    }

    /// <summary>
    /// Only stores state and toggles widgets; the request goes out in OnEnable, so this must be
    /// called before the panel is set active.
    /// </summary>
    public void setAreanResult(bool isWin, int money, string defenderId)
    {
        isArena = true;
        isArenaWin = isWin;
        this.defenderId = defenderId;

        TextExp.gameObject.SetActive(false);
        TextFragment.gameObject.SetActive(false);
        TextGold.gameObject.SetActive(false);
        TextBestRank.gameObject.SetActive(true);
        TextCurRank.gameObject.SetActive(true);
        // The diamond text and icon appear only when money is above zero; with 0 both stay hidden
        // and the text is left unchanged.
        TextMoney.gameObject.SetActive(true && money > 0);
        ImageMoney.gameObject.SetActive(true && money > 0);
        ImageWin.gameObject.SetActive(isWin);
        ImageFail.gameObject.SetActive(!isWin);
        if (TextMoney.gameObject.activeSelf)
        {
            TextMoney.text = "获得钻石：" + money;
        }
        TextRankChange.gameObject.SetActive(false);
        ImageChangeUp.gameObject.SetActive(false);
        ImageChangeDown.gameObject.SetActive(false);
        ImageNoChange.gameObject.SetActive(false);

        TextBestRank.gameObject.SetActive(false);
        TextCurRank.gameObject.SetActive(false);
        TextRankChange.gameObject.SetActive(false);

        // The close button stays hidden until onArenaBattleEnd runs, so the panel cannot be closed
        // while the arena call is pending.
        ButtonClose.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if (!isArena)
        {
            return;
        }
        // The coroutine runs on this component, so Unity stops it if the panel is deactivated
        // before it finishes.
        StartCoroutine(GameManager.instance.arenaModel.arenaBattleEnd(defenderId, isArenaWin, onArenaBattleEnd));
    }

    private void refreshRankInfo(int rankChange, int bestRank, int curRank)
    {
        TextRankChange.gameObject.SetActive(true);
        // A negative change means the rank number went down, so it shows the up arrow. A positive
        // change shows the down arrow, and zero shows neither.
        ImageChangeUp.gameObject.SetActive(true && rankChange < 0);
        ImageChangeDown.gameObject.SetActive(true && rankChange > 0);
        ImageNoChange.gameObject.SetActive(false);

        TextBestRank.gameObject.SetActive(true);
        TextCurRank.gameObject.SetActive(true);
        TextRankChange.gameObject.SetActive(true);

        TextBestRank.text = "历史最高排名: <color=red> " + bestRank + "</color>";
        TextCurRank.text = "当前排名: <color=green> " + curRank + "</color>";
        if (rankChange == 0)
        {
            TextRankChange.text = "(无变更)";
        }
        else
        {
            // Example: oriRank 10 and newRank 7 give rankChange -3, the up arrow and the number 3
            // in the text.
            TextRankChange.text = "(   " + Mathf.Abs(rankChange) + ")";
        }

        // Places the change text 10 units right of the end of the current-rank text using
        // preferredWidth, then the markers 30 units right of the change text's origin. Example:
        // current rank at x 100 with width 120 puts the change text at 230 and the markers at 260.
        TextRankChange.rectTransform.localPosition = new Vector3(TextCurRank.rectTransform.localPosition.x + TextCurRank.preferredWidth + 10,TextRankChange.rectTransform.localPosition.y, TextRankChange.rectTransform.localPosition.z);
        ImageChangeUp.rectTransform.localPosition = new Vector3(TextRankChange.rectTransform.localPosition.x + 30, ImageChangeUp.rectTransform.localPosition.y, ImageChangeUp.rectTransform.localPosition.z);
        ImageChangeDown.rectTransform.localPosition = new Vector3(TextRankChange.rectTransform.localPosition.x + 30, ImageChangeDown.rectTransform.localPosition.y, ImageChangeDown.rectTransform.localPosition.z);
        ImageNoChange.rectTransform.localPosition = new Vector3(TextRankChange.rectTransform.localPosition.x + 30, ImageNoChange.rectTransform.localPosition.y, ImageNoChange.rectTransform.localPosition.z);
    }

    private void onArenaBattleEnd(bool isSuc, int oriRank, int newRank)
    {
        ButtonClose.gameObject.SetActive(true);
        // On a failed call the close button is still restored, but the rank labels stay hidden as
        // setAreanResult left them.
        if (!isSuc)
        {
            return;
        }
        // The change is the new rank minus the old one, and the best rank is read from arenaModel
        // after the call.
        refreshRankInfo(newRank - oriRank, GameManager.instance.arenaModel.bestArenaRank, newRank);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
