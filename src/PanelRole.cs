/*
 * Drives the role panel: a paged bag grid of 25 ItemGood slots, seven ItemArmor slots for the
 * selected hero, up to ten hero toggles, and buttons that open other views. initComponent finds
 * every child, wires listeners, subscribes to model events and publishes the instance through the
 * static property. OnEnable redraws the bag, hero toggles and current hero each time the panel is
 * shown. After that, model events for goods, hero armor, bag unlocks and user level redraw only
 * the parts they affect. curPage and curHeroIdx hold the selection that those redraws read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelRole : MonoBehaviour {

    private static PanelRole _instance = null;
    private Toggle TogglePage1;
    private Toggle TogglePage2;
    private Toggle TogglePage3;
    private Toggle TogglePage4;
    private Toggle TogglePage5;
    private Button ButtonArrange;
    private Button ButtonClose;
    private Button ButtonAttri;
    private Button ButtonSell;
    private Button ButtonRune;
    private Button ButtonTalent;
    private Button ButtonReincarnationLevel;
    private Image ImageLockPage1;
    private Image ImageLockPage2;
    private Image ImageLockPage3;
    private Image ImageLockPage4;
    private Image ImageLockPage5;
    private Text TextMaxReinLv;
    /// <summary>
    /// Zero-based index into userModel.heroList, set by the hero toggles and read by
    /// refreshCurHero.
    /// </summary>
    private int curHeroIdx = 0;

    private List<Toggle> toggleHeroList = new List<Toggle>();
    /// <summary>
    /// Number of hero toggles looked up in initComponent; refershFriendList walks the same count.
    /// </summary>
    public const int MAX_FRIEND_NUM = 10;
    private List<ItemGood> goodItemList = new List<ItemGood>();
    private List<ItemArmor> armorItemList = new List<ItemArmor>();
    private UserModel.SysHero _curHero = null;

    public static PanelRole instance {
        get {
            return _instance;
        }
    }

    public void initComponent() {
        // Set first, so the static instance property returns this panel as soon as initialization
        // starts.
        _instance = this;
        Transform tf = null;
        ItemGood item = null;

        //  显示页面
        for (int i = 1; i <= PAGE_NUM; i++) {
            // Children ItemGood1 to ItemGood25 each get an ItemGood, one per slot of a page;
            // refreshBag fills goodItemList by position.
            tf = transform.Find("ItemGood" + i);
            item = tf.gameObject.AddComponent<ItemGood>();
            item.initComponent();
            goodItemList.Add(item);
        }
        //  页面按钮
        TogglePage1 = transform.Find("TogglePage1").GetComponent<Toggle>();
        TogglePage2 = transform.Find("TogglePage2").GetComponent<Toggle>();
        TogglePage3 = transform.Find("TogglePage3").GetComponent<Toggle>();
        TogglePage4 = transform.Find("TogglePage4").GetComponent<Toggle>();
        TogglePage5 = transform.Find("TogglePage5").GetComponent<Toggle>();
        //  整理按钮
        ButtonArrange = transform.Find("ButtonArrange").GetComponent<Button>();
        //  关闭按钮
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        //  属性按钮
        ButtonAttri = transform.Find("ButtonAttri").GetComponent<Button>();
        //  符文按钮
        ButtonRune = transform.Find("ButtonRune").GetComponent<Button>();
        //  天赋按钮
        ButtonTalent = transform.Find("ButtonTalent").GetComponent<Button>();
        //  转生按钮
        ButtonReincarnationLevel = transform.Find("ButtonReincarnationLevel").GetComponent<Button>();
        TextMaxReinLv = transform.Find("TextMaxReinLv").GetComponent<Text>();
        //  解锁按钮
        ImageLockPage1 = transform.Find("ImageLockPage1").GetComponent<Image>();
        ImageLockPage2 = transform.Find("ImageLockPage2").GetComponent<Image>();
        ImageLockPage3 = transform.Find("ImageLockPage3").GetComponent<Image>();
        ImageLockPage4 = transform.Find("ImageLockPage4").GetComponent<Image>();
        ImageLockPage5 = transform.Find("ImageLockPage5").GetComponent<Image>();
        // All five lock images share one handler, so the dialog does not depend on which page's
        // lock was clicked.
        EventTriggerListener.Get(ImageLockPage1.gameObject).onClick = onUnlockClick;
        EventTriggerListener.Get(ImageLockPage2.gameObject).onClick = onUnlockClick;
        EventTriggerListener.Get(ImageLockPage3.gameObject).onClick = onUnlockClick;
        EventTriggerListener.Get(ImageLockPage4.gameObject).onClick = onUnlockClick;
        EventTriggerListener.Get(ImageLockPage5.gameObject).onClick = onUnlockClick;

        //  出售按钮
        ButtonSell = transform.Find("ButtonSell").GetComponent<Button>();

        ItemArmor itemArmor = null;
        //  这里是选择护甲了
        for (int i = 1; i <= 7; i++) {
            // Slots are numbered 1 to 7 through setPart, matching refreshCurHero, where list index
            // 0 shows getHeroPart(1).
            itemArmor = transform.Find("ItemArmor" + i).gameObject.AddComponent<ItemArmor>();
            itemArmor.initComponent();
            armorItemList.Add(itemArmor);
            // setPart runs after initComponent, which has already cleared the slot with
            // setArmor(null); the part number is used only by the selection event.
            itemArmor.setPart(i);
        }

        Toggle toggleHero = null;
        for (int i = 1; i <= MAX_FRIEND_NUM; i++) {
            toggleHero = transform.Find("ToggleHero" + i).GetComponent<Toggle>();
            // Copied into a per-iteration local because a for-loop variable is shared by all
            // iterations; capturing i directly would make every lambda see its final value, 11.
            int idx = i - 1;
            toggleHero.onValueChanged.AddListener((bool value) => {
                OnToggleHeroClick(idx, value);
            });
            toggleHeroList.Add(toggleHero);
        }
        // Toggles report both switching on and switching off; OnToggleClick acts only on true, so
        // a page switch runs refreshBag once.
        TogglePage1.onValueChanged.AddListener((bool value) => {
            OnToggleClick(1, value);
        });
        TogglePage2.onValueChanged.AddListener((bool value) => {
            OnToggleClick(2, value);
        });
        TogglePage3.onValueChanged.AddListener((bool value) => {
            OnToggleClick(3, value);
        });
        TogglePage4.onValueChanged.AddListener((bool value) => {
            OnToggleClick(4, value);
        });
        TogglePage5.onValueChanged.AddListener((bool value) => {
            OnToggleClick(5, value);
        });

        ButtonArrange.onClick.AddListener(() => {
            onButtonArrangeClick();
        });

        ButtonClose.onClick.AddListener(() => {
            onButtonCloseClick();
        });

        ButtonAttri.onClick.AddListener(() => {
            onButtonAttriClick();
        });

        ButtonSell.onClick.AddListener(() => {
            onButtonSellClick();
        });

        ButtonRune.onClick.AddListener(onButtonRuneClick);
        ButtonTalent.onClick.AddListener(onButtonTalentClick);
        ButtonReincarnationLevel.onClick.AddListener(onButtonReincarnationLevelClick);
        // Goods and hero-armor changes redraw the bag, bag unlocks re-enable page toggles, and
        // user level changes update the reincarnation controls.
        EventsMgr.instance.AttachEvent(GameEvents.GOOD_NUM_CHANGE, onGoodNumChange);
        EventsMgr.instance.AttachEvent(GameEvents.HERO_ARMOR_CHANGE, onHeroArmorChange);
        EventsMgr.instance.AttachEvent(GameEvents.UNLOCK_BAG, onUnlockBag);
        EventsMgr.instance.AttachEvent(GameEvents.USER_LEVEL_UPGRADE, onUserLevelChange);
        
        // Page toggles are matched to the current bag capacity here, while the bag and hero are
        // drawn by OnEnable using the page and hero index set just below.
        refreshPageToggle();
        refreshonReincarnationLevel();
        curPage = 1;
        curHeroIdx = 0;
    }

    private void refreshonReincarnationLevel() {
        // Exactly one of the max-level text and the reincarnation button is visible; the button is
        // interactable only when the model reports that an upgrade is possible.
        TextMaxReinLv.gameObject.SetActive(GameManager.instance.userModel.isMaxReincarnationLevel());
        ButtonReincarnationLevel.gameObject.SetActive(!GameManager.instance.userModel.isMaxReincarnationLevel());
        if (ButtonReincarnationLevel.gameObject.activeSelf) {
            ButtonReincarnationLevel.interactable = GameManager.instance.userModel.canUpgradeReincarnationLevel();
        }
    }
    private void onUserLevelChange(object data) {
        refreshonReincarnationLevel();
    }

    private void onUnlockClick(GameObject go) {
        // The price is read from the model at click time, so the dialog text shows the current
        // unlock cost.
        GameManager.instance.viewManager.showUnlockBag("扩展背包", "是否使用<color=yellow>" + GameManager.instance.userModel.curUnlockPrice + "</color>            购买一页扩展背包", GameManager.instance.userModel.unlockBag);
    }

    private void onGoodNumChange(object data) {
        refreshBag();
    }


    private void onHeroArmorChange(object data) {
        refreshCurHero();
        refreshBag();
    }
    private void onUnlockBag(object data) {
        refreshPageToggle();
    }
    private void OnToggleClick(int page, bool value) {
        // Ignores the off notification, so only the newly selected page redraws the bag.
        if (value) {
            curPage = page;
            refreshBag();
        }
    }
    private void OnToggleHeroClick(int idx, bool value) {
        // Ignores the off notification; only the newly selected hero is loaded.
        if (value) {
            curHeroIdx = idx;
            refreshCurHero();
        }
    }

    private void refershFriendList() {
        // Shows the first heroNum toggles and hides the rest; heroes past the tenth get no toggle.
        int heroNum = GameManager.instance.userModel.heroList.Count;

        for (int i = 0; i < MAX_FRIEND_NUM; i++) {
            toggleHeroList[i].gameObject.SetActive(i < heroNum);
        }
    }

    public UserModel.SysHero curHero {
        get {
            return _curHero;
        }
    }


    private void refreshCurHero() {
        // Requires curHeroIdx to be a valid index into heroList; the hero is cached in _curHero
        // for curHero and the attribute button.
        _curHero = GameManager.instance.userModel.heroList[curHeroIdx];

        int needNum = armorItemList.Count;
        ItemArmor item = null;
        for (int i = 0; i < needNum; i++) {
            item = armorItemList[i];
            // List index i maps to part i + 1, so the first slot shows part 1; a null sysArmor
            // makes the slot show its empty grid.
            item.setArmor(_curHero.getHeroPart(i + 1).sysArmor);
        }
    }

    private void refreshPageToggle() {
        // Page count is bag capacity divided by 25, rounded up. For example, packNum 60 gives 2.4,
        // so 3 pages, which makes toggles 1 to 3 usable and shows lock images 4 and 5. The float
        // cast stops the division from truncating to 2.
        int pageNum = (int)Mathf.Ceil((float)GameManager.instance.userModel.packNum / PAGE_NUM);
        TogglePage1.interactable = 1 <= pageNum;
        TogglePage2.interactable = 2 <= pageNum;
        TogglePage3.interactable = 3 <= pageNum;
        TogglePage4.interactable = 4 <= pageNum;
        TogglePage5.interactable = 5 <= pageNum;
        // Each lock image shows exactly over a page whose toggle is not interactable, and clicking
        // it opens the unlock dialog.
        ImageLockPage1.gameObject.SetActive(!TogglePage1.interactable);
        ImageLockPage2.gameObject.SetActive(!TogglePage2.interactable);
        ImageLockPage3.gameObject.SetActive(!TogglePage3.interactable);
        ImageLockPage4.gameObject.SetActive(!TogglePage4.interactable);
        ImageLockPage5.gameObject.SetActive(!TogglePage5.interactable);
    }
    private int curPage = 1;
    private const int PAGE_NUM = 25;

    private void refreshBag() {
        // Fetches at most PAGE_NUM items for curPage; the list is shorter when the page is not
        // full.
        List<UserModel.SysPackItem> sysGoodList = GameManager.instance.userModel.getPackPageList(curPage, PAGE_NUM);
        int num = sysGoodList.Count;
        int needNum = goodItemList.Count;
        ItemGood item = null;
        int pos = 0;
        for (int i = 0; i < needNum; i++) {
            item = goodItemList[i];
            // pos is the one-based slot number across all pages: page 3 with i = 10 gives 2 * 25 +
            // 10 + 1 = 61.
            pos = (curPage - 1) * PAGE_NUM + i + 1;
            // Slots past bag capacity get setGood(null, true); with packNum 60, slot 61 takes this
            // branch. Slots within capacity but beyond the fetched items get setGood(null).
            if (pos > GameManager.instance.userModel.packNum) {
                item.setGood(null, true);
            } else if (i >= num) {
                item.setGood(null);
            } else {
                item.setGood(sysGoodList[i]);
            }
        }
    }

    private void onButtonArrangeClick() {

    }

    private void onButtonCloseClick() {
        this.gameObject.SetActive(false);
    }

    private void onButtonAttriClick() {
        // No hero cached yet means there is nothing to show, so the click is ignored.
        if(_curHero != null) {
            GameManager.instance.viewManager.showHeroAttri(_curHero);
        }
    }

    private void onButtonSellClick() {
        GameManager.instance.viewManager.showArmorSell();
    }

    private void onButtonRuneClick() {
        NewViewReg.instance.showPanel("PanelRuneBag", null);
    }

    private void onButtonTalentClick() {
        NewViewReg.instance.showPanel("PanelTalent", null);
    }

    private void onButtonReincarnationLevelClick() {
        // Only asks the model to upgrade; the panel redraws its reincarnation controls through the
        // USER_LEVEL_UPGRADE subscription when that event is raised.
        GameManager.instance.userModel.upgradeReincarnationLevel();
    }

    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// Runs each time the panel becomes active, so a panel hidden by onButtonCloseClick is redrawn
    /// from the model when shown again.
    /// </summary>
    void OnEnable() {
        refreshBag();
        refershFriendList();
        refreshCurHero();
    }

    // Update is called once per frame
    void Update() {

    }
}
