/*
 * A slot in the mix view that shows whichever rune runeModel holds for this position in the mix
 * set. It also acts as a drop target for runes dragged from the list. Its content comes from the
 * model, not from setData, and it redraws on every RUNE_MIX_RUNE_CHANGE event whatever the
 * payload. getData hands its position to the dragged item, which casts it to int to place the
 * rune.
 */
using System;
using com.xd.hun.ui.PanelRuneBag;
using com.xd.uicore.List;
using UnityEngine;
using UnityEngine.Events;

public class ItemRuneMixMaterial : ItemBase, IDragTarget
{

    ItemRuneMaterialView _view;
    RectTransform _bgRect;

    public override void initComponent(com.xd.uicore.ViewBase view)
    {
        if (_view == null)
        {
            _view = new ItemRuneMaterialView();
            _view.initComponent(this.transform, view);
        }
        // The background rect is what getRectTransform gives drag code as this slot's drop area.
        _bgRect = _view.ImageBg.gameObject.GetComponent<RectTransform>();
        _view.ImageIconSelected.gameObject.SetActive(false);


        EventTriggerListener.Get(this.gameObject).onClick = onItemClick;
        EventTriggerListener.Get(this.gameObject).onDoubleClick = onDoubleClick;


        EventsMgr.instance.AttachEvent(GameEvents.RUNE_MIX_RUNE_CHANGE, this.onPosRuneChange);

        refresh();
    }

    void onDoubleClick(GameObject data)
    {
        CfgRune rune = GameManager.instance.runeModel.getMixRune(position);
        if (rune == null)
        {
            return;
        }
        // The position is emptied in the model only; the image changes when onPosRuneChange
        // redraws.
        GameManager.instance.runeModel.clearMixPosByPosition(position);

    }

    void onItemClick(GameObject data)
    {
        CfgRune rune = GameManager.instance.runeModel.getMixRune(position);
        if (rune == null)
        {
            return;
        }
        NewViewReg.instance.showPanel("PanelRuneDetail", rune);
    }

    void onPosRuneChange(System.Object data)
    {
        refresh();
    }


    public CfgRune getMaterialRune()
    {
        return GameManager.instance.runeModel.getMixRune(position);
    }

    public override void setData(object data)
    {

    }

    void refresh()
    {

        CfgRune rune = GameManager.instance.runeModel.getMixRune(position);

        // An empty slot hides both rune images and the mix mark, and sprites are assigned only
        // when a rune is present.
        _view.ImageBgGrade.gameObject.SetActive(!(null == rune));
        _view.ImageRune.gameObject.SetActive(!(null == rune));
        _view.ImageIconMix.gameObject.SetActive(rune != null && rune.isMixRune);
        if (rune != null)
        {
            _view.ImageRune.sprite = rune.imageSprite;
            _view.ImageBgGrade.sprite = rune.imageGradeSprite;
        }

    }



    /// <summary>
    /// Boxed int position; ItemListRune casts it back to int and passes it to setMixnPos.
    /// </summary>
    public object getData()
    {
        return this.position;
    }

    public RectTransform getRectTransform()
    {
        return _bgRect;
    }

    public void hideInRangeEffect()
    {
        _view.ImageIconSelected.gameObject.SetActive(false);
    }

    public void showInRangeEffect()
    {

        _view.ImageIconSelected.gameObject.SetActive(true);
    }



}
