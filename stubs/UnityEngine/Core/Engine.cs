// Stand-in for the Unity engine's player loop and object bookkeeping: the running scene's objects, the
// messages (Awake, Start, FixedUpdate, Update, LateUpdate, OnDestroy) found by reflection, the fixed
// physics step, coroutines, end-of-frame destroys and scene loads. Frames last 1/60 s of real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Action> queuedActions = new List<Action>();
        private static double fixedAccumulator;
        private static bool inFrame;
        internal static int building;

        /// <summary>Stand-in API: every exception a script threw (the engine logs it and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Every live GameObject of the running scene (DontDestroyOnLoad ones included), as a snapshot.
        internal static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                List<GameObject> live = new List<GameObject>(objects.Count);
                foreach (GameObject go in objects)
                    if (!go.destroyed) live.Add(go);
                return live;
            }
        }

        /// <summary>Stand-in API: runs frames for the given simulated seconds (at least one frame if > 0).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            if (frames == 0 && seconds > 0f) frames = 1;
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Stand-in API: runs the action in the next frame, just before the Update messages, where
        /// the engine handles input events such as UI clicks.</summary>
        public static void QueueAction(Action action)
        {
            queuedActions.Add(action);
        }

        /// <summary>Stand-in API: runs one frame of the player loop.</summary>
        public static void Frame()
        {
            inFrame = true;
            try
            {
                Time.BeginFrame(FrameTime);
                StartPass();

                fixedAccumulator += Time.frameDelta;
                while (true)
                {
                    float step = Time.fixedDeltaTime;
                    if (fixedAccumulator < step - 1e-6) break;
                    fixedAccumulator -= step;
                    Time.BeginFixedStep(step);
                    try
                    {
                        SendToAll(m => m.FixedUpdate);
                        Physics2D.Simulate(step);
                        Coroutines.FixedPass();
                    }
                    finally { Time.EndFixedStep(); }
                }

                StartPass();
                Action[] actions = queuedActions.ToArray();
                queuedActions.Clear();
                foreach (Action action in actions) Guard(action);
                SendToAll(m => m.Update);
                Coroutines.UpdatePass();
                SendToAll(m => m.LateUpdate);
                EndOfFrame();
            }
            finally { inFrame = false; }
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Stand-in API: clears everything between tests: every object (DontDestroyOnLoad ones
        /// too, which then compare equal to null), coroutines, pending destroys and loads, time, input,
        /// screen size, opened URLs and the loaded PlayerPrefs (reloaded from PlayerPrefs.FilePath on next
        /// use). Registered scenes stay registered.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            Coroutines.all.Clear();
            pendingDestroys.Clear();
            delayedDestroys.Clear();
            queuedActions.Clear();
            Exceptions.Clear();
            fixedAccumulator = 0;
            building = 0;
            Camera.cameras.Clear();
            Time.Reset();
            Input.Reset();
            Screen.SetResolution(Screen.DefaultWidth, Screen.DefaultHeight, true);
            Application.Reset();
            PlayerPrefs.Unload();
            SceneManagement.SceneManager.Reset();
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transformRef.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Stand-in API: takes the object and its children out of the running scene, as an asset
        /// (a prefab): no messages, no physics, not found; Instantiate copies it into the scene.</summary>
        public static void MakePrefab(GameObject gameObject)
        {
            Transform t = gameObject.transform;
            if (t.parentRef != null)
            {
                t.parentRef.children.Remove(t);
                t.parentRef = null;
            }
            MarkPrefab(gameObject);
            objects.RemoveAll(go => go.isPrefab);
            behaviours.RemoveAll(mb => mb.gameObject.isPrefab);
        }

        // An object put under a prefab becomes part of it.
        internal static void OnParentChanged(GameObject go)
        {
            Transform p = go.transformRef.parentRef;
            if (go.isPrefab || p == null || !p.gameObject.isPrefab) return;
            MarkPrefab(go);
            objects.RemoveAll(o => o.isPrefab);
            behaviours.RemoveAll(mb => mb.gameObject.isPrefab);
        }

        private static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform child in go.transformRef.children) MarkPrefab(child.gameObject);
        }

        // ---- registration and Awake ----

        internal static void Register(GameObject go)
        {
            if (!go.isPrefab) objects.Add(go);
        }

        internal static void OnBehaviourAdded(MonoBehaviour mb, bool wake = true)
        {
            if (mb.gameObject.isPrefab) return;
            behaviours.Add(mb);
            if (wake && building == 0 && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        private static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Invoke(mb, Table(mb.GetType()).Awake, null);
        }

        // Awake for the not yet awoken behaviours of an object that became active (or was copied in).
        internal static void WakeUp(GameObject go)
        {
            if (building > 0 || go.isPrefab || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && go.activeInHierarchy) Awake(mb);
            foreach (Transform child in go.transformRef.children.ToArray()) WakeUp(child.gameObject);
        }

        // After a scene was built: Awake for every active behaviour before any Start.
        internal static void WakeAll()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        internal static void OnActivityChanged(GameObject go, bool wasActive)
        {
            if (go.isPrefab) return;
            bool now = go.activeInHierarchy;
            if (wasActive && !now) StopCoroutinesIn(go);
            else if (!wasActive && now) WakeUp(go);
        }

        private static void StopCoroutinesIn(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, co => true);
            foreach (Transform child in go.transformRef.children) StopCoroutinesIn(child.gameObject);
        }

        private static void StartPass()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.awoken || mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Invoke(mb, Table(mb.GetType()).Start, null);
            }
        }

        private static void SendToAll(Func<MessageTable, MethodInfo> message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.isActiveAndEnabled) continue;
                MethodInfo m = message(Table(mb.GetType()));
                if (m != null) Invoke(mb, m, null);
            }
        }

        // Calls method(arg) (or method() when it takes no parameter) on every active and enabled
        // MonoBehaviour of the object that declares it.
        internal static void SendMessageTo(GameObject go, string method, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.isActiveAndEnabled) continue;
                MethodInfo m = FindMessage(mb.GetType(), method, arg);
                if (m != null) Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }

        private static void Invoke(MonoBehaviour mb, MethodInfo method, object[] args)
        {
            if (method == null) return;
            object result = null;
            try { result = method.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }

        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0f) pendingDestroys.Add(obj);
            else delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeExact + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyGameObject(go, true);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyGameObject(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            Transform t = go.transformRef;
            if (detach && t.parentRef != null)
            {
                t.parentRef.children.Remove(t);
                t.parentRef = null;
            }
            foreach (Transform child in t.children.ToArray()) DestroyGameObject(child.gameObject, false);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, co => true);
                if (mb.awoken && !mb.gameObject.isPrefab) Invoke(mb, Table(mb.GetType()).OnDestroy, null);
            }
            c.destroyed = true;
        }

        private static void EndOfFrame()
        {
            List<Object> due = new List<Object>(pendingDestroys);
            pendingDestroys.Clear();
            for (int i = delayedDestroys.Count - 1; i >= 0; i--)
            {
                if (Time.timeExact + 1e-6 < delayedDestroys[i].Value) continue;
                due.Add(delayedDestroys[i].Key);
                delayedDestroys.RemoveAt(i);
            }
            foreach (Object obj in due)
                if (Object.IsAlive(obj)) DestroyNow(obj);

            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            Coroutines.all.RemoveAll(co => co.done);
            Input.EndFrame();
        }

        // Destroys every scene object not kept by DontDestroyOnLoad, then builds the new scene and wakes it.
        internal static void ReplaceScene(Action build)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transformRef.parentRef == null && !go.dontDestroyOnLoad) DestroyGameObject(go, true);
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            building++;
            try { build(); }
            finally { building--; }
            WakeAll();
        }

        internal static bool InFrame => inFrame;

        // ---- message lookup (cached per type) ----

        internal sealed class MessageTable
        {
            public MethodInfo Awake, Start, FixedUpdate, Update, LateUpdate, OnDestroy;
        }

        private static readonly Dictionary<Type, MessageTable> tables = new Dictionary<Type, MessageTable>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> messages = new Dictionary<(Type, string, Type), MethodInfo>();

        private static MessageTable Table(Type type)
        {
            MessageTable table;
            if (tables.TryGetValue(type, out table)) return table;
            table = new MessageTable
            {
                Awake = FindMessage(type, "Awake", null),
                Start = FindMessage(type, "Start", null),
                FixedUpdate = FindMessage(type, "FixedUpdate", null),
                Update = FindMessage(type, "Update", null),
                LateUpdate = FindMessage(type, "LateUpdate", null),
                OnDestroy = FindMessage(type, "OnDestroy", null),
            };
            tables[type] = table;
            return table;
        }

        // The most derived method of that name taking no parameter or one that accepts arg, public or not.
        private static MethodInfo FindMessage(Type type, string name, object arg)
        {
            Type argType = arg == null ? null : arg.GetType();
            (Type, string, Type) key = (type, name, argType);
            MethodInfo found;
            if (messages.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            messages[key] = found;
            return found;
        }
    }
}
