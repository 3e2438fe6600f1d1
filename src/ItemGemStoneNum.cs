/*
 * Shows one owned gem stack in a scrollable list and lets the player drag it onto a gem hole.
 * Hovering toggles the highlight, and holding the pointer starts a drag of a faded copy toward
 * EmbedUI's put-on targets. While the drag is active, the listener stops forwarding drags to the
 * scroll view, and forwarding is restored when the drag completes or is cancelled. A completed
 * drop embeds this gem's config id at the hole position the target reports.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using old;

public class ItemGemStoneNum : ItemScrollViewBase, IDragSource, IDragResult
{
    private Image ImageStone;
    private Image ImageSelected;
    private Text TextNum;
    private ScrollRect scrollRect;

    private UserModel.SysGood _gemStone;

    public override void initComponent(ScrollRect scrollRect)
    {
        this.scrollRect = scrollRect;
        ImageStone = transform.Find("ImageStone").gameObject.GetComponent<Image>();
        ImageSelected = transform.Find("ImageSelected").gameObject.GetComponent<Image>();
        ImageSelected.gameObject.SetActive(false);
        TextNum = transform.Find("TextNum").gameObject.GetComponent<Text>();
        EventTriggerListener.Get(gameObject).onEnter = OnEnter;
        EventTriggerListener.Get(gameObject).onExit = OnExit;
        EventTriggerListener.Get(gameObject).onClick = OnItemClick;
        EventTriggerListener.Get(gameObject).onDown = OnItemDown;
        EventTriggerListener.Get(gameObject).onDragDown = OnDragDown;
        EventTriggerListener.Get(gameObject).onUp = OnItemUp;
        // Drags are forwarded to the list's ScrollRect, so the list still scrolls when a drag
        // starts over an item.
        EventTriggerListener.Get(gameObject).scrollRect = scrollRect;
    }

    /// <summary>
    /// A null entry returns early and leaves the previous count and sprite on screen.
    /// </summary>
    public override void setData(object data)
    {
        _gemStone = data as UserModel.SysGood;
        if(_gemStone == null)
        {
            return;
        }
        TextNum.text = "" + _gemStone.count;
        ImageStone.sprite = _gemStone.imageSprite;
    }

    public void setSelected(bool value)
    {
        ImageSelected.gameObject.SetActive(value);
    }

    private void OnEnter(GameObject go)
    {
        setSelected(true);
    }

    private void OnExit(GameObject go)
    {
        setSelected(false);
    }

    private void OnItemClick(GameObject go)
    {
        LogManager.instance.Log("OnItemClick");
    }

    private void OnItemUp(GameObject go)
    {
        LogManager.instance.Log("OnItemUp");
        DragManager.instance.OnDragFinish();
    }

    private void OnItemDown(GameObject go)
    {
        LogManager.instance.Log("OnItemDown");
    }

    private void OnDragDown(PointerEventData eventData)
    {
        if(_gemStone == null)
        {
            return;
        }
        LogManager.instance.Log("OnDragDown");
        RectTransform img_RectTransform = null;

        Image img_Image = GameObject.Instantiate<Image>(ImageStone);
        img_RectTransform = img_Image.GetComponent<RectTransform>();
        img_RectTransform.parent = GetComponent<RectTransform>();
        img_RectTransform.localScale = Vector2.one;

        img_Image.color = new Color(img_Image.color.r, img_Image.color.g, img_Image.color.b, 0.8f);

        // Stops scroll forwarding so that moving the gem does not also scroll the list.
        EventTriggerListener.Get(gameObject).scrollRect = null;
        DragManager.instance.drag(this, GetComponent<RectTransform>().position, img_RectTransform, EmbedUI.instance.putOnGemTargetList, this,
                                          eventData.enterEventCamera);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onDragComplete(IDragSource dragSource, IDragTarget dragTarget)
    {
        LogManager.instance.Log("onDragComplete:"+dragSource);
        EventTriggerListener.Get(gameObject).scrollRect = scrollRect;
        // The target is expected to be a gem hole whose getData returns its position as a boxed
        // int, which this cast relies on.
        int pos = (int)dragTarget.getData();
        GameManager.instance.userModel.embedGemStone(PanelForged.instance.curHero, EmbedUI.instance.heroPart, pos, _gemStone.cfgGoodId);
    }

    public void onDragCancel(IDragSource dragSource)
    {
        LogManager.instance.Log("onDragCancel");
        EventTriggerListener.Get(gameObject).scrollRect = scrollRect;
    }

    public object getData()
    {
        return _gemStone;
    }
}
