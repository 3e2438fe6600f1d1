/*
 * Drag source: on pointer down it clones tmpImage under its own RectTransform and hands the clone,
 * the drop targets and a logging result handler to DragManager. On pointer up it tells DragManager
 * the drag is finished.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 拖拽源 
/// </summary>
public class ItemSource : MonoBehaviour ,IPointerDownHandler,IPointerUpHandler {

	public Image tmpImage;
	//所有的拖拽目标
	public List<RectTransform> tmpList = new List<RectTransform>();
	
	//拖拽目标。
	private List<IDragTarget> targetList = new List<IDragTarget>();
	void Start () {
	    for(int i=0;i<tmpList.Count;i++)
		{
			// Each tmpList entry must carry a component implementing IDragTarget; otherwise
			// GetComponent adds null to targetList.
			targetList.Add(tmpList[i].gameObject.GetComponent<IDragTarget>());
		}
	}

	void Update () {
	    
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		RectTransform itemInstane=null;
		itemInstane = GameObject.Instantiate<Image>(tmpImage).GetComponent<RectTransform>();
		itemInstane.parent = GetComponent<RectTransform>();
		
		DragManager.instance.drag(new DragSource(), GetComponent<RectTransform>().position, itemInstane, targetList,new DragResult(),eventData.enterEventCamera);
	}

	public	void OnPointerUp(PointerEventData eventData)
	{
		DragManager.instance.OnDragFinish();
	}
}

/// <summary>
/// Source and result stubs: the source carries no data, and the result only logs completion or
/// cancellation.
/// </summary>
class DragSource:IDragSource
{
	public object getData()
	{
		return null;
	}
}

class DragResult:IDragResult
{
	public void onDragComplete(IDragSource dragSource, IDragTarget dragTarget)
	{
		LogManager.instance.Log("onDragComplete");
	}

	public void onDragCancel(IDragSource dragSource)
	{
		LogManager.instance.Log("onDragCancel");
	}
    
}
