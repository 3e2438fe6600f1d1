/*
 * Shows a hero list, the selected hero's skill list with detail texts, and a row of player skill
 * slots that skills can be dragged into. Clicks on hero and skill items arrive as events carrying
 * the item position, which the panel turns into indexes. Setting curHeroIdx rebuilds the skill
 * list and the slots, and setting curSkillIdx refreshes the detail texts. A drag started on a
 * skill or on a slot targets the slots: completing it writes the skill into the target slot on
 * curHero, and cancelling a slot drag removes that slot's skill.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class PanelHeroSkill : MonoBehaviour {

	// Use this for initialization
    private old.ScrollViewList<ItemSkillHero, UserModel.SysHero> heroList;
    private old.ScrollViewList<ItemHeroSkill, CfgManager.CfgSkillRelease> skillList;
    private old.FixedList<ItemPositionSkil, UserModel.SysSkillPosition> playerSkillItemList;
    private Text TextName = null;
    private Text TextSkillType = null;
    private Text TextReleaseType = null;
    private Text TextCD = null;
    private Text TextDesc = null;
    private Text TextUnlock = null;

    private Button ButtonClose = null;
    private Button ButtonTest = null;
    private Transform PlayerSkillUI = null;

    /// <summary>
    /// Set in initComponent and read by the item classes. They use it to reach curHero and the slot
    /// targets while building items and handling drags.
    /// </summary>
    private static PanelHeroSkill _instance = null;
    public static PanelHeroSkill instance
    {
        get
        {
            return _instance;
        }
    }

    public void initComponent()
    {
        _instance = this;
        heroList = new old.ScrollViewList<ItemSkillHero, UserModel.SysHero>();
        heroList.init(this.transform, "ScrollHeroView", "ItemHero");
        skillList = new old.ScrollViewList<ItemHeroSkill, CfgManager.CfgSkillRelease>();
        skillList.init(this.transform, "ScrollSkillView", "ItemSkill");

        PlayerSkillUI = this.transform.Find("PlayerSkillUI");
        playerSkillItemList = new old.FixedList<ItemPositionSkil, UserModel.SysSkillPosition>();
        playerSkillItemList.createList(PlayerSkillUI, "ItemPlayerSkill", false);

        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>() as Button;
        ButtonTest = transform.Find("ButtonTest").GetComponent<Button>() as Button;

        TextName = transform.Find("TextName").GetComponent<Text>() as Text;
        TextSkillType = transform.Find("TextSkillType").GetComponent<Text>() as Text;
        TextReleaseType = transform.Find("TextReleaseType").GetComponent<Text>() as Text;
        TextCD = transform.Find("TextCD").GetComponent<Text>() as Text;
        TextDesc = transform.Find("TextDesc").GetComponent<Text>() as Text;
        TextUnlock = transform.Find("TextUnlock").GetComponent<Text>() as Text;

        ButtonClose.onClick.AddListener(() => { onButtonCloseClick(); });
        ButtonTest.onClick.AddListener(() => { onButtonTestClick(); });

        // These handlers stay attached for as long as the event manager holds them.
        EventsMgr.instance.AttachEvent(GameEvents.ITEM_SKILL_HERO_CLICK, onHeroClick);
        EventsMgr.instance.AttachEvent(GameEvents.PANEL_HEROSKILL_SKILL_CLICK, onHeroSkillClick);
        EventsMgr.instance.AttachEvent(GameEvents.HERO_RELEASE_SKILL_CHAGNE, onHeroReleaseSkillChange);
        EventsMgr.instance.AttachEvent(GameEvents.HERO_UNLOCK_SKILL_CHANGE, onHeroUnlockSkillChange);
        EventsMgr.instance.AttachEvent(GameEvents.HERO_ATTRI_CHANGE, onHeroAttriChange);

        // Fills the hero list and, on the first call, selects the first hero, which cascades into
        // refreshHero.
        refreshHeroList();

    }

    private void refreshHeroList()
    {
        heroList.setData(GameManager.instance.userModel.heroList);
        // Only the first fill selects a hero. Later calls keep the existing selection index.
        if (curHeroIdx < 0)
        {
            curHeroIdx = 0;
        }
    }

    private int _curHeroIdx = -1;
    public int curHeroIdx
    {
        get
        {
            return _curHeroIdx;
        }
        set
        {
            // Reselecting the current hero does nothing, so the skill list is not rebuilt.
            if (value == _curHeroIdx)
            {
                return;
            }
            // The highlight is cleared on the old hero's item before the index moves.
            if (_curHeroIdx >= 0)
            {
                (heroList.itemList[_curHeroIdx] as ItemSkillHero).setSelected(false);
            }
            _curHeroIdx = value;
            (heroList.itemList[_curHeroIdx] as ItemSkillHero).setSelected(true);
            refreshHero();
        }
    }

    private void refreshHero()
    {
        // The slot row is shown only for heroes that can configure skills.
        this.PlayerSkillUI.gameObject.SetActive(curHero.canConfigSkills);
        List<CfgManager.CfgSkillRelease> releaseSkillList = curHero.allSkillList;
        skillList.setData(releaseSkillList);
        // An empty or null skill list clears the skill selection. Otherwise the first skill is
        // selected only when nothing is selected, so a previous index carries over when the list
        // is refreshed.
        if (null == releaseSkillList || releaseSkillList.Count == 0)
        {
            curSkillIdx = -1;
        }
        else if (_curSkillIdx < 0)
        {
            curSkillIdx = 0;
        }
        // Runs after the skill selection is settled, so the slots are redrawn for the current
        // hero.
        refreshPositionSkill();
    }

    private void refreshPositionSkill()
    {
        if (!curHero.canConfigSkills)
        {
            return;
        }
        // Both arguments are null because each slot item reads its own skill from the role by slot
        // position, not from the data passed in.
        playerSkillItemList.setData(null, null);
    }

    private int _curSkillIdx = -1;
    public int curSkillIdx
    {
        // Unlike curHeroIdx, there is no equality check: setting the same index again still
        // refreshes the detail texts. A value of -1 clears the highlight and hides the details.
        set
        {
            if (_curSkillIdx >= 0)
            {
                (skillList.itemList[_curSkillIdx] as ItemHeroSkill).setSelected(false);
            }
            _curSkillIdx = value;
            if (_curSkillIdx >= 0)
            {
                (skillList.itemList[_curSkillIdx] as ItemHeroSkill).setSelected(true);
            }

            refreshCurSkill();
        }
    }
    private void refreshCurSkill()
    {
        CfgManager.CfgSkillRelease skillRelease = null;
        CfgManager.CfgSkill skill = null;
        // With no selected skill, skill stays null and every detail text is hidden.
        if (_curSkillIdx >= 0)
        {
            skillRelease = (skillList.itemList[_curSkillIdx] as ItemHeroSkill).cfgSkillRelease;
            skill = GameManager.instance.cfgManager.getSkill(skillRelease.cfgSkillId);
        }
        TextName.gameObject.SetActive(null != skill);
        TextSkillType.gameObject.SetActive(null != skill);
        TextReleaseType.gameObject.SetActive(null != skill);
        TextCD.gameObject.SetActive(null != skill);
        TextDesc.gameObject.SetActive(null != skill);
        TextUnlock.gameObject.SetActive(null != skill);
        if (null == skill)
        {
            return;
        }
        TextName.text = "技能名称:" + skill.name;
        TextSkillType.text = "技能类型:" + skill.skillTypeDesc;
        TextReleaseType.text = "释放方式:" + skillRelease.releaseTypeDesc;
        TextCD.text = "技能CD:" + GameManager.instance.userModel.getSkillCdDesc(skill);
        TextDesc.text = "技能描述:" + GameManager.instance.userModel.getSkillDesc(skill);
        // The unlock line appears only when curHero has not unlocked this skill. It then shows the
        // skill's unlock level, for example 10 followed by the level suffix.
        this.TextUnlock.gameObject.SetActive(null == this.curHero.getUnlockedSkill(skill.id));
        if (this.TextUnlock.gameObject.activeSelf)
        {
            TextUnlock.text = (skill.outPlayerUnlockLevel) + "级解锁";
        }
    }

    public UserModel.SysHero curHero
    {
        get
        {
            // Returns null when no hero has been selected yet.
            if (_curHeroIdx < 0)
            {
                return null;
            }
            return (heroList.itemList[_curHeroIdx] as ItemSkillHero).hero;
        }
    }
    private void onButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }

    private void onButtonTestClick()
    {
    }

    private void onHeroClick(object data)
    {
        // Clears the highlighted skill while the old hero's skill list is still in place, then
        // writes the field directly to skip the setter's detail refresh.
        if (_curSkillIdx >= 0)
        {
            (skillList.itemList[_curSkillIdx] as ItemHeroSkill).setSelected(false);
        }
        _curSkillIdx = -1;
        // Item events carry a one-based position, so position 3 selects index 2.
        curHeroIdx = (int)data - 1;
    }
    private void onHeroSkillClick(object data)
    {
        // Same one-based position as hero clicks.
        curSkillIdx = (int)data - 1;
    }
    private void onHeroUnlockSkillChange(object data)
    {
        // An unlock can change which skills show as locked, so the whole skill list and the slots
        // are rebuilt.
        refreshHero();
    }

    private void onHeroAttriChange(object data)
    {
        // Attribute changes can alter the cooldown and description texts, so only the details are
        // refreshed.
        refreshCurSkill();
    }

    private void onHeroReleaseSkillChange(object data)
    {
        refreshPositionSkill();
    }

    List<IDragTarget> _skillSettingTargetList = new List<IDragTarget>();
    public List<IDragTarget> skillSettingTargetList
    {
        get
        {
            // Rebuilds the same list instance on every read. A caller that keeps the list sees it
            // overwritten by the next read.
            _skillSettingTargetList.Clear();
            int count = playerSkillItemList.itemList.Count;
            for (int index = 0; index < count; index++)
            {
                _skillSettingTargetList.Add(playerSkillItemList.itemList[index] as IDragTarget);
            }
            return _skillSettingTargetList;
        }
    }
}

/// <summary>
/// One player skill slot. It is both a drop target and a drag source, so a skill can be moved
/// between slots or dragged out to remove it.
/// </summary>
class ItemPositionSkil : old.ItemBase, IDragTarget, IDragSource, IDragResult
{
    private RectTransform bgRect;
    private Image ImageSkill = null;
    private Image ImageSelected = null;
    private Text TextName = null;
    UserModel.SysSkillPosition _skillPos = null;
    public override void setData(object data)
    {
        // The data argument is ignored: the slot looks up its skill on the role using its own
        // position. An empty slot hides the icon and the name.
        _skillPos = GameManager.instance.userModel.role.getSkillByPos(this.position);
        this.ImageSkill.gameObject.SetActive(null != _skillPos);
        TextName.gameObject.SetActive(null != _skillPos);
        if (null == _skillPos)
        {
            return;
        }
        UserModel.SysHeroSkill userHeroSkill = GameManager.instance.userModel.role.getUnlockedSkill(_skillPos.cfgSkillId);
        CfgManager.CfgSkill cfgSkill = userHeroSkill.cfgSkill;
        ImageSkill.sprite = cfgSkill.imageSprite;
        TextName.text = userHeroSkill.cfgSkill.name;
    }
    public override void initComponent()
    {
        bgRect = this.gameObject.GetComponent<RectTransform>() as RectTransform;
        ImageSkill = transform.Find("ImageSkill").GetComponent<Image>() as Image;
        ImageSelected = transform.Find("ImageSelected").GetComponent<Image>() as Image;
        ImageSelected.gameObject.SetActive(false);
        TextName = transform.Find("TextName").GetComponent<Text>() as Text;

        EventTriggerListener.Get(this.gameObject).onDragDown = OnDragDown;
        EventTriggerListener.Get(this.gameObject).onUp = OnItemUp;
    }

    /// <summary>
    /// Returns the slot position. onDragComplete casts it back to int as the target slot.
    /// </summary>
    public object getData()
    {
        return position;
    }

    private void OnDragDown(PointerEventData eventData)
    {
        // Empty slots cannot be dragged.
        if(null == _skillPos)
        {
            return;
        }
        RectTransform rectTransform = DragManager.createDragIcon(this,ImageSkill);
        // The slot is passed both as the drag source and as the result handler, so onDragComplete
        // or onDragCancel below receives the outcome.
        DragManager.instance.drag(this, this.GetComponent<RectTransform>().transform.position, rectTransform, PanelHeroSkill.instance.skillSettingTargetList, this, eventData.enterEventCamera);

    }
    private void OnItemUp(GameObject go)
    {
        
        // Ends any drag in progress when the pointer is released.
        DragManager.instance.OnDragFinish();
    }

    public RectTransform getRectTransform()
    {
        return bgRect;
    }

    //IDragTarget 替换技能
    public void hideInRangeEffect()
    {
        this.ImageSelected.gameObject.SetActive(false);
    }
    public void showInRangeEffect()
    {
        this.ImageSelected.gameObject.SetActive(true);
    }
    /// <summary>
    /// Writes this slot's skill into the slot it was dropped on.
    /// </summary>
    public void onDragComplete(IDragSource dragSource, IDragTarget dragTarget)
    {
        PanelHeroSkill.instance.curHero.setReleaseSkill((int)dragTarget.getData(), this._skillPos.cfgSkillId);
    }
    public void onDragCancel(IDragSource dragSource)
    {
        // Dropping a slot's skill outside any target removes it from this slot.
        PanelHeroSkill.instance.curHero.removeReleaseSkill(position);
    }
}

/// <summary>
/// One entry in the hero's skill list. It can be clicked to select it, and unlocked, click-use
/// skills can be dragged onto a slot.
/// </summary>
class ItemHeroSkill : old.ItemScrollViewBase, IDragSource, IDragResult
{
    private Image ImageSkill = null;
    private Image ImageSelected = null;
    private Image ImageLock = null;
    private Text TextName = null;

    private ScrollRect scrollRect = null;
    private CfgManager.CfgSkillRelease _cfgSkillRelease = null;
    private CfgManager.CfgSkill _cfgSkill = null;
    private UserModel.SysHeroSkill _heroSkill = null;
    private UserModel.SysHero _hero = null;


    public override void initComponent(ScrollRect scrollRect)
    {
        this.scrollRect = scrollRect;
        ImageSkill = transform.Find("ImageSkill").GetComponent<Image>() as Image;
        ImageSelected = transform.Find("ImageSelected").GetComponent<Image>() as Image;
        ImageLock = transform.Find("ImageLock").GetComponent<Image>() as Image;
        TextName = transform.Find("TextName").GetComponent<Text>() as Text;
        setSelected(false);
        EventTriggerListener.Get(this.gameObject).onClick = OnItemClick;
        EventTriggerListener.Get(this.gameObject).scrollRect = scrollRect;
        EventTriggerListener.Get(this.gameObject).onDragDown = OnDragDown;
        EventTriggerListener.Get(this.gameObject).onUp = OnItemUp;
    }
    private void OnDragDown(PointerEventData eventData)
    {
        // Locked skills and skills whose release entry is not click-use cannot be dragged.
        if(null == _heroSkill)
        {
            return;
        }
        if(!_cfgSkillRelease.isClickUse)
        {
            return;
        }
        LogManager.instance.Log("OnDragDown");
        RectTransform rectTransform = DragManager.createDragIcon(this, ImageSkill);
        // Detaches the scroll view from this item for the duration of the drag. onDragComplete and
        // onDragCancel hand it back.
        EventTriggerListener.Get(this.gameObject).scrollRect = null;
        DragManager.instance.drag(this, this.GetComponent<RectTransform>().transform.position, rectTransform, PanelHeroSkill.instance.skillSettingTargetList,this, eventData.enterEventCamera);
        
    }
    private void OnItemUp(GameObject go)
    {
        LogManager.instance.Log("OnItemUp");
        DragManager.instance.OnDragFinish();
    }
    public override void setData(object data)
    {
        // Reads curHero at fill time, so the skill list must be filled only after a hero has been
        // selected.
        _cfgSkillRelease = data as CfgManager.CfgSkillRelease;
        _hero = PanelHeroSkill.instance.curHero;
        _cfgSkill = GameManager.instance.cfgManager.getSkill( _cfgSkillRelease.cfgSkillId);
        _heroSkill = _hero.getUnlockedSkill(_cfgSkill.id);
        // A locked skill shows the lock image and no name, and its sprite is left as it was.
        TextName.gameObject.SetActive(null != _heroSkill);
        ImageLock.gameObject.SetActive(null == _heroSkill);
        if (null == _heroSkill)
        {
            return;
        }
        ImageSkill.sprite = _cfgSkill.imageSprite;
        TextName.text = _cfgSkill.name;
    }

    public CfgManager.CfgSkill cfgSkill
    {
        get 
        {
            return _cfgSkill;
        }
    }

    public CfgManager.CfgSkillRelease cfgSkillRelease
    {
        get
        {
            return _cfgSkillRelease;
        }
    }

    bool _isSelected = false;
    public void setSelected(bool value)
    {
        _isSelected = value;
        ImageSelected.gameObject.SetActive(value);
    }

    private void OnItemClick(GameObject go)
    {
        // The position sent here arrives at onHeroSkillClick, which subtracts one from it.
        EventsMgr.instance.TriggerEvent(GameEvents.PANEL_HEROSKILL_SKILL_CLICK, position);
    }


    public void onDragComplete(IDragSource dragSource, IDragTarget dragTarget)
    {
        LogManager.instance.Log("onDragComplete:");
        // Writes this skill into the slot it was dropped on, then restores scrolling.
        PanelHeroSkill.instance.curHero.setReleaseSkill((int)dragTarget.getData(), this._cfgSkill.id);
        EventTriggerListener.Get(this.gameObject).scrollRect = this.scrollRect;
    }
    public void onDragCancel(IDragSource dragSource)
    {
        LogManager.instance.Log("onDragCancel:");
        EventTriggerListener.Get(this.gameObject).scrollRect = this.scrollRect;
    }
}

/// <summary>
/// One hero head in the hero list. It stores the hero it is given and raises a click event with its
/// position.
/// </summary>
class ItemSkillHero : old.ItemScrollViewBase
{
    private Image ImageHead = null;
    private Image ImageSelected = null;
    private UserModel.SysHero _hero = null;

    public override void initComponent(ScrollRect scrollRect)
    {
        ImageHead = transform.Find("ImageHead").GetComponent<Image>() as Image;
        ImageSelected = transform.Find("ImageSelected").GetComponent<Image>() as Image;
        setSelected(false);
        // Clicks are taken on the head image rather than the whole item. The scroll view is handed
        // to the same listener, as ItemHeroSkill does for its own object.
        EventTriggerListener.Get(this.ImageHead.gameObject).onClick = OnItemClick;
        EventTriggerListener.Get(this.ImageHead.gameObject).scrollRect = scrollRect;
    }

    public override void setData(object data)
    {
        _hero = data as UserModel.SysHero;
    }

    public UserModel.SysHero hero
    {
        get
        {
            return _hero;
        }
    }

    bool _isSelected = false;
    public void setSelected(bool value)
    {
        _isSelected = value;
        ImageSelected.gameObject.SetActive(value);
        LogManager.instance.Log("哈哈哈这里啊:" + value);
    }

    private void OnItemClick(GameObject go)
    {
        LogManager.instance.Log("ItemHero OnItemClick");
        EventsMgr.instance.TriggerEvent(GameEvents.ITEM_SKILL_HERO_CLICK, position);
    }
}
