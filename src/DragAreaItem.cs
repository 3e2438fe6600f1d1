/*
 * Drop target for the drag system: it gives callers its RectTransform, tints its Image red while
 * shown as in range and white when that is hidden, and carries no data.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拖拽目标
/// </summary>
public class DragAreaItem : MonoBehaviour ,IDragTarget{
	private RectTransform rect;
	private Image image;
	void Start () {
		rect = gameObject.GetComponent<RectTransform>();
		image = gameObject.GetComponent<Image>();
	}

	void Update () {
	    
	}

	public void hideInRangeEffect()
	{
		image.color = Color.white;
	}

	public void showInRangeEffect()
	{
		image.color = Color.red;
	}

	public RectTransform getRectTransform()
	{
		return rect;
	}

	public object getData()
	{
		return null;
	}
}
