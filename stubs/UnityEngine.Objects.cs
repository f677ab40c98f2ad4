// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour and MonoBehaviour with activation, the life-cycle messages, Invoke and coroutines.
// It lets the game's scripts run outside Unity; the frame loop that drives it is StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of whatever object is passed, even a child's root. Unity's
            // DontDestroyOnLoad works only on root objects and ignores a child with a warning.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        /// <summary>A copy of the object and its children, with copies of their components.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Copy(original);
            copy.transform.SetParent(parent);
            Engine.Sync(copy);
            return copy;
        }

        static GameObject Copy(GameObject original)
        {
            // The copy keeps the original's name, while Unity's Instantiate appends (Clone).
            var copy = new GameObject(original.name, original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                // Makes a shallow copy of every field, private ones too. A list or UnityEvent
                // field stays shared with the original, and references to objects inside the
                // copied hierarchy still point at the originals. Unity copies serialized values
                // and remaps such references to the copies.
                var cc = (Component)c.MemberwiseClone();
                cc.gameObject = copy;
                if (cc is MonoBehaviour mb) mb.ResetState();
                copy.Attach(cc);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        bool active;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            this.active = active;
            Attach(new RectTransform());
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Sync(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            Engine.Sync(this, false);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled != value) { isEnabled = value; Engine.Sync(gameObject, false); } }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Runs the routine up to its next yield and notes when it goes on.</summary>
        internal void Step()
        {
            if (done) return;
            if (!routine.MoveNext()) { done = true; return; }
            resumeFrame = Engine.frameCount + 1;
            // Only WaitForSeconds waits longer than one frame. Any other yielded value, a nested
            // IEnumerator or Coroutine too, resumes on the next frame, while Unity waits for a
            // nested routine to finish.
            resumeTime = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        internal void ResetState()
        {
            awoken = live = started = false;
        }

        internal void Send(string message)
        {
            MethodInfo m = Engine.Message(GetType(), message);
            if (m != null) Engine.Call(this, m);
        }

        public void Invoke(string methodName, float time)
        {
            MethodInfo m = Engine.Message(GetType(), methodName);
            if (m == null)
            {
                Debug.Log("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.invokes.Add(new Engine.Scheduled { owner = this, method = m, time = Time.time + time });
        }

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(s => s.owner == this && s.method.Name == methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this && c.routine == routine) c.done = true;
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute { }
}
