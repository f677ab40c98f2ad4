// Stand-in for the Unity player loop: keeps the objects of the running game, sends the life-cycle
// messages (Awake, OnEnable, OnDisable, Start, Update, OnDestroy), runs Invoke, coroutines, tweens,
// delayed Destroy and scene loads, one frame at a time. The host drives it; the game never calls it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class Engine
    {
        internal struct Scheduled
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public float time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Scheduled> invokes = new List<Scheduled>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(UnityEngine.Object target, float time)> destroys = new List<(UnityEngine.Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int frameCount;
        static int loading;


        /// <summary>Every object of the running game that is not destroyed, in creation order.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed) yield return go;
                }
            }
        }

        /// <summary>The components of type T on objects that are active, enabled and not destroyed.</summary>
        public static IEnumerable<T> Active<T>() where T : Component
        {
            foreach (GameObject go in Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is T t && !c.destroyed && (!(c is Behaviour b) || b.enabled)) yield return t;
                }
            }
        }

        /// <summary>Ends the running game: every object goes, kept ones too, and time starts at zero.</summary>
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) DestroyNow(go);
            }
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            loading = 0;
            frameCount = 0;
            Exceptions = 0;
            Time.time = 0f;
            Time.timeScale = 1f;
            UnityEngine.Random.InitState(0);
            UnityEngine.SceneManagement.SceneManager.Forget();
            DG.Tweening.DOTween.Clear();
            UM_AdManager.ResetActions();
        }

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>Builds objects without sending messages, then wakes what is active, root by root.</summary>
        internal static void Build(Action builder)
        {
            int first = objects.Count;
            loading++;
            try { builder(); }
            finally { loading--; }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                if (go.transform.parent == null) Sync(go);
            }
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            return messages[(type, name)] = m;
        }

        /// <summary>How many exceptions the game's code has thrown; each is printed, as Unity's console shows it.</summary>
        public static int Exceptions { get; private set; }

        /// <summary>Runs game code; an exception is printed and counted, and the frame goes on.</summary>
        public static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Exceptions++;
                Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m) => Run(() => m.Invoke(mb, null));

        /// <summary>Sends Awake, OnEnable and OnDisable where the object's activation has changed.</summary>
        internal static void Sync(GameObject go, bool children = true)
        {
            if (loading > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (go.activeInHierarchy && !mb.awoken)
                {
                    mb.awoken = true;
                    mb.Send("Awake");
                }
                bool should = go.activeInHierarchy && mb.enabled && !mb.destroyed;
                if (should && !mb.live)
                {
                    mb.live = true;
                    mb.Send("OnEnable");
                }
                else if (!should && mb.live)
                {
                    Disable(mb);
                }
            }
            if (!children) return;
            foreach (Transform child in go.transform.children.ToArray())
            {
                Sync(child.gameObject);
            }
        }

        /// <summary>Stops a live behaviour's coroutines and sends OnDisable.</summary>
        static void Disable(MonoBehaviour mb)
        {
            mb.live = false;
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, mb)) c.done = true;
            }
            mb.Send("OnDisable");
        }

        internal static void ScheduleDestroy(UnityEngine.Object obj, float t) => destroys.Add((obj, Time.time + t));

        static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                go.transform.SetParent(null);
                objects.Remove(go);
                return;
            }
            if (obj is MonoBehaviour mb)
            {
                if (mb.live) Disable(mb);
                if (mb.awoken) mb.Send("OnDestroy");
                behaviours.Remove(mb);
            }
            obj.destroyed = true;
            if (obj is Component comp && !(obj is Transform)) comp.gameObject.components.Remove(comp);
        }

        /// <summary>Destroys what is not kept across a scene load.</summary>
        internal static void Unload()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            }
        }

        /// <summary>One frame of dt seconds: scene load, Start, Update, Invoke, coroutines, tweens, Destroy.</summary>
        public static void Frame(float dt)
        {
            frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            UnityEngine.SceneManagement.SceneManager.LoadPending();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && mb.started && !mb.destroyed) mb.Send("Update");
            }

            foreach (Scheduled s in invokes.ToArray())
            {
                if (s.time > Time.time) continue;
                invokes.Remove(s);
                if (!s.owner.destroyed) Call(s.owner, s.method);
            }

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || frameCount < c.resumeFrame || Time.time < c.resumeTime) continue;
                Run(c.Step);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);

            DG.Tweening.DOTween.Update(Time.deltaTime);

            foreach (var d in destroys.ToArray())
            {
                if (d.time > Time.time) continue;
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }
    }
}
