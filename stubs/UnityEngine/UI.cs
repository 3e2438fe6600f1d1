// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and pointer events
// (UnityEngine.EventSystems): not the real engine. Nothing is drawn or laid out; the components
// keep their state and fire their events. UnityHost.Click/Drag/Type play the pointer and keyboard.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        // Screen-space overlay canvas: no camera.
        public Camera enterEventCamera { get { return null; } }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// These handlers are empty in this stub, unlike Unity, where each one runs the entries of
        /// the trigger's list for its event type; this stub has no such list.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;
        Material _material;

        public virtual Color color { get { return _color; } set { _color = value; } }

        public virtual Material material { get { return _material; } set { _material = value; } }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string _text = "";

        public virtual string text { get { return _text; } set { _text = value ?? ""; } }

        // No font here: nothing has a size.
        public virtual float preferredWidth { get { return 0f; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// This is a plain field, so any number is kept, unlike Unity, whose fillAmount property
        /// clamps the value to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized] ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [NonSerialized] ToggleEvent _onValueChanged = new ToggleEvent();
        // A blank toggle starts off, as the scene's tabs did but the one shown: the code that
        // picks one by setting isOn gets its event, and a click on a tab turns it on.
        bool _isOn;

        public ToggleEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        // Fires onValueChanged when the value changes.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (value && inGroup)
                    foreach (Toggle other in Siblings<Toggle>())
                        if (other != this) other.isOn = false;
                _onValueChanged.Invoke(value);
            }
        }

        // The scene put the toggles that sit beside a ToggleGroup into that group: turning one on
        // turns the others off, and a click leaves the one that is on as it is.
        internal bool inGroup
        {
            get { return Siblings<ToggleGroup>().Count > 0; }
        }

        List<T> Siblings<T>()
        {
            List<T> list = new List<T>();
            Transform parent = transform.parent;
            for (int i = 0; parent != null && i < parent.childCount; i++)
                list.AddRange(parent.GetChild(i).GetComponents<T>());
            return list;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [NonSerialized] SubmitEvent _onEndEdit = new SubmitEvent();
        [NonSerialized] OnChangeEvent _onValueChange = new OnChangeEvent();
        string _text = "";
        public int characterLimit;
        public ContentType contentType;

        public SubmitEvent onEndEdit { get { return _onEndEdit; } set { _onEndEdit = value; } }

        // The Unity 5.x name of onValueChanged.
        public OnChangeEvent onValueChange { get { return _onValueChange; } set { _onValueChange = value; } }

        // Cut to characterLimit; fires onValueChange when the text changes.
        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                _onValueChange.Invoke(v);
            }
        }

        // Keeps what a keyboard could type into this content type.
        internal string Filter(string typed)
        {
            if (contentType != ContentType.IntegerNumber && contentType != ContentType.DecimalNumber && contentType != ContentType.Pin)
                return typed;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in typed)
            {
                if (char.IsDigit(c)
                    || (c == '-' && sb.Length == 0 && contentType != ContentType.Pin)
                    || (c == '.' && contentType == ContentType.DecimalNumber && !sb.ToString().Contains(".")))
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [NonSerialized] SliderEvent _onValueChanged = new SliderEvent();
        float _value;
        float _minValue;
        float _maxValue = 1f;

        public SliderEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        // Kept inside [minValue, maxValue]; fires onValueChanged when it changes.
        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, _minValue, _maxValue);
                if (v == _value) return;
                _value = v;
                _onValueChanged.Invoke(v);
            }
        }

        public float minValue { get { return _minValue; } set { _minValue = value; this.value = _value; } }

        public float maxValue { get { return _maxValue; } set { _maxValue = value; this.value = _value; } }

        public float normalizedValue
        {
            get { return Mathf.InverseLerp(_minValue, _maxValue, _value); }
            set { this.value = Mathf.Lerp(_minValue, _maxValue, value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// The drag handlers do nothing in this stub, unlike Unity, where dragging moves the scroll
        /// view's content.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        public FitMode horizontalFit;
        public FitMode verticalFit;
    }

    // No layout here.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Both sizes are always 0 in this stub, unlike Unity, which works them out from the rect's
        /// layout components.
        /// </summary>
        public static float GetMinSize(RectTransform rect, int axis) { return 0f; }
        public static float GetPreferredSize(RectTransform rect, int axis) { return 0f; }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // Overlay canvas: the local point is the screen point less the rect's world position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Always returns true and ignores the rect's rotation and scale, unlike Unity, which
            // maps the point into the rect's rotated and scaled local space.
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }

        // Overlay canvas: a world position is already a screen point.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }
    }
}
