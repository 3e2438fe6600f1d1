/*
 * Represents one gem hole of the hero part selected in EmbedUI and acts as both a drop target and
 * a drag source. Its lock state is read from the user model for its position and that part, and is
 * re-read whenever the unlock-hole or user-info event fires. Clicking a locked hole opens an
 * unlock prompt. An unlocked hole holding a gem can be pressed and held to drag a faded copy onto
 * the put-off targets, and a completed drag removes the gem from that position. As a target it
 * reports its position, which a dragged inventory gem uses as the hole index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using old;

public class ItemGemStone : ItemBase, IDragTarget, IDragSource, IDragResult
{
    private RectTransform bgRect;
    private Image ImageStone;
    private Image ImageSelected;
    private Image ImageLock;

    private CfgManager.CfgGemStone _gemStone;
    private bool _isLock;

    // Use this for initialization
    void Start()
    {

    }

    public override void initComponent()
    {
        bgRect = gameObject.GetComponent<RectTransform>();
        ImageStone = transform.Find("ImageStone").gameObject.GetComponent<Image>();
        ImageSelected = transform.Find("ImageSelected").gameObject.GetComponent<Image>();
        ImageLock = transform.Find("ImageLock").gameObject.GetComponent<Image>();
        ImageLock.gameObject.SetActive(false);
        ImageSelected.gameObject.SetActive(false);
        // The same shared listener carries the click, hold and release callbacks, and its hold
        // delay decides when a press becomes a drag.
        EventTriggerListener.Get(gameObject).onClick = OnItemClick;
        EventTriggerListener.Get(gameObject).onDragDown = OnDragDown;
        EventTriggerListener.Get(gameObject).onUp = OnItemUp;
        EventsMgr.instance.AttachEvent(GameEvents.UNLOCK_GEMSTONE_HOLE, onUnlockGemstoneHole);
        EventsMgr.instance.AttachEvent(GameEvents.USER_INFO_CHANGE, onUserInfoChange);
    }

    public override void setData(object data)
    {
        _gemStone = data as CfgManager.CfgGemStone;
        refresh();
    }

    private void refresh()
    {
        LogManager.instance.Log("ItemGemStone:" + _gemStone);
        ImageStone.gameObject.SetActive(null != _gemStone);
        // Lock state is looked up on every refresh rather than cached once, so it follows the part
        // currently chosen in EmbedUI.
        _isLock = GameManager.instance.userModel.isGemstoneHoleLock(position, EmbedUI.instance.heroPart.part);
        ImageLock.gameObject.SetActive(_isLock);
        // An empty or locked hole keeps its previous sprite; only an open hole with a gem receives
        // the gem's sprite.
        if (_gemStone == null || _isLock)
        {
            return;
        }
        ImageStone.sprite = _gemStone.imageSprite;
    }

    private void onUnlockGemstoneHole(object data)
    {
        refresh();
    }

    private void onUserInfoChange(object data)
    {
        refresh();
    }

    public void setSelected(bool value)
    {
        ImageSelected.gameObject.SetActive(value);
    }

    private void OnItemUp(GameObject go)
    {
        LogManager.instance.Log("OnItemUp");
        // Releasing the pointer hands the end of any drag to the drag manager.
        DragManager.instance.OnDragFinish();
    }

    private void OnDragDown(PointerEventData eventData)
    {
        // An empty or locked hole cannot start a drag.
        if (_gemStone == null || _isLock)
        {
            return;
        }
        LogManager.instance.Log("OnDragDown");
        RectTransform img_RectTransform = null;

        // The drag visual is a clone of the gem image, parented to this item at unit scale and
        // made 80% opaque.
        Image img_Image = GameObject.Instantiate<Image>(ImageStone);
        img_RectTransform = img_Image.GetComponent<RectTransform>();
        img_RectTransform.parent = GetComponent<RectTransform>();
        img_RectTransform.localScale = Vector2.one;

        img_Image.color = new Color(img_Image.color.r, img_Image.color.g, img_Image.color.b, 0.8f);

        // Passes this item as both the source and the result handler, with EmbedUI's put-off
        // targets as the valid drops.
        DragManager.instance.drag(this, GetComponent<RectTransform>().position, img_RectTransform, EmbedUI.instance.putOffGemTargetList, this,
                                          eventData.enterEventCamera);
    }

    private void OnItemClick(GameObject go)
    {
        // Clicking a hole that is already open does nothing.
        bool isLock = GameManager.instance.userModel.isGemstoneHoleLock(position, EmbedUI.instance.heroPart.part);
        if (!isLock)
        {
            return;
        }
        GameManager.instance.viewManager.showUnlockBag("宝石孔", "是否使用<color=yellow>" + GameManager.instance.userModel.getUnlockGemstoneHolePrice(position) + "</color>            解锁一个宝石孔", unlockGemstoneHole);
    }

    /// <summary>
    /// Callback for the unlock prompt; it returns the user model's unlock result for this position
    /// and part.
    /// </summary>
    private bool unlockGemstoneHole()
    {
        return GameManager.instance.userModel.unlockGemstoneHole(position, EmbedUI.instance.heroPart.part);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public RectTransform getRectTransform()
    {
        return bgRect;
    }

    public void hideInRangeEffect()
    {
        ImageSelected.gameObject.SetActive(false);
    }

    public void showInRangeEffect()
    {
        ImageSelected.gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the gem at this hole's position from the selected part of PanelForged's current
    /// hero.
    /// </summary>
    public void onDragComplete(IDragSource dragSource, IDragTarget dragTarget)
    {
        LogManager.instance.Log("onDragComplete");
        GameManager.instance.userModel.removeGemStoneFromHeroPart(PanelForged.instance.curHero, EmbedUI.instance.heroPart, position);
    }

    public void onDragCancel(IDragSource dragSource)
    {
        LogManager.instance.Log("onDragCancel");
    }

    /// <summary>
    /// Drag sources read this value as the hole index, and ItemGemStoneNum casts it to int.
    /// </summary>
    public object getData()
    {
        return position;
    }
}
