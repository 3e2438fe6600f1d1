/*
 * Shows one inventory slot. setGood decides which child images and texts are visible for a locked
 * slot, an empty slot, a plain item or an armor piece, and fills them from the item. initComponent
 * must run first, because it looks up the children, wires the click and subscribes to armor
 * lock-state changes. A click on an unlocked, filled slot hands the item and the role panel's
 * current hero to GameManager. A lock-state event for the same item object re-evaluates the small
 * lock icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemGood : MonoBehaviour
{
    private Image imageLock;
    private Image bg;
    private Image imageGood;
    private Image ImageArmorGrade;
    private Text TextNum;
    private Text TextPutonLv;
    private Image ImageLockState;
    /// <summary>
    /// Also compared by reference against the payload of lock-state events.
    /// </summary>
    private UserModel.SysPackItem item;
    /// <summary>
    /// A lock on the slot itself, separate from an armor's own isLocked flag; while it is true,
    /// clicks are ignored.
    /// </summary>
    private bool isLock;
    public void initComponent()
    {
        bg = gameObject.GetComponent<Image>();
        imageLock = transform.Find("ImageLock").gameObject.GetComponent<Image>();
        imageGood = transform.Find("ImageGood").gameObject.GetComponent<Image>();
        ImageArmorGrade = transform.Find("ImageArmorGrade").gameObject.GetComponent<Image>();
        ImageLockState = transform.Find("ImageLockState").gameObject.GetComponent<Image>();
        TextNum = transform.Find("TextNum").gameObject.GetComponent<Text>();
        TextPutonLv = transform.Find("TextPutonLv").gameObject.GetComponent<Text>();
        EventTriggerListener.Get(bg.gameObject).onClick = OnItemClick;
        EventsMgr.instance.AttachEvent(GameEvents.ARMOR_LOCKSTATE_CHANGE, onArmorLockStateChange);
    }

    private void OnItemClick(GameObject go)
    {
        if(isLock)
        {
            LogManager.instance.Log("isLock");
            return;
        }
        if(item == null)
        {
            LogManager.instance.Log("OnItemClick Empty");
            return;
        }
        GameManager.instance.onClickGood(PanelRole.instance.curHero, item);
    }

    public void setGood(UserModel.SysPackItem item, bool isLock = false)
    {
        this.item = item;
        this.isLock = isLock;
        // All toggles are set before the early returns below, so a locked or empty slot never
        // keeps the image, count or armor info of the item shown before.
        imageLock.gameObject.SetActive(isLock);
        imageGood.gameObject.SetActive(!isLock && null != this.item);
        TextNum.gameObject.SetActive(!isLock && null != this.item);
        ImageArmorGrade.gameObject.SetActive(!isLock && this.item != null && this.item.isArmor);
        TextPutonLv.gameObject.SetActive(!isLock && this.item != null && this.item.isArmor);
        // Runs before the early returns, so the armor lock icon follows the new item even when the
        // slot is locked.
        refreshArmorLockState();
        if(isLock)
        {
            return;
        }
        if(this.item == null)
        {
            return;
        }
        imageGood.sprite = this.item.imageSprite;
        // A count of 0 shows blank rather than "0"; a count of 3 shows "3".
        if (this.item.itemCount == 0)
        {
            TextNum.text = string.Empty;
        }
        else
        {
            TextNum.text = string.Empty + (this.item.itemCount);
        }
        if(this.item.isArmor)
        {
            // The casts rely on isArmor items being SysArmor. An unidentified armor keeps its
            // grade and wear level hidden.
            if((this.item as UserModel.SysArmor).needIdentified)
            {
                ImageArmorGrade.gameObject.SetActive(false);
                TextPutonLv.gameObject.SetActive(false);
            }
            else
            {
                ImageArmorGrade.gameObject.SetActive(true);
                TextPutonLv.gameObject.SetActive(true);
                ImageArmorGrade.sprite = (this.item as UserModel.SysArmor).imageGradeSprite;
                TextPutonLv.text = "Lv." + ((this.item as UserModel.SysArmor).putOnLv);
            }
        }
    }

    private void onArmorLockStateChange(object data)
    {
        // Reference comparison: only the slot holding that exact item object refreshes.
        if (data != item)
        {
            return;
        }
        refreshArmorLockState();
    }

    private void refreshArmorLockState()
    {
        // Shown only for a non-null armor whose isLocked flag is set.
        ImageLockState.gameObject.SetActive(item != null && item.isArmor && (item as UserModel.SysArmor).isLocked);
    }

    private void OnMouseDown()
    {

    }


	void Start () {
	
	}
	
	void Update () {
	
	}
}
