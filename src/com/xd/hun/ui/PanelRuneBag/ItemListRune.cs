/*
 * One entry of the rune bag's scroll list. It holds a SysRune and serves as both the drag source
 * and the drag result handler. What it does depends on which PanelRuneBag sub view is active:
 * equip, upgrade or mix. A double click asks runeModel to place the rune automatically. A drag
 * offers only the slots that fit the mode and the rune type, and a finished drop places the rune
 * at the target's position. During a drag the item's ScrollRect link is cleared, and it is
 * restored on completion or cancel.
 */
using UnityEngine;
using com.xd.uicore;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace com.xd.hun.ui.PanelRuneBag
{
    public class ItemListRune : BaseScrollItem, IDragSource, IDragResult
    {

        ItemListRuneView _view;
        /// <summary>
        /// Kept so the link can be restored after a drag; it is set only on the first initComponent
        /// call.
        /// </summary>
        ScrollRect _scrollRect;

        SysRune _sysRune;
        public override void initComponent(ScrollRect scrollRect, ViewBase view)
        {
            if (_view == null)
            {
                _view = new ItemListRuneView();
                _view.initComponent(this.transform, view);

                this._scrollRect = scrollRect;
            }

			EventTriggerListener.Get (this.gameObject).onEnter = OnEnter;
			EventTriggerListener.Get (this.gameObject).onExit = OnExit;
			EventTriggerListener.Get (this.gameObject).onDown = OnItemDown;
			EventTriggerListener.Get (this.gameObject).onDragDown = OnDragDown;
			EventTriggerListener.Get (this.gameObject).onUp = OnItemUp;
			EventTriggerListener.Get (this.gameObject).onClick = onItemClick;
			// This link is cleared in OnDragDown and set back from this field in onDragComplete
			// and onDragCancel.
			EventTriggerListener.Get (this.gameObject).scrollRect = _scrollRect;
			EventTriggerListener.Get (this.gameObject).onDoubleClick = onDoubleClick;
		}

		void onDoubleClick(GameObject data)
        {
			// The panel is fetched from the registry and cast with as, so PanelRuneBag must be
			// registered; at most one mode flag is true, because its show methods activate one sub
			// view at a time.
			PanelRuneBag panelRuneBag = NewViewReg.instance.getPanel (PanelRuneBag.NAME) as PanelRuneBag;
			if (panelRuneBag.isPutonUIShow) {	
				//点击穿戴符文
				GameManager.instance.runeModel.autoPutonRune (_sysRune);
			} else if (panelRuneBag.isUpgradeUIShow) {	
				GameManager.instance.runeModel.autoSetFusionPos (_sysRune);
			} else if (panelRuneBag.isMixUIShow) {	
				GameManager.instance.runeModel.autoSetMixPos (_sysRune);
			}
		}

        void onItemClick(GameObject data)
        {
         
            NewViewReg.instance.showPanel("PanelRuneDetail", _sysRune);
        }



        void OnEnter(GameObject go)
        {

        }

        void OnExit(GameObject go)
        {

        }

        void OnItemUp(GameObject go)
        {
            LogManager.instance.Log("OnItemUp");
            // Releasing the pointer tells DragManager to finish any drag that is under way.
            DragManager.instance.OnDragFinish();
        }
        void OnItemDown(GameObject go)
        {
            LogManager.instance.Log("OnItemDown");

        }
        void OnDragDown(PointerEventData eventData)
        {
            LogManager.instance.Log("OnDragDown");

            RectTransform rt =null;

            // The drag ghost is a clone of the rune image with a clone of the grade background as
            // its child. It is parented under this item at unit scale and drawn at 0.8 alpha.
            Image rtImage = GameObject.Instantiate<Image>(_view.ImageRune);


			Image rtImageBG = GameObject.Instantiate<Image>(_view.ImageBgGrade);;

			rtImageBG.transform.parent =rtImage.transform;

            rt = rtImage.GetComponent<RectTransform>();

            rt.parent = this.GetComponent<RectTransform>();
            rt.localScale = Vector2.one;

            rtImage.color = new Color(rtImage.color.r, rtImage.color.g, rtImage.color.b, 0.8f);

            // Cleared so the drag does not also move the list.
            EventTriggerListener.Get(this.gameObject).scrollRect = null;


			PanelRuneBag panelRuneBag = NewViewReg.instance.getPanel (PanelRuneBag.NAME) as PanelRuneBag;
            // The list stays empty when no mode is active, or in equip mode when the type is not
            // 1, 2 or 3; for example, a type 2 rune in equip mode is offered only the blue slots.
            List<IDragTarget> targetList = new List<IDragTarget>();
			if (panelRuneBag.isPutonUIShow)
            {	
				if(_sysRune.type==1){
                    targetList = panelRuneBag.getRedRuneTargetList();
                }
                else if(_sysRune.type == 2)
                {
					targetList = panelRuneBag.getBlueRuneTargetList();
                }
                else if (_sysRune.type == 3)
                {
					targetList = panelRuneBag.getGreenRuneTargetList();
                }

			} else if (panelRuneBag.isUpgradeUIShow)
            {
				targetList = panelRuneBag.getMaterialRuneTargetList();
			}else if (panelRuneBag.isMixUIShow)
            {
                targetList = panelRuneBag.getMixMaterialRuneTargetList();
            }
            // This item is passed both as the source and as the result handler, so its own
            // onDragComplete or onDragCancel ends the drag.
            DragManager.instance.drag(this, this.GetComponent<RectTransform>().position, rt, targetList,this, eventData.enterEventCamera);
        }

        public override void setData(object data)
        {
            _sysRune = data as SysRune;
            // On null data the labels and images keep the previous rune's values, while _sysRune
            // is null.
            if (_sysRune == null)
            {
                return;
            }

            _view.TextName.text = _sysRune.name;
            _view.TextNum.text = ""+_sysRune.useableCount;
            _view.TextAttri_1.text = _sysRune.attri1;
            _view.TextAttri_2.text = _sysRune.attri2;
            _view.ImageRune.sprite = _sysRune.imageSprite;
            _view.ImageBgGrade.sprite = _sysRune.imageGradeSprite;
            _view.ImageIconMix.gameObject.SetActive(_sysRune.isMixedRune);
             

        }

        /// <summary>
        /// The target's getData is the slot position as a boxed int. The same mode flags as in
        /// OnDragDown choose which model call places the rune there.
        /// </summary>
        public void onDragComplete(IDragSource dragSource, IDragTarget dragTarget)
        {

            EventTriggerListener.Get(this.gameObject).scrollRect = _scrollRect;

			PanelRuneBag panelRuneBag = NewViewReg.instance.getPanel (PanelRuneBag.NAME) as PanelRuneBag;
			if (panelRuneBag.isPutonUIShow)
            {
                int pos =(int) dragTarget.getData();
                GameManager.instance.runeModel.putonRune(_sysRune, pos);

            }
	        else if (panelRuneBag.isUpgradeUIShow)
            {
                int pos = (int)dragTarget.getData();
                GameManager.instance.runeModel.setFusionPos(_sysRune,pos);

            }else if (panelRuneBag.isMixUIShow)
            {
                int pos = (int)dragTarget.getData();
                GameManager.instance.runeModel.setMixnPos(_sysRune, pos);
            }


        }

        public void onDragCancel(IDragSource dragSource)
        {
            EventTriggerListener.Get(this.gameObject).scrollRect = _scrollRect;
        }


    }
}
