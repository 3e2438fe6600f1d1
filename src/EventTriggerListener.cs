/*
 * Attaches one shared listener per GameObject that turns Unity UI pointer and selection events
 * into per-object delegate callbacks. It also splits clicks into single and double clicks using a
 * configured delay, fires a press-and-hold callback after 0.3 seconds, and can pass drag events on
 * to a ScrollRect. Callers get the listener through Get and assign delegates directly, and a
 * delegate left null is skipped. The hold and double-click timers are both Invoke calls on this
 * component, and a pointer release cancels all of them at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void DragDelegate(PointerEventData data);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;
    public VoidDelegate onDoubleClick;
    public DragDelegate onDragDown;
    private bool waitDoubleClick;

    /// <summary>
    /// Returns the existing listener or adds one. Every caller on the same object therefore shares
    /// one instance, and assigning a delegate with = replaces whatever another caller set.
    /// </summary>
    static public EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (null == listener)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    /// <summary>
    /// With no double-click handler, a click fires onClick at once. Otherwise the first click only
    /// arms waitDoubleClick and schedules doubleClickCheck after the configured duration. A second
    /// click before then fires onDoubleClick instead, so a single click reaches onClick only after
    /// that delay.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onDoubleClick == null)
        {
            if (onClick != null)
            {
                onClick(gameObject);
            }
        }
        else
        {
            if (waitDoubleClick)
            {
                onDoubleClick(gameObject);
                waitDoubleClick = false;
            }
            else
            {
                waitDoubleClick = true;
                Invoke("doubleClickCheck", GameManager.instance.cfgManager.doubleClickCheckDuration);
            }
        }
    }

    /// <summary>
    /// Runs when the double-click window ends. If no second click cleared the flag, the pending
    /// click is delivered as a plain onClick.
    /// </summary>
    private void doubleClickCheck()
    {
        if(waitDoubleClick)
        {
            if(onClick != null)
            {
                onClick(gameObject);
            }
            waitDoubleClick = false;
        }
    }

    //按下时
    private PointerEventData _eventData;
    /// <summary>
    /// Keeps the event data for onDownDelay, which fires onDragDown 0.3 seconds later unless
    /// OnPointerUp cancels it first. Holding for 0.5 s starts a drag; releasing at 0.2 s does not.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        _eventData = eventData;
        if (null != onDown) onDown(gameObject);
        Invoke("onDownDelay", 0.3f);
    }

    private void onDownDelay()
    {
        if (null != onDragDown) 
        {
            onDragDown(_eventData);
        }
    }

    //当鼠标指针进入时
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (null != onEnter) onEnter(gameObject);
    }

    //当鼠标指针离开时
    public override void OnPointerExit(PointerEventData eventData)
    {
        if (null != onExit) onExit(gameObject);
    }

    //松开时
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (null != onUp) onUp(gameObject);
        // CancelInvoke with no arguments drops every pending Invoke on this component, both the
        // hold timer and any pending doubleClickCheck. In a double click, the second release
        // cancels the check, and the second OnPointerClick then finds waitDoubleClick still set.
        CancelInvoke();
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (null != onSelect) onSelect(gameObject);
    }

    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (null != onUpdateSelect) onUpdateSelect(gameObject);
    }

    // for scroll view ============================begin==========================

    public ScrollRect scrollRect;

    /// <summary>
    /// The drag callbacks go to scrollRect only while it is set, so an item inside a scroll view
    /// can still scroll it. Callers clear the field to stop forwarding during their own drag.
    /// </summary>
    public override void OnDrag(PointerEventData eventData)
    {
        if (null == scrollRect) return;
        scrollRect.OnDrag(eventData);
    }

    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        if (null == scrollRect) return;
        scrollRect.OnInitializePotentialDrag(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (null == scrollRect) return;
        scrollRect.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (null == scrollRect) return;
        scrollRect.OnEndDrag(eventData);
    }

    // for scroll end ============================end==========================
}
