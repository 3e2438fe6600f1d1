/*
 * Shows one hero skill (name and icon) and acts as both drag source and drop target. Pressing down
 * starts a drag with a semi-transparent clone of the icon, handed to DragManager together with
 * EmbedUI's target list, and releasing the pointer finishes the drag. DragManager then calls back
 * the range-effect methods, which reuse the selection highlight, and onDragComplete or
 * onDragCancel on this item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemPlayerSkill : old.ItemBase,IDragTarget,IDragSource,IDragResult
{
    private RectTransform bgRect;
    private Image ImageSkill;
    private Image ImageSelected;
    private Text TextName;
    private UserModel.SysHeroSkill _heroSkill;
    public override void initComponent()
    {
        bgRect = gameObject.GetComponent<RectTransform>();
        ImageSkill = transform.Find("ImageSkill").gameObject.GetComponent<Image>();
        ImageSelected = transform.Find("ImageSelected").gameObject.GetComponent<Image>();
        TextName = transform.Find("TextName").gameObject.GetComponent<Text>();
        ImageSelected.gameObject.SetActive(false);
        EventTriggerListener.Get(gameObject).onClick = OnItemClick;
        EventTriggerListener.Get(gameObject).onDragDown = OnDragDown;
        EventTriggerListener.Get(gameObject).onUp = OnItemUp;
    }

    public override void setData(object data)
    {
        // Expects a SysHeroSkill; its config name and sprite fill the label and icon.
        _heroSkill = data as UserModel.SysHeroSkill;
        TextName.text = _heroSkill.cfgSkill.name;
        ImageSkill.sprite = _heroSkill.imageSprite;
    }

    public void setSelected(bool value)
    {
        ImageSelected.gameObject.SetActive(value);
    }

    private void OnItemUp(GameObject go)
    {
        LogManager.instance.Log("OnItemUp");
        DragManager.instance.OnDragFinish();
    }

    private void OnDragDown(PointerEventData eventData)
    {
        if(_heroSkill == null)
        {
            return;
        }
        LogManager.instance.Log("OnDragDown");
        RectTransform iconRect = null;
        // The clone is parented under this item and scaled to 1 so it starts at the item's place
        // and size. Alpha 0.8 makes it see-through while it is dragged.
        Image tmpIcon = Instantiate<Image>(ImageSkill);
        iconRect = tmpIcon.GetComponent<RectTransform>();
        iconRect.parent = GetComponent<RectTransform>();
        iconRect.localScale = Vector2.one;
        tmpIcon.color = new Color(tmpIcon.color.r,tmpIcon.color.g,tmpIcon.color.b,0.8f);
        // This item is passed as both the drag source and the result handler.
        DragManager.instance.drag(this, GetComponent<RectTransform>().position, iconRect, EmbedUI.instance.putOffGemTargetList, this, eventData.enterEventCamera);
    }

    private void OnItemClick(GameObject go)
    {
    }

	// Update is called once per frame
	void Update () {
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
    public void onDragComplete(IDragSource dragSource, IDragTarget dragTarget)
    {
        LogManager.instance.Log("onDragComplete");
        // Uses this item's inherited position as the slot to act on.
        GameManager.instance.userModel.removeGemStoneFromHeroPart(PanelForged.instance.curHero, EmbedUI.instance.heroPart, position);
    }
    public void onDragCancel(IDragSource dragSource)
    {
        LogManager.instance.Log("onDragCancel");
    }
    public object getData()
    {
        // The inherited slot position is the drag payload.
        return position;
    }
}
