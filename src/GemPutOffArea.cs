/*
 * Drop target for dragging a gem off its slot. The image is on this component's own GameObject, so
 * hiding it deactivates the area itself until showInRangeEffect turns it back on; getData carries
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

//宝石拖动镶嵌区
class GemPutOffArea : MonoBehaviour, IDragTarget
{
    private Image ImageSelected;
    private RectTransform bgRect;
    public void initComponent()
    {
        // initComponent must run before any other method, and it leaves the area hidden.
        ImageSelected = gameObject.GetComponent<Image>();
        ImageSelected.gameObject.SetActive(false);
        bgRect = gameObject.GetComponent<RectTransform>();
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

    public object getData()
    {
        return null;
    }
}
