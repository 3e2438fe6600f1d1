// Not Unity's API: the host side of the Unity stand-in. The start example (player/) and the tests
// use it to run frames and to play the user's pointer, keyboard and the platform's messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class UnityHost
    {
        // One frame: advance Time, run pending Start, Update, coroutine resumes, Invokes due,
        // LateUpdate, deferred Destroys, next-frame answers (ads, IAP) and posted actions.
        public static void Step(float deltaSeconds)
        {
            Engine.Step(deltaSeconds);
        }

        // Thread-safe: a runs on the frame loop, at the end of the next Step.
        public static void Post(Action a)
        {
            Engine.posted.Enqueue(a);
        }

        // Requests on the network now (WWW and the BestHTTP stand-in count theirs), so that a host
        // can let them finish before it moves game time on.
        static int requests;

        public static int RequestsInFlight { get { return System.Threading.Volatile.Read(ref requests); } }

        public static void RequestStarted() { System.Threading.Interlocked.Increment(ref requests); }

        public static void RequestFinished() { System.Threading.Interlocked.Decrement(ref requests); }

        // Set by Application.Quit.
        public static bool QuitRequested { get { return Engine.quitRequested; } }

        // OnApplicationQuit to every live script, as Unity does when the app ends.
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
        }

        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
        }

        // Input.GetKeyDown(k) is true during the next frame only.
        public static void PressKey(KeyCode k)
        {
            Input.Press(k);
        }

        // Pointer down, up and click on go (each goes to the nearest object up from go that
        // handles it): IPointerDownHandler/IPointerUpHandler, EventTrigger.OnPointerClick, then
        // Button.onClick if the Button is interactable, or a flip of an interactable Toggle (one
        // that is on in a group stays on).
        public static void Click(GameObject go)
        {
            if (!Usable(go, "Click")) return;
            PointerEventData e = Pointer(go);
            GameObject pressed = PointerDown(go, e);
            PointerUp(pressed ?? go, e);
            GameObject target = Handler(go, c => c is EventTrigger || c is Button || c is Toggle);
            if (target == null) return;
            foreach (Component c in Live(target))
            {
                if (c is EventTrigger) Guard(() => ((EventTrigger)c).OnPointerClick(e));
                Button b = c as Button;
                if (b != null && b.interactable) Guard(() => b.onClick.Invoke());
                Toggle t = c as Toggle;
                if (t != null && t.interactable && !(t.isOn && t.inGroup)) Guard(() => t.isOn = !t.isOn);
            }
        }

        // Pointer down on from, held there 0.4 s of game time (long presses start drags), moved
        // over to, one frame, then released. While the pointer is over to, to (and what is under
        // it) gets a position of its own, so the drag code's hit test picks to and nothing else.
        // to may be inactive: a hidden drop area (its highlight image) still has its place.
        public static void Drag(GameObject from, GameObject to)
        {
            if (!Usable(from, "Drag") || to == null) return;
            PointerEventData e = Pointer(from);
            Input.pointerHeld = true;
            GameObject pressed = PointerDown(from, e) ?? from;
            for (int i = 0; i < 4; i++) Step(0.1f);

            GameObject dragged = Handler(from, c => c is EventTrigger);
            Send(dragged, t => { t.OnInitializePotentialDrag(e); t.OnBeginDrag(e); });
            Send(Handler(from, c => c is EventTrigger), t => t.OnPointerExit(e));
            to.transform.hostOffset = new Vector3(100000f, 100000f, 0f);
            try
            {
                Input.pointer = to.transform.position;
                e.position = Input.pointer;
                Send(Handler(to, c => c is EventTrigger), t => t.OnPointerEnter(e));
                Send(dragged, t => t.OnDrag(e));
                Step(0.1f);
                Input.pointerHeld = false;
                PointerUp(pressed, e);
                Send(dragged, t => t.OnEndDrag(e));
                Send(Handler(to, c => c is EventTrigger), t => t.OnPointerExit(e));
            }
            finally
            {
                if (to.transform != null) to.transform.hostOffset = Vector3.zero;
                Input.pointerHeld = false;
            }
        }

        // Types into go's InputField: the text (kept to what the content type allows) replaces
        // the old one, onValueChange fires if it changed, then onEndEdit.
        public static void Type(GameObject go, string text)
        {
            if (!Usable(go, "Type")) return;
            InputField f = go.GetComponent<InputField>();
            if (!f.interactable)
            {
                Console.WriteLine("UnityHost.Type: " + go.name + " is not interactable");
                return;
            }
            Guard(() => f.text = f.Filter(text ?? ""));
            Guard(() => f.onEndEdit.Invoke(f.text));
        }

        // UnitySendMessage: finds the active GameObject objectName and calls method(string arg) (or
        // method()) on each of its scripts, at once. Another thread should wrap it in Post.
        public static void SendMessage(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Debug.Log("SendMessage: object " + objectName + " not found");
                return;
            }
            bool received = false;
            foreach (Component c in Live(go))
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Engine.Find(c.GetType(), method, new[] { typeof(string) });
                if (m != null)
                    Engine.Call(c, m, new object[] { arg });
                else if ((m = Engine.Find(c.GetType(), method, System.Type.EmptyTypes)) != null)
                    Engine.Call(c, m);
                received |= m != null;
            }
            if (!received) Debug.Log("SendMessage " + method + " has no receiver!");
        }

        // Forgets every object and all engine state (time, coroutines, invokes, input, quit flag,
        // log listeners, cached PlayerPrefs), for several games in one process.
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            UnityEngine.Advertisements.Advertisement.Reset();
        }

        // ---- pointer helpers ----

        static bool Usable(GameObject go, string what)
        {
            if (go != null && go.activeInHierarchy) return true;
            Console.WriteLine("UnityHost." + what + ": " + (go == null ? "no object" : go.name + " is not active"));
            return false;
        }

        static PointerEventData Pointer(GameObject go)
        {
            Input.pointer = go.transform.position;
            PointerEventData e = new PointerEventData();
            e.position = Input.pointer;
            return e;
        }

        static GameObject PointerDown(GameObject go, PointerEventData e)
        {
            GameObject target = Handler(go, c => c is IPointerDownHandler);
            if (target != null)
                foreach (Component c in Live(target))
                    if (c is IPointerDownHandler) Guard(() => ((IPointerDownHandler)c).OnPointerDown(e));
            return target;
        }

        static void PointerUp(GameObject go, PointerEventData e)
        {
            GameObject target = Handler(go, c => c is IPointerUpHandler);
            if (target != null)
                foreach (Component c in Live(target))
                    if (c is IPointerUpHandler) Guard(() => ((IPointerUpHandler)c).OnPointerUp(e));
        }

        static void Send(GameObject target, Action<EventTrigger> call)
        {
            if (target == null) return;
            foreach (Component c in Live(target))
                if (c is EventTrigger) Guard(() => call((EventTrigger)c));
        }

        // The nearest object from go upwards with an active, enabled component that matches.
        static GameObject Handler(GameObject go, Func<Component, bool> handles)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (Component c in Live(t.gameObject))
                    if (handles(c)) return t.gameObject;
            return null;
        }

        static List<Component> Live(GameObject go)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (!c.destroyed && (b == null || b.isActiveAndEnabled)) list.Add(c);
            }
            return list;
        }

        static void Guard(Action a)
        {
            Engine.Guard(a);
        }
    }
}
