/*
 * Forging panel with a hero list, six hero-part slots and two tabs for the strengthen and embed
 * views. initComponent binds the UI, builds one list item per hero from a template, subscribes to
 * part, armor and good-count events, and selects the first hero if none is set. Selection flows
 * through properties. Setting curHero marks the hero item, fills the six slots and sets curPart to
 * part 1. The curPart setter marks the slot and hands the part to both tab views. The static
 * instance points at the last panel initialized.
 */
using System.Collections.Generic;
using LitJson;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UserModel;

public class PanelForged : MonoBehaviour
{
    private static PanelForged _instance = null;

    private Button ButtonClose = null;

    private Toggle ToggleStrong = null;
    private Toggle ToggleEmbed = null;

    private StrongUI strongUI = null;
    private EmbedUI embedUI = null;

    private List<ItemHero> heroItemList = new List<ItemHero>();
    private List<ItemHeroPart> heroPartList = new List<ItemHeroPart>();

    /// <summary>
    /// Tab index: 1 shows strongUI and 2 shows embedUI; it starts at 1.
    /// </summary>
    private int curIdx = 1;
    public static PanelForged instance
    {
        get
        {
            return _instance;
        }
    }

    private Transform heroContent = null;
    private ItemHero heroItemTemplete = null;
    private ScrollRect heroScroll = null;

    public void initComponent()
    {
        _instance = this;
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();

        ToggleStrong = transform.Find("ToggleStrong").GetComponent<Toggle>();
        ToggleEmbed = transform.Find("ToggleEmbed").GetComponent<Toggle>();

        heroScroll = transform.Find("Scroll View").GetComponent<ScrollRect>();
        heroContent = transform.Find("Scroll View/Viewport/Content");
        // The existing child in Content becomes the template and the first list item, and further
        // items are cloned from it.
        heroItemTemplete = heroContent.Find("ItemHero").gameObject.AddComponent<ItemHero>();
        heroItemTemplete.initComponent(heroScroll);
        heroItemList.Add(heroItemTemplete);

        ItemHeroPart item = null;
        // Slots are numbered 1 to 6 in both the child names and getHeroPart, and a slot's
        // heroPartList index is its part number minus one.
        for (int i = 1; i <= 6; i++)
        {
            item = transform.Find("ArmorUI/ItemArmorForged" + i).gameObject.AddComponent<ItemHeroPart>();
            item.initComponent();
            heroPartList.Add(item);
        }

        ToggleStrong.onValueChanged.AddListener(delegate (bool value)
        {
            OnToggleClick(1, value);
        });

        ToggleEmbed.onValueChanged.AddListener(delegate (bool value)
        {
            OnToggleClick(2, value);
        });

        ButtonClose.onClick.AddListener(delegate ()
        {
            onButtonCloseClick();
        });
        
        strongUI = new StrongUI();
        strongUI.setUI(transform.Find("StrongUI"));
        embedUI = new EmbedUI();
        embedUI.setUI(transform.Find("EmbedUI"));

        EventsMgr.instance.AttachEvent(GameEvents.HERO_PART_CHAGNE, onHeroPartChange);
        EventsMgr.instance.AttachEvent(GameEvents.HERO_ARMOR_CHANGE, onHeroArmorChange);
        EventsMgr.instance.AttachEvent(GameEvents.GOOD_NUM_CHANGE, onGoodNumChange);

        // Runs before curHero is set because refreshHero indexes heroItemList by hero count. It
        // runs after strongUI and embedUI are created because the curHero setter reaches them
        // through refreshHeroPart.
        refershFriendList();

        if (curHero == null)
        {
            curHero = GameManager.instance.userModel.heroList[0];
        }
        refreshTab();
    }

    private void onHeroPartChange(object data)
    {
        refreshHero();
        refreshHeroPart();
    }

    private void onHeroArmorChange(object data)
    {
        refreshHero();
        refreshHeroPart();
    }

    private void onGoodNumChange(object data)
    {
        refreshHeroPart();
    }

    private void OnToggleClick(int idx, bool value)
    {
        // Only a toggle turning on changes the tab; turning one off does nothing.
        if (value)
        {
            curIdx = idx;
            refreshTab();
        }
    }

    private void refreshTab()
    {
        strongUI.SetActive(1 == curIdx);
        embedUI.SetActive(2 == curIdx);
    }

    private void refershFriendList()
    {
        int listCount = GameManager.instance.userModel.heroList.Count;
        int itemCount = heroItemList.Count;
        // Example: one item and four heroes clone three more items, while six items and four
        // heroes hide the last two. With equal counts no item is toggled, and items are never
        // destroyed.
        if (listCount > itemCount)
        {
            for (int i = 0; i < itemCount; i++)
            {
                heroItemList[i].gameObject.SetActive(true);
            }
            for (int i = 0; i < listCount - itemCount; i++)
            {
                // Each clone carries its own ItemHero component, but initComponent runs again to
                // bind the clone's children and click listener.
                ItemHero item = (ItemHero)GameObject.Instantiate(heroItemTemplete);
                item.initComponent(heroScroll);
                item.transform.parent = heroContent;
                item.transform.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
                heroItemList.Add(item);
            }
        }
        else if (listCount < itemCount)
        {
            for (int i = 0; i < listCount; i++)
            {
                heroItemList[i].gameObject.SetActive(true);
            }
            for (int i = listCount; i < itemCount; i++)
            {
                heroItemList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < listCount; i++)
        {
            // Every visible item gets its hero and this panel, so a click can set curHero.
            heroItemList[i].setHero(GameManager.instance.userModel.heroList[i], this);
        }
    }

    private SysHero _curHero = null;
    public SysHero curHero
    {
        get
        {
            return _curHero;
        }
        set {
            _curHero = value;
            refreshHero();

            // Changing the hero always resets the selection to part 1 of that hero.
            curPart = _curHero.getHeroPart(1);
        }
    }

    private SysHeroPart _curPart = null;
    public SysHeroPart curPart
    {
        set
        {
            _curPart = value;
            refreshHeroPart();
        }
    }

    private void refreshHero()
    {
        if (_curHero == null)
        {
            return;
        }
        int heroNum = GameManager.instance.userModel.heroList.Count;
        // Compares by reference, marking only the items whose hero is the current one.
        for (int i = 0; i < heroNum; i++)
        {
            heroItemList[i].setSelected(_curHero == GameManager.instance.userModel.heroList[i]);
        }
        for (int i = 1; i <= 6; i++)
        {
            heroPartList[i - 1].setHeroPart(_curHero.getHeroPart(i), this);
        }
    }

    private void refreshHeroPart()
    {
        for (int i = 1; i <= 6; i++)
        {
            // _curPart must be set before this runs, since both the slot marks and the tab views
            // read it.
            heroPartList[i - 1].setSelected(i == _curPart.part);
        }
        strongUI.setHeroPart(_curPart);
        embedUI.setHeroPart(_curPart);
    }

    private void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start()
    {
    }
	
	// Update is called once per frame
	void Update()
    {
    }
}
