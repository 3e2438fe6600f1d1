// Stand-in for Unity's scene objects (UnityEngine.Object, GameObject, Component, Transform,
// RectTransform): not the real engine. Objects live in memory; the frame loop is UnityHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name = "";

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // Unity's "fake null": a destroyed object compares equal to null.
        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Deferred to the end of the frame (or t seconds later).
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            Engine.QueueDestroy(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject) return Engine.CloneTree((GameObject)original, null);
            Component c = original as Component;
            if (c != null)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                Engine.CloneTree(c.gameObject, map);
                return map[c];
            }
            Object copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        [NonSerialized] readonly Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new RectTransform();
            _transform.go = this;
            components.Add(_transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parent)
                    if (!t.go.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (activeInHierarchy != before) Engine.ActivationChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Awake, then OnEnable, run before it returns when the object is active.
        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType, true);
        }

        // T may be an interface. A missing engine component (Text, Image, Button, ...) is added blank,
        // standing in for the scene that held it; a missing game component gives null.
        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            if (Engine.IsBlankable(type)) return AddComponent(type);
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        // Searches active objects by name; a/b paths start at a root.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                foreach (GameObject root in Engine.objects.ToArray())
                {
                    if (root.destroyed || root.transform.parent != null || root.name != path.Substring(0, slash)) continue;
                    Transform t = root.transform.FindExisting(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set { if (go != null) go.name = value; else base.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }
    }

    public class Transform : Component
    {
        // Numbered children stand in for the scene's lists. Find creates a missing child unless its
        // name ends in a number (digits at the end, or Unity's "Name (n)") greater than MaxAutoIndex.
        // The loops that scan prefix+1, prefix+2, ... until Find returns null then stop after 25,
        // and 25 is the highest index the code asks for by a fixed count (PanelRole's ItemGood1..25).
        public const int MaxAutoIndex = 25;

        [NonSerialized] Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        // Set by UnityHost.Drag to give the pointer's target a position of its own.
        [NonSerialized] internal Vector3 hostOffset;

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p != null && p.destroyed) p = null;
            for (Transform t = p; t != null; t = t._parent)
                if (t == this) throw new InvalidOperationException("Cannot make a transform its own descendant.");
            Vector3 world = position;
            bool before = go.activeInHierarchy;
            if (_parent != null) _parent.children.RemoveAll(c => ReferenceEquals(c, this));
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
            if (go.activeInHierarchy != before) Engine.ActivationChanged(go, !before);
        }

        // Re-parent without keeping the world position and without activation messages.
        internal void SetParentRaw(Transform p)
        {
            if (_parent != null) _parent.children.RemoveAll(c => ReferenceEquals(c, this));
            _parent = p;
            if (p != null) p.children.Add(this);
        }

        // World position: the parents' local positions added up (no rotation or scale).
        public Vector3 position
        {
            get { return (_parent != null ? _parent.position : Vector3.zero) + localPosition + hostOffset; }
            set { localPosition = value - ((_parent != null ? _parent.position : Vector3.zero) + hostOffset); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Direct children by name, one '/' segment at a time, inactive ones too. A missing child is
        // created blank (see MaxAutoIndex), so screens open without their scene: inactive under a
        // root, as the scene held its screens and panels until the code shows them, else active.
        public Transform Find(string n)
        {
            if (string.IsNullOrEmpty(n)) return null;
            Transform t = this;
            foreach (string seg in n.Split('/'))
            {
                Transform next = t.Child(seg);
                if (next == null)
                {
                    if (!AutoCreates(seg)) return null;
                    GameObject child = new GameObject(seg);
                    if (t._parent == null) child.SetActive(false);
                    child.transform.SetParent(t, false);
                    next = child.transform;
                }
                t = next;
            }
            return t;
        }

        internal Transform FindExisting(string n)
        {
            Transform t = this;
            foreach (string seg in n.Split('/'))
            {
                t = t.Child(seg);
                if (t == null) return null;
            }
            return t;
        }

        Transform Child(string n)
        {
            foreach (Transform c in children)
                if (!c.destroyed && c.go.name == n) return c;
            return null;
        }

        static bool AutoCreates(string n)
        {
            if (n.Length == 0) return false;
            string s = n.EndsWith(")") ? n.Substring(0, n.Length - 1) : n;
            int end = s.Length;
            int start = end;
            while (start > 0 && char.IsDigit(s[start - 1])) start--;
            if (start == end) return true;
            long index;
            return !long.TryParse(s.Substring(start, Math.Min(end - start, 18)), out index) || index <= MaxAutoIndex;
        }
    }

    public class RectTransform : Transform
    {
        // Anchors and pivot are taken as centred, so the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // No layout: every rect has zero size.
        public Rect rect;
    }
}
