/*
 * Paged arena ranking list with a second loader behind the my-rank button. On enable the Pager is
 * given page 0 of 0 and page 1 is requested. Page buttons call onPageHandle, and the my-rank
 * button calls arenaModel.loadArenaMyRankList. Both loaders report to onLoadRankList, which takes
 * the page and total from the reply, so after a my-rank request the Pager shows whatever page the
 * server returned. ItemRankPlayer rows show icons instead of a number for ranks 1 to 3 and flag
 * the player's own row.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelArenaRank : PanelBase
{
    private Button ButtonClose;
    private old.ScrollViewList<ItemRankPlayer, SysArenaRank> rankList;
    private Button ButtonMyRank;

    private Button ButtonFirstPage;
    private Button ButtonPrePage;
    private Button ButtonNextPage;
    private Pager pager;


    public override void initComponent()
    {
        rankList = new old.ScrollViewList<ItemRankPlayer, SysArenaRank>();
        rankList.init(transform, "Scroll View", "ItemRankPlayer");

        ButtonMyRank = transform.Find("ButtonMyRank").GetComponent<Button>();

        ButtonFirstPage = transform.Find("ButtonFirstPage").GetComponent<Button>();
        ButtonPrePage = transform.Find("ButtonPrePage").GetComponent<Button>();
        ButtonNextPage = transform.Find("ButtonNextPage").GetComponent<Button>();
        pager = new Pager();
        pager.initPage(ButtonFirstPage, ButtonPrePage, ButtonNextPage, onPageHandle);

        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonClose.onClick.AddListener(delegate { this.onButtonCloseClick(); });
        ButtonMyRank.onClick.AddListener(onButtonMyRankClick);
    }

    void onButtonMyRankClick()
    {
        // This request does not clear the list first, unlike refreshList, so the current rows stay
        // visible until the reply replaces them.
        StartCoroutine(arenaModel.loadArenaMyRankList(onLoadRankList));
    }

    void onPageHandle(int page)
    {
        refreshList(page);
    }

    void OnEnable () {
        pager.setPage(0, 0);
        refreshList(1);
    }

    void refreshList(int page)
    {
        // Clearing first hides the old page while loading. A failed load leaves the list empty and
        // the pager unchanged.
        rankList.setData(null);
        StartCoroutine(arenaModel.loadAreanRankList(page, onLoadRankList));
    }

    void onLoadRankList(bool isSuc, System.Collections.Generic.List<SysArenaRank> arenaRankList, int page,int totalPage)
    {
        if (!isSuc)
            return;
        // Page and total come from the reply, so the same callback serves both the paged request
        // and the my-rank request.
        pager.setPage(page, totalPage);
        rankList.setData(arenaRankList);
    }

    /// <summary>
    /// Nothing is applied here, because all loading starts from OnEnable.
    /// </summary>
    public override void setData(object data)
    {
       
    }

    void onButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }

}

class ItemRankPlayer : old.ItemScrollViewBase
{
    private Image ImageIcon_1;
    private Image ImageIcon_2;
    private Image ImageIcon_3;
    private Text TextRank;
    private Image ImageHead;
    private Text TextLevel;
    private Text TextName;
    private Text TextRate;
    private Text TextHP;
    private Image ImageIconMe;
    private old.FixedList<ItemArenaSkill, CfgManager.CfgSkill> skillList;
    private SysArenaRank _rankData;

    public override void initComponent(ScrollRect scrollRect)
    {
        ImageIcon_1 = transform.Find("ImageIcon_1").GetComponent<Image>();
        ImageIcon_2 = transform.Find("ImageIcon_2").GetComponent<Image>();
        ImageIcon_3 = transform.Find("ImageIcon_3").GetComponent<Image>();
        ImageIconMe = transform.Find("ImageIconMe").GetComponent<Image>();
        TextRank = transform.Find("TextRank").GetComponent<Text>();
        ImageHead = transform.Find("ImageHead").GetComponent<Image>();
        TextLevel = transform.Find("TextLevel").GetComponent<Text>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        TextRate = transform.Find("TextRate").GetComponent<Text>();
        TextHP = transform.Find("TextHP").GetComponent<Text>();
        skillList = new old.FixedList<ItemArenaSkill, CfgManager.CfgSkill>();
        // Skill slots are looked up directly under the row's own transform, not under a child
        // container as in the arena player rows.
        skillList.createList(transform, "ItemPlayerSkill_", false);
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

        // Example: rank 2 shows only ImageIcon_2, and rank 7 shows only TextRank. A rank of 0 or
        // below shows neither an icon nor a number.
        ImageIcon_1.gameObject.SetActive(1 == _rankData.rank);
        ImageIcon_2.gameObject.SetActive(2 == _rankData.rank);
        ImageIcon_3.gameObject.SetActive(3 == _rankData.rank);
        // The self marker does not depend on rank, so the player's row can also carry a top-three
        // icon.
        ImageIconMe.gameObject.SetActive(_rankData.isSelf);
        TextRank.gameObject.SetActive(_rankData.rank > 3);

        TextRank.text = "" + _rankData.rank;
        TextLevel.text = "Lv." + _rankData.lv;
        TextName.text = _rankData.name;
        TextRate.text = "胜率:" + _rankData.sucRate;
        TextHP.text = "血量:" + _rankData.hp;

        skillList.setData(_rankData.skillList);
    }


}

class ItemArenaSkill : old.ItemBase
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
        // A null skill hides the icon and keeps the old sprite on the hidden image.
        ImageSkill.gameObject.SetActive(null != cfgSkill);
        if (cfgSkill == null)
        {
            return;
        }
        ImageSkill.sprite = cfgSkill.imageSprite;
    }
}
