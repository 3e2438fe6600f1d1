/*
 * Shows one armor slot: an empty grid image when no armor is set, otherwise the armor's icon, plus
 * a highlight driven by EVENT_ARMOR_SELECTED. initComponent must run first, because setArmor and
 * the event handler use the images it looks up.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 武器组件
/// </summary>
/// 
public class ItemArmor : MonoBehaviour {
    private Image ImageGrid;
    private Image ImageGood;
    private Image ImageSelected;
    private UserModel.SysArmor _sysArmor = null;
    /// <summary>
    /// Slot number assigned by setPart; only compared against the index carried by the selection
    /// event.
    /// </summary>
    private int _index;
    public void initComponent() {
        ImageGrid = transform.Find("ImageGrid").GetComponent<Image>();
        ImageGood = transform.Find("ImageGood").GetComponent<Image>();
        ImageSelected = transform.Find("ImageSelected").GetComponent<Image>();

        ImageSelected.gameObject.SetActive(false);
        setArmor(null);
        EventsMgr.instance.AttachEvent(GameEvents.EVENT_ARMOR_SELECTED, onArmorSelected);
    }
    private void onArmorSelected(object data) {
        // The event data must be a boxed int; only the slot whose setPart value matches shows its
        // highlight, and every other slot hides its highlight.
        int index = (int)data;
        ImageSelected.gameObject.SetActive(index == _index);
    }
    public void setArmor(UserModel.SysArmor sysArmor) {
        _sysArmor = sysArmor;
        ImageGrid.gameObject.SetActive(null == _sysArmor);
        ImageGood.gameObject.SetActive(null != _sysArmor);
        if (null != _sysArmor) {
            Sprite sprite = Resources.Load<Sprite>(_sysArmor.icon);
            // If the icon fails to load, the previous sprite stays on ImageGood.
            if (null != sprite) {
                ImageGood.sprite = sprite;
            }
        }
    }
    public void setPart(int index) {
        this._index = index;
    }
}
