/*
 * Armor detail panel: initComponent finds the child widgets, attaches item components to numbered
 * attribute and stone children, builds the suit lists and subscribes to game events, and must run
 * before setArmor. setArmor stores the armor and target hero, and refresh redraws everything from
 * the armor: name, strengthening, attributes, socketed stones, suit pieces and tiers, lock state
 * and reset costs. Buttons forward put on, take off, sell, lock, unlock and reset to userModel or
 * the armor; lock and attribute changes come back through the subscribed events, which redraw the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelArmorAttri : MonoBehaviour
{
    Button ButtonClose;
    Text TextName;
    Text TextStrongLv;
    Text TextBaseAttri;
    Text TextStrongAdded;
    Text TextPutonLv;
    Text TextSellGold;

    Text TextAttriStone;
    Image ImageArmor;
    Button ButtonPutOn;
    Button ButtonPutOff;
    Button ButtonSell;
    Image ImageArmorGrade;
    Text TextNoAttri;
    Text TextNoAttriSpecail;
    Image ImageLock;
    Button ButtonLock;
    Button ButtonUnlock;

    Button ButtonReset;
    Text TextNoSuit;
    Image ImageResetHelp;
    Toggle ToggleGold;
    Toggle ToggleMoney;
    Text resetGoldText;
    Text resetMoneyText;
    Text TextTodayResetNum;

    old.FixedList<ItemSuit, CfgManager.CfgArmor> suitArmorList;
    old.FixedList<ItemSuitEffect, CfgArmorSuitEffect> suitEffectList;

    /// <summary>
    /// Filled in initComponent from numbered children; refresh indexes four additional, two special
    /// and three stone slots, so the prefab needs at least that many of each.
    /// </summary>
    private List<ItemArmorAttri> additionAttriList = new List<ItemArmorAttri>();
    private List<ItemArmorAttri> specialAttriList = new List<ItemArmorAttri>();
    private List<ItemArmorStone> stoneList = new List<ItemArmorStone>();

    UserModel.SysHero hero;
    UserModel.SysArmor armor;
    /// <summary>
    /// One TipData reused for every help click.
    /// </summary>
    TipData attriResetData = new TipData();

    private Dictionary<int, int> lockStateDic = new Dictionary<int, int>();
    public PanelArmorAttri() { }

    /// <summary>
    /// Called explicitly rather than by Unity; refresh and the event handlers rely on the fields
    /// set here.
    /// </summary>
    public void initComponent()
    {
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        TextStrongLv = transform.Find("TextStrongLv").GetComponent<Text>();
        TextBaseAttri = transform.Find("TextBaseAttri").GetComponent<Text>();
        TextStrongAdded = transform.Find("TextStrongAdded").GetComponent<Text>();
        TextPutonLv = transform.Find("TextPutonLv").GetComponent<Text>();
        TextSellGold = transform.Find("TextSellGold").GetComponent<Text>();
        TextNoAttri = transform.Find("TextNoAttri").GetComponent<Text>();
        TextNoSuit = transform.Find("TextNoSuit").GetComponent<Text>();
        TextNoAttriSpecail = transform.Find("TextNoAttriSpecail").GetComponent<Text>();
        TextTodayResetNum = transform.Find("TextTodayResetNum").GetComponent<Text>();
        TextAttriStone = transform.Find("TextAttriStone").GetComponent<Text>();
        ImageArmor = transform.Find("ImageArmor").GetComponent<Image>();
        ImageResetHelp = transform.Find("ImageResetHelp").GetComponent<Image>();
        ImageArmorGrade = transform.Find("ImageArmorGrade").GetComponent<Image>();
        ButtonPutOn = transform.Find("ButtonPutOn").GetComponent<Button>();
        ButtonPutOff = transform.Find("ButtonPutOff").GetComponent<Button>();
        ButtonSell = transform.Find("ButtonSell").GetComponent<Button>();
        ImageLock = transform.Find("ImageLock").GetComponent<Image>();
        ButtonLock = transform.Find("ButtonLock").GetComponent<Button>();
        ButtonUnlock = transform.Find("ButtonUnlock").GetComponent<Button>();
        ButtonReset = transform.Find("ButtonReset").GetComponent<Button>();

        ButtonClose.onClick.AddListener(() => { onButtonCloseClick(); });
        ButtonPutOn.onClick.AddListener(() => { onButtonPutOnClick(); });
        ButtonPutOff.onClick.AddListener(() => { onButtonPutOffClick(); });
        ButtonSell.onClick.AddListener(() => { onButtonSellClick(); });
        ButtonLock.onClick.AddListener(() => { onButtonLockClick(); });
        ButtonUnlock.onClick.AddListener(() => { onButtonUnlockClick(); });
        ButtonReset.onClick.AddListener(() => { onButtonResetClick(); });

        ToggleGold = transform.Find("ToggleGold").GetComponent<Toggle>();
        ToggleMoney = transform.Find("ToggleMoney").GetComponent<Toggle>();
        resetGoldText = transform.Find("ToggleGold/Label").GetComponent<Text>();
        resetMoneyText = transform.Find("ToggleMoney/Label").GetComponent<Text>();

        Transform t = null;

        ItemArmorAttri itemAdditionAttri = null;
        // Scans AttriItem1, AttriItem2 and so on until a name is missing, so a gap ends the scan:
        // children 1, 2 and 4 give two slots.
        for (int i = 1; ; i++)
        {
            t = transform.Find("AttriItem" + i);
            if (null == t)
            {
                break;
            }
            // The item component is added at runtime and initialised at once, before it joins the
            // list.
            itemAdditionAttri = t.gameObject.AddComponent<ItemArmorAttri>();
            itemAdditionAttri.initComponent();
            additionAttriList.Add(itemAdditionAttri);
        }

        for (int i = 1; ; i++)
        {
            t = transform.Find("AttriItemSpecail" + i);
            if (null == t)
            {
                break;
            }
            itemAdditionAttri = t.gameObject.AddComponent<ItemArmorAttri>();
            itemAdditionAttri.initComponent();
            specialAttriList.Add(itemAdditionAttri);
        }

        ItemArmorStone itemStone = null;
        for (int i = 1; ; i++)
        {
            t = transform.Find("StoneItem" + i);
            if (null == t)
            {
                break;
            }
            itemStone = t.gameObject.AddComponent<ItemArmorStone>();
            itemStone.initComponent();
            stoneList.Add(itemStone);
        }

        suitArmorList = new old.FixedList<ItemSuit, CfgManager.CfgArmor>();
        // Suit piece and suit tier rows are found by name prefix.
        suitArmorList.createList(this.transform, "SuitItem_", true);
        suitEffectList = new old.FixedList<ItemSuitEffect, CfgArmorSuitEffect>();
        suitEffectList.createList(this.transform, "SuitEffectItem_", true);

        EventTriggerListener.Get(ImageResetHelp.gameObject).onClick = onImageResetHelpClick;
        // Armor state and attribute changes redraw the whole panel, lock changes only the lock
        // widgets, and hero attribute and day changes only the daily reset count.
        EventsMgr.instance.AttachEvent(GameEvents.ARMOR_STATE_CHANGE, onArmorStateChange);
        EventsMgr.instance.AttachEvent(GameEvents.ARMOR_LOCKSTATE_CHANGE, onArmorLockStateChange);
        EventsMgr.instance.AttachEvent(GameEvents.ARMOR_ATTRI_CHANGE, onArmorAttriChange);
        EventsMgr.instance.AttachEvent(GameEvents.HERO_ATTRI_CHANGE, onHeroAttriChange);
        EventsMgr.instance.AttachEvent(GameEvents.DAY_CHANGE, onDayChange);
    }

    private void onImageResetHelpClick(GameObject data)
    {
        // Fills the shared TipData with the reset help title and text, then opens PanelTip with
        // it.
        attriResetData.name = "重铸说明";
        attriResetData.desc = "重铸装备附加属性。\n特殊属性、锁定的属性不会被重铸。";
        GameManager.instance.viewManager.showPanel<PanelTip>(attriResetData);
    }

    private void onDayChange(System.Object data)
    {
        refreshArmorAttriResetNum();
    }

    /// <summary>
    /// Shows today's reset count for this armor against the daily cap from userModel.
    /// </summary>
    private void refreshArmorAttriResetNum()
    {
        if (armor == null)
        {
            return;
        }
        TextTodayResetNum.text = "装备今日已重铸:" + armor.attriResetNumToday + "/" + GameManager.instance.userModel.getArmorAttriResetNum();
    }

    private void onHeroAttriChange(System.Object data)
    {
        refreshArmorAttriResetNum();
    }

    private void onArmorStateChange(System.Object data)
    {
        refresh();
    }
    private void onArmorAttriChange(System.Object data)
    {
        refresh();
    }
    private void onArmorLockStateChange(System.Object data)
    {
        refreshLockState();
    }
    /// <summary>
    /// hero is where ButtonPutOn will equip the armor; whether the armor is already worn is read
    /// from armor.hero.
    /// </summary>
    public void setArmor(UserModel.SysArmor armor, UserModel.SysHero hero)
    {
        this.armor = armor;
        this.hero = hero;
        refresh();
    }
    /// <summary>
    /// Like the other refresh helpers, does nothing until an armor is set.
    /// </summary>
    private void refresh()
    {
        if (armor == null)
        {
            return;
        }
        TextName.text = armor.name;
        // Strengthen level and its added value come from heroPart, which is read only when the
        // armor is worn.
        TextStrongLv.gameObject.SetActive(null != armor.hero);
        TextStrongAdded.gameObject.SetActive(null != armor.hero);
        if (armor.hero != null)
        {
            TextStrongLv.text = "+" + armor.heroPart.level;
            TextStrongAdded.text = "+" + armor.getStrongBaseAttriValueAdded(armor.heroPart.level);
        }

        // Exactly one of put on and take off shows, chosen by whether the armor is worn.
        ButtonPutOn.gameObject.SetActive(null == armor.hero);
        ButtonPutOff.gameObject.SetActive(null != armor.hero);

        TextBaseAttri.text = armor.baseAttriDesc;
        TextPutonLv.text = "Lv." + armor.putOnLv;
        TextSellGold.text = "出售价格:" + armor.sellGold;

        ImageArmor.sprite = armor.imageSprite;
        ImageArmorGrade.sprite = armor.imageGradeSprite;
        refreshLockState();

        // Four fixed additional slots; an id above zero marks a filled slot, and TextNoAttri shows
        // only when all four are empty.
        additionAttriList[0].gameObject.SetActive(armor.additionalAttri1Id > 0);
        additionAttriList[1].gameObject.SetActive(armor.additionalAttri2Id > 0);
        additionAttriList[2].gameObject.SetActive(armor.additionalAttri3Id > 0);
        additionAttriList[3].gameObject.SetActive(armor.additionalAttri4Id > 0);

        TextNoAttri.gameObject.SetActive(armor.additionalAttri1Id <= 0 && armor.additionalAttri2Id <= 0 && armor.additionalAttri3Id <= 0 && armor.additionalAttri4Id <= 0);

        specialAttriList[0].gameObject.SetActive(armor.specailAttri1Id > 0);
        specialAttriList[1].gameObject.SetActive(armor.specailAttri2Id > 0);
        TextNoAttriSpecail.gameObject.SetActive(armor.specailAttri1Id <= 0 && armor.specailAttri2Id <= 0 );

        TextAttriStone.gameObject.SetActive(null != armor.hero);
        // Stone ids come from heroPart, so unworn armor shows no stones and heroPart is not read.
        stoneList[0].gameObject.SetActive(armor.hero != null && armor.heroPart.cfgStone1Id > 0);
        stoneList[1].gameObject.SetActive(armor.hero != null && armor.heroPart.cfgStone2Id > 0);
        stoneList[2].gameObject.SetActive(armor.hero != null && armor.heroPart.cfgStone3Id > 0);

        // Each setAttri call depends on the activeSelf values set above, so the visibility step
        // must stay first; the last argument numbers the slots 1 to 4 here and 5 and 6 for the
        // special ones.
        if (additionAttriList[0].gameObject.activeSelf)
        {
            additionAttriList[0].setAttri(armor, armor.additionalAttri1Id, armor.additionalAttri1Value, 1);
        }
        if (additionAttriList[1].gameObject.activeSelf)
        {
            additionAttriList[1].setAttri(armor, armor.additionalAttri2Id, armor.additionalAttri2Value, 2);
        }
        if (additionAttriList[2].gameObject.activeSelf)
        {
            additionAttriList[2].setAttri(armor, armor.additionalAttri3Id, armor.additionalAttri3Value, 3);
        }
        if (additionAttriList[3].gameObject.activeSelf)
        {
            additionAttriList[3].setAttri(armor, armor.additionalAttri4Id, armor.additionalAttri4Value, 4);
        }
        if (specialAttriList[0].gameObject.activeSelf)
        {
            specialAttriList[0].setAttri(armor, armor.specailAttri1Id, armor.specailAttri1Value, 5);
        }
        if (specialAttriList[1].gameObject.activeSelf)
        {
            specialAttriList[1].setAttri(armor, armor.specailAttri2Id, armor.specailAttri2Value, 6);
        }
        if (armor.hero != null && armor.heroPart.cfgStone1Id > 0)
        {
            stoneList[0].setStone(armor.heroPart.cfgStone1Id);
        }
        if (armor.hero != null && armor.heroPart.cfgStone2Id > 0)
        {
            stoneList[1].setStone(armor.heroPart.cfgStone2Id);
        }
        if (armor.hero != null && armor.heroPart.cfgStone3Id > 0)
        {
            stoneList[2].setStone(armor.heroPart.cfgStone3Id);
        }

        // Without a suit, curSuitNum stays 0 and armorDic stays null when passed to the suit
        // lists.
        CfgArmorSuit cfgArmorSuit = armor.cfgArmorSuit;
        TextNoSuit.gameObject.SetActive(null == cfgArmorSuit);
        int curSuitNum = 0;
        Dictionary<int, UserModel.SysArmor> armorDic = null;
        if (cfgArmorSuit != null)
        {
            // With a suit, the role's count of worn pieces of that suit and its part dictionary
            // are passed instead.
            curSuitNum = GameManager.instance.userModel.role.getSuitArmorNum(cfgArmorSuit.id);
            armorDic = GameManager.instance.userModel.role.partArmorDic;
        }
        suitArmorList.setData(armor.suitArmorList, armorDic);
        suitEffectList.setData(armor.suitEffetList, curSuitNum);

        // Reset costs and the daily count are redrawn last, on every full refresh.
        refreshResetInfo();
        refreshArmorAttriResetNum();
    }

    private void refreshResetInfo()
    {
        if (armor == null)
        {
            return;
        }
        // Both reset prices come from the armor and are shown on the two toggle labels.
        resetGoldText.text = "金币重铸 " + armor.getResetArmorAttriGold() + "金币";
        resetMoneyText.text = "钻石重铸 " + armor.getResetArmorAttriMoney() + "钻石";
    }

    /// <summary>
    /// Without an armor only the lock image is hidden and the lock and unlock buttons keep their
    /// state; with one, exactly one of them shows.
    /// </summary>
    private void refreshLockState()
    {
        if (armor == null)
        {
            ImageLock.gameObject.SetActive(false);
            return;
        }
        ImageLock.gameObject.SetActive(armor.isLocked);
        ButtonLock.gameObject.SetActive(!armor.isLocked);
        ButtonUnlock.gameObject.SetActive(armor.isLocked);
    }

    private void onButtonCloseClick()
    {
        close();
    }
    private void close()
    {
        gameObject.SetActive(false);
    }

    private void onButtonPutOnClick()
    {
        GameManager.instance.userModel.putOnArmor(hero, armor);
        close();
    }

    private void onButtonPutOffClick()
    {
        GameManager.instance.userModel.putOffArmor(armor);
        // Takes the armor off and closes; unlike putting on, no hero is passed.
        close();
    }

    /// <summary>
    /// Selling is refused with a tip if the armor is locked, checked first, or still worn;
    /// otherwise it is sold and the panel hides.
    /// </summary>
    private void onButtonSellClick()
    {
        if (armor.isLocked)
        {
            GameManager.instance.viewManager.showTips("请先解锁");
            return;
        }
        if (null != armor.hero)
        {
            GameManager.instance.viewManager.showTips("请先卸下当前装备再出售");
            return;
        }
        GameManager.instance.userModel.sellArmor(armor);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Only requests the change; the lock widgets update through the ARMOR_LOCKSTATE_CHANGE
    /// handler.
    /// </summary>
    private void onButtonLockClick()
    {
        GameManager.instance.userModel.setArmorLockState(armor, true);
    }
    private void onButtonUnlockClick()
    {
        GameManager.instance.userModel.setArmorLockState(armor, false);
    }

    private void onButtonResetClick()
    {
        // Resetting needs confirmation through an alert; onSureReset runs on confirm.
        GameManager.instance.viewManager.showAlert("确定重铸该装备?", onSureReset, null);
    }

    private void onSureReset(System.Object param)
    {
        // The toggle is read when the alert is confirmed, not when the button was pressed: gold on
        // gives type 0, anything else 1.
        int resetType = ToggleGold.isOn ? 0 : 1;
        armor.reset(resetType);
    }

    void Start () {
    
    }
	
	void Update () {
    
    }
}
