// Stand-in for Unity's Behaviour, MonoBehaviour, coroutines, yield instructions and script
// attributes: not the real engine. Messages and timing are run by Engine (UnityHost.Step).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [NonSerialized] internal bool enableCalled;
        bool _enabled = true;

        // A disabled behaviour gets no Start/Update/LateUpdate; OnEnable/OnDisable run on change.
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (value) Engine.Enable(this);
                else Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && !destroyed && go != null && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        // Runs synchronously up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        // Calls the parameterless method methodName (any visibility, base classes too) after time
        // seconds of game time.
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, due = Time.now + time });
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(e => e.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(e => e.owner == this && e.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invokes.Exists(e => e.owner == this && e.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Yielding one waits, frame by frame, while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true here, and progress is always 1, so any operation counts as finished at once;
        /// in Unity both follow the real load until it completes.
        /// </summary>
        public bool isDone { get { return true; } }

        public float progress { get { return 1f; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset { get { return loaded; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Only the one-type constructor exists in this stub, unlike Unity's attribute, which also
        /// takes two or three required types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
