/*
 * Singleton on a canvas that runs one drag at a time. drag hands over the source, icon, candidate
 * targets, result handler and camera. Each frame Update moves the icon to the mouse in
 * canvas-local space and highlights the first target whose rect holds the pointer. OnDragFinish
 * reports completion or cancellation to the handler and destroys the icon. instance is set in
 * Start, so it is null before that runs.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class DragManager : MonoBehaviour
{
	private static DragManager _instance = null;

	public static DragManager instance
	{
		get { return _instance; }
	}

	private List<IDragTarget> _targetList;

	private IDragResult _dragResult;

	private IDragSource _dragSource;

	private IDragTarget _curTarget;

	// canvas
	private RectTransform _canvas;

	private RectTransform _icon;

    private Camera _camera;

    /// <summary>
    /// Clones the image under the item at scale 1 with alpha 0.8. The caller then passes the clone
    /// to drag, which moves it to the canvas.
    /// </summary>
    public static RectTransform createDragIcon(MonoBehaviour item, Image image)
    {
        RectTransform icon = null;

        Image img = Instantiate<Image>(image);
        icon = img.GetComponent<RectTransform>();

        icon.parent = item.GetComponent<RectTransform>();
        icon.localScale = Vector2.one;

        img.color = new Color(img.color.r, img.color.g, img.color.b, 0.8f);

        return icon;
    }

	void Start()
	{
		_instance = this;

		_canvas = this.gameObject.GetComponent<RectTransform>();
	}

    private bool _isDrag = false;

    public void drag(IDragSource dragSource, Vector3 position, RectTransform icon, List<IDragTarget> targetList, IDragResult dragResultHandle, Camera camera)
    {
        // Destroys any icon left from a previous drag before taking the new one.
        removeIcon();

        _icon = icon;
        _camera = camera;

        // Parenting to the canvas makes the anchoredPosition set in Update match the canvas-local
        // mouse point.
        _icon.parent = _canvas;
        _icon.position = position;

        _targetList = targetList;
        _dragResult = dragResultHandle;
        _dragSource = dragSource;

        _isDrag = true;
    }

   void Update ()
    {
        if (_isDrag)
        {
            Vector2 position;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas, Input.mousePosition, _camera, out position);


            _icon.anchoredPosition = position;
          

            bool isIn = false;
            int len = _targetList.Count;

            IDragTarget target = null;

            for (int i = 0; i < len; i++)
            {
                target = _targetList[i];

                RectTransform targetTransform = target.getRectTransform();

                
                Rect rect = targetTransform.rect;
                Vector2 slotPosition;

                // The target's world position goes to screen space and then into canvas-local
                // space, so the target and the mouse are compared in the same coordinates.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas, RectTransformUtility.WorldToScreenPoint(_camera, targetTransform.position), _camera, out slotPosition);


                // The hit box is centred on the target's position. A target at (100,50) sized
                // 80×40 accepts x from 60 to 140 and y from 30 to 70.
                if (
                    position.x >= slotPosition.x - rect.width * 0.5 &&
                    position.x <= slotPosition.x + rect.width * 0.5 &&
                    position.y >= slotPosition.y - rect.height * 0.5 &&
                    position.y <= slotPosition.y + rect.height * 0.5
                    )
                {
                    isIn = true;

                    onTargetArea(target);
                    // Stopping here means the earliest matching target in list order wins when
                    // targets overlap.
                    break;
                }
                
            }

            if (!isIn)
            {

                clearInRangeEffect();

            }
        }        
    }

    

    private void clearInRangeEffect()
    {
        if (null == _curTarget)
        {
            return;
        }

        _curTarget.hideInRangeEffect();

        _curTarget = null;
        
    }

    /// <summary>
    /// Runs every frame while the pointer is inside, so even the same target is hidden and shown
    /// again each frame.
    /// </summary>
    private void onTargetArea(IDragTarget target)
    {
       
        if (null != _curTarget)
        {
            _curTarget.hideInRangeEffect();

            _curTarget = null;
        }
        
        _curTarget = target;
        _curTarget.showInRangeEffect();
    }


    /// <summary>
    /// Does nothing unless a drag is active. A highlighted target at release means completion,
    /// otherwise cancellation; both paths clear _isDrag, which stops Update.
    /// </summary>
    public void OnDragFinish()
    {

        if (!_isDrag)
        {
            return;
        }
        

        if (null != _curTarget)
        {
            onDragComplete();

            clearInRangeEffect();
            
            _curTarget = null;
        }
        else
        {

            onDragCancel();
            clearInRangeEffect();
        }

        removeIcon();
    }

    private void removeIcon()
    {
        if (null == _icon)
        {
            return;
        }

        _icon.transform.parent = null;

        GameObject.Destroy(_icon.gameObject);
    }


    /// <summary>
    /// _isDrag is cleared even without a handler, so the drag always ends.
    /// </summary>
    private void onDragComplete()
    {
        if (null == _dragResult)
        {
            _isDrag = false;
            return;
        }

        _dragResult.onDragComplete(_dragSource, _curTarget);
        _isDrag = false;
    }

    private void onDragCancel()
    {
        if (null == _dragResult)
        {
            _isDrag = false;
            return;
        }


        _dragResult.onDragCancel(_dragSource);
        _isDrag = false;

    }
}
