// Stand-in for Unity's player loop: not the real engine. Holds the live objects, sends the
// MonoBehaviour messages (found by reflection on the whole base chain), runs coroutines, Invoke,
// deferred Destroy and Instantiate. UnityHost drives it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        class DestroyEntry
        {
            public Object target;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<DestroyEntry> destroys = new List<DestroyEntry>();
        static readonly List<KeyValuePair<int, Action>> nextFrame = new List<KeyValuePair<int, Action>>();
        internal static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static bool quitRequested;

        internal static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            invokes.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            nextFrame.Clear();
            Action a;
            while (posted.TryDequeue(out a)) { }
            quitRequested = false;
        }

        // ---- messages ----

        static readonly string[] messageNames =
        {
            "Awake", "OnEnable", "OnDisable", "Start", "Update", "LateUpdate", "OnDestroy", "OnApplicationQuit",
            "OnApplicationPause", "OnApplicationFocus"
        };

        static Dictionary<string, MethodInfo> MessagesOf(Type type)
        {
            Dictionary<string, MethodInfo> m;
            if (messageCache.TryGetValue(type, out m)) return m;
            m = new Dictionary<string, MethodInfo>();
            foreach (string name in messageNames)
            {
                bool withBool = name == "OnApplicationPause" || name == "OnApplicationFocus";
                MethodInfo method = Find(type, name, withBool ? new[] { typeof(bool) } : Type.EmptyTypes);
                if (method != null) m[name] = method;
            }
            messageCache[type] = m;
            return m;
        }

        // The most derived declaration wins, public or private, as in Unity.
        internal static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, parameters, null);
                if (m != null) return m;
            }
            return null;
        }

        // Exceptions are logged (Debug.LogException) and the frame goes on, as in Unity.
        internal static void Call(object target, MethodInfo m, params object[] args)
        {
            if (m == null) return;
            try
            {
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method;
            if (MessagesOf(mb.GetType()).TryGetValue(message, out method)) Call(mb, method, args);
        }

        // ---- components and activation ----

        // Engine component types that GetComponent adds blank when missing.
        internal static bool IsBlankable(Type t)
        {
            return t.IsClass && !t.IsAbstract && typeof(Component).IsAssignableFrom(t)
                && t.Assembly == typeof(Component).Assembly
                && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && !typeof(Transform).IsAssignableFrom(t);
        }

        internal static Component AddComponent(GameObject go, Type type, bool messages)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a component type");
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0, messages);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Dictionary<string, MethodInfo> m = MessagesOf(type);
                if (m.ContainsKey("Start") || m.ContainsKey("Update") || m.ContainsKey("LateUpdate")) behaviours.Add(mb);
            }
            if (messages && go.activeInHierarchy)
            {
                Awaken(c);
                Enable(c as Behaviour);
            }
            return c;
        }

        static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (c is MonoBehaviour) Send((MonoBehaviour)c, "Awake");
        }

        internal static void Enable(Behaviour b)
        {
            if (b == null || b.enableCalled || !b.isActiveAndEnabled) return;
            Awaken(b);
            b.enableCalled = true;
            if (b is MonoBehaviour) Send((MonoBehaviour)b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            if (b == null || !b.enableCalled) return;
            b.enableCalled = false;
            if (b is MonoBehaviour) Send((MonoBehaviour)b, "OnDisable");
        }

        // The object's active-in-hierarchy state flipped: Awake/OnEnable or OnDisable down the
        // subtree; deactivation stops the coroutines there.
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                if (!go.activeInHierarchy) return;
                foreach (Component c in go.components.ToArray())
                {
                    Awaken(c);
                    Enable(c as Behaviour);
                }
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                {
                    Disable(c as Behaviour);
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.active) ActivationChanged(child.go, nowActive);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object o, float t)
        {
            destroys.Add(new DestroyEntry { target = o, due = Time.now + t });
        }

        static void RunDestroys()
        {
            foreach (DestroyEntry d in destroys.ToArray())
            {
                if (d.due > Time.now + 1e-5) continue;
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (go != null)
            {
                go.transform.SetParentRaw(null);
                DestroyTree(go);
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (c != null)
            {
                DestroyComponent(c);
                c.go.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.go);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            objects.RemoveAll(x => ReferenceEquals(x, go));
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Disable(mb);
                StopCoroutines(mb);
                invokes.RemoveAll(e => e.owner == mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- instantiate ----

        // Deep copy of the subtree: objects, components, and the components' fields (engine
        // components: all their state; game scripts: public and [SerializeField] fields, as Unity
        // serializes them). References into the copied subtree point at the copies. map receives
        // original -> copy.
        internal static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            if (map == null) map = new Dictionary<Object, Object>();
            GameObject root = CloneObjects(original, null, map);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (root.activeInHierarchy) ActivationChanged(root, true);
            return root;
        }

        static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.active = src.active;
            if (parent != null) dst.transform.SetParentRaw(parent);
            map[src] = dst;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                map[c] = c is Transform ? dst.transform : AddComponent(dst, c.GetType(), false);
            }
            foreach (Transform child in src.transform.children)
                if (!child.destroyed) CloneObjects(child.go, dst.transform, map);
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Component).Assembly;
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                bool isEngine = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!isEngine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object copy;
                    if (CopyValue(f.GetValue(src), map, out copy)) f.SetValue(dst, copy);
                }
            }
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, out object copy)
        {
            copy = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) copy = mapped;
                return true;
            }
            Array array = v as Array;
            if (array != null)
            {
                Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e;
                    if (!CopyValue(array.GetValue(i), map, out e)) return false;
                    a.SetValue(e, i);
                }
                copy = a;
                return true;
            }
            Type type = v.GetType();
            // Arrays and List<T> are copied item by item. Unity also copies fields that hold
            // instances of [Serializable] classes, but here any other reference field in a game
            // script keeps the value the copy got when it was constructed.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    object e;
                    if (!CopyValue(item, map, out e)) return false;
                    list.Add(e);
                }
                copy = list;
                return true;
            }
            // Delegates, events and other objects are not serialized: the copy keeps its own.
            return false;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner) co.done = true;
        }

        // Runs the coroutine until it yields something to wait for. A yielded IEnumerator
        // (including WWW) runs nested; a finished Coroutine does not wait.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    break;
                }
                if (co.done) break;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is Coroutine && ((Coroutine)y).done) continue;
                co.waitingFor = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds) co.resumeAt = Time.now + ((WaitForSeconds)y).seconds;
                return;
            }
            co.stack.Clear();
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitingFor;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (Time.frameCount <= co.yieldFrame) return false;
            if (w is WaitForSeconds) return Time.now + 1e-5 >= co.resumeAt;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- invoke ----

        static void RunInvokes()
        {
            List<InvokeEntry> due = invokes.FindAll(e => e.due <= Time.now + 1e-5);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (InvokeEntry e in due)
            {
                if (!invokes.Remove(e) || e.owner.destroyed) continue;
                MethodInfo m = InvokeTarget(e.owner.GetType(), e.method);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                else
                    Call(e.owner, m);
            }
        }

        internal static MethodInfo InvokeTarget(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo m;
            if (!methodCache.TryGetValue(key, out m))
            {
                m = Find(type, name, Type.EmptyTypes);
                methodCache[key] = m;
            }
            return m;
        }

        // ---- frame ----

        internal static void RunNextFrame(Action a)
        {
            nextFrame.Add(new KeyValuePair<int, Action>(Time.frameCount, a));
        }

        internal static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                // A Start declared as IEnumerator is found and called, but the enumerator it
                // returns is dropped, so its body never runs. Unity runs such a Start as a
                // coroutine.
                Send(mb, "Start");
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            RunCoroutines();
            RunInvokes();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            RunDestroys();
            behaviours.RemoveAll(b => b.destroyed);

            foreach (KeyValuePair<int, Action> p in nextFrame.ToArray())
            {
                if (p.Key >= Time.frameCount) continue;
                nextFrame.Remove(p);
                Guard(p.Value);
            }
            Action a;
            while (posted.TryDequeue(out a)) Guard(a);
            Input.EndFrame();
        }

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Sends a message with arguments to every live script.
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed) Send((MonoBehaviour)c, message, args);
        }
    }
}
