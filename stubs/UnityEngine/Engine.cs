// Stand-in for the Unity engine's player loop (Unity engine): StandIn.Engine is the host's handle on the one static world, its objects, life cycle, coroutines, scenes and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Engine
    {
        // Every GameObject, prefab assets too, in the order they were made.
        static readonly List<GameObject> objects = new List<GameObject>();
        // Every component that has a life-cycle method.
        static readonly List<Component> scripts = new List<Component>();
        static readonly List<Component> toStart = new List<Component>();
        static readonly List<UnityEngine.Object> doomed = new List<UnityEngine.Object>();
        static readonly List<UnityEngine.Coroutine> coroutines = new List<UnityEngine.Coroutine>();
        static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        // While a scene or a clone is built, the objects whose life cycle waits for the end of it.
        static int deferring;
        static readonly List<GameObject> deferred = new List<GameObject>();
        static double fixedClock;
        static int fixedSteps;
        static bool beforeEndOfFrame;

        // ---- host API ----

        // One frame of 1/50 s: scene loads, Start, fixed steps, Update, coroutines, tweens, LateUpdate,
        // destroys (before rendering, as in Unity), end-of-frame coroutines, what they destroyed.
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.frameDelta = Time.step * Time.timeScale;
            Time.scaledClock += Time.frameDelta;
            Time.unscaledClock += Time.step;
            objects.RemoveAll(o => o.destroyed);
            scripts.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
            beforeEndOfFrame = true;

            SceneManager.Advance();
            StartScripts();
            // Frames and fixed steps share Time.step. At timeScale 1 each frame runs exactly one
            // fixed step, and at 0.5 it runs one every other frame. In Unity the frame length
            // varies, so a frame can run zero or several fixed steps.
            for (fixedClock += Time.frameDelta; fixedClock >= Time.step - 1e-7; fixedClock -= Time.step)
            {
                Time.inFixedStep = true;
                Send(m => m.fixedUpdate);
                Guard(() => Physics.Simulate(Time.step));
                fixedSteps++;
                ResumeCoroutines(typeof(WaitForFixedUpdate));
                Time.inFixedStep = false;
            }
            StartScripts();
            Send(m => m.update);
            ResumeCoroutines(null);
            Guard(() => DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime));
            Send(m => m.lateUpdate);
            DestroyDoomed();
            beforeEndOfFrame = false;
            ResumeCoroutines(typeof(WaitForEndOfFrame));
            DestroyDoomed();
        }

        static void DestroyDoomed()
        {
            while (doomed.Count > 0)
            {
                UnityEngine.Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
        }

        // Frames for that much unscaled time.
        public static void RunSeconds(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.step); n > 0; n--) RunFrame();
        }

        // Destroys every scene object (DontDestroyOnLoad ones too) and resets Time, the scene, tweens and
        // messages. Prefab assets, registered prefabs, loaded Resources and registered scenes stay.
        public static void Reset()
        {
            foreach (GameObject go in AllObjects())
                if (go.transform.parent == null) DestroyNow(go);
            doomed.Clear();
            coroutines.Clear();
            toStart.Clear();
            deferring = 0;
            deferred.Clear();
            SceneManager.Reset();
            Time.frameCount = 0;
            Time.scaledClock = Time.unscaledClock = 0;
            Time.frameDelta = Time.step;
            Time.timeScale = 1f;
            Time.inFixedStep = false;
            fixedClock = 0;
            DG.Tweening.DOTween.KillAll();
            MessengerInternal.Reset();
        }

        public static void RegisterScene(string name, int buildIndex, Action build) => scenes[name] = (buildIndex, build);

        // A root asset object: it and what is parented under it have no life cycle and stay over scene loads.
        public static GameObject NewPrefab(string name) => new GameObject(name) { prefabRoot = true };

        public static void RegisterPrefab(string resourcesPath, UnityEngine.Object asset) => Resources.Register(resourcesPath, asset);

        // Setting it loads the store from that file.
        public static string PlayerPrefsPath
        {
            get => PlayerPrefs.path;
            set => PlayerPrefs.Open(value);
        }

        // The live scene objects, inactive ones too.
        public static IEnumerable<GameObject> AllObjects()
        {
            var live = new List<GameObject>();
            foreach (GameObject go in objects)
                if (!go.destroyed && !IsAsset(go)) live.Add(go);
            return live;
        }

        // Every object, prefab assets too.
        internal static List<GameObject> EveryObject() => objects.FindAll(o => !o.destroyed);

        // ---- scenes ----

        internal static bool HasScene(string name) => scenes.ContainsKey(name);
        internal static int SceneIndex(string name) => scenes[name].index;

        internal static string SceneName(int buildIndex)
        {
            foreach (var s in scenes)
                if (s.Value.index == buildIndex) return s.Key;
            return null;
        }

        internal static void UnloadScene()
        {
            foreach (GameObject go in AllObjects())
                if (go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
        }

        // Awake and OnEnable run once the builder has made the whole scene.
        internal static void BuildScene(string name)
        {
            deferring++;
            try { scenes[name].build(); }
            finally { EndDeferring(); }
        }

        internal static void KeepOnLoad(UnityEngine.Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object this marks its root as kept. Unity keeps only root objects and
            // logs a warning when given a child.
            if (go != null) Root(go).keptOnLoad = true;
        }

        // ---- objects and life cycle ----

        static GameObject Root(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }

        static bool IsAsset(GameObject go) => Root(go).prefabRoot;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (deferring > 0) deferred.Add(go);
        }

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = go;
            go.components.Add(c);
            if (!Messages.Of(type).none) scripts.Add(c);
            return c;
        }

        internal static void Refresh(GameObject go)
        {
            if (deferring > 0) deferred.Add(go);
            else RefreshTree(go);
        }

        internal static void Refresh(Component c)
        {
            if (deferring > 0) deferred.Add(c.gameObject);
            else RefreshOne(c);
        }

        static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) RefreshOne(c);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
        }

        // Brings a component's life cycle in line with its object: Awake when first active, then
        // OnEnable/OnDisable as it turns on and off.
        static void RefreshOne(Component c)
        {
            if (c.destroyed || c is Transform || IsAsset(c.gameObject)) return;
            Messages m = Messages.Of(c.GetType());
            if (!c.awoken)
            {
                if (!c.gameObject.activeInHierarchy) return;
                c.awoken = true;
                toStart.Add(c);
                Call(c, m.awake);
                if (c.destroyed) return;
            }
            bool active = c.gameObject.activeInHierarchy, want = active && c.isEnabled;
            if (want && !c.on)
            {
                c.on = true;
                Call(c, m.onEnable);
            }
            else if (!want && c.on)
            {
                c.on = false;
                Call(c, m.onDisable);
            }
            // Deactivating the object stops its scripts' coroutines, disabled scripts' too.
            if (!active && c is MonoBehaviour mb) StopCoroutines(mb, null, true);
        }

        static void EndDeferring()
        {
            if (--deferring > 0) return;
            while (deferred.Count > 0)
            {
                GameObject[] waiting = deferred.ToArray();
                deferred.Clear();
                foreach (GameObject go in waiting)
                    if (!go.destroyed) RefreshTree(go);
            }
        }

        static void StartScripts()
        {
            foreach (Component c in toStart.ToArray())
                if (c.destroyed) toStart.Remove(c);
                else if (c.on && !c.started)
                {
                    c.started = true;
                    toStart.Remove(c);
                    Call(c, Messages.Of(c.GetType()).start);
                }
        }

        // Calls a per-frame method on every started, enabled script of an active object.
        static void Send(Func<Messages, MethodInfo> pick)
        {
            foreach (Component c in scripts.ToArray())
                if (c.started && c.on && !c.destroyed)
                    Call(c, pick(Messages.Of(c.GetType())));
        }

        internal static void Destroy(UnityEngine.Object obj, bool immediate)
        {
            if (obj == null) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            if (immediate) DestroyNow(obj);
            else doomed.Add(obj);
        }

        // OnDisable, then OnDestroy, over the whole hierarchy; then it is gone.
        static void DestroyNow(UnityEngine.Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<Component>(go.GetComponentsInChildren<Component>(true));
                foreach (Component c in all) TurnOff(c);
                foreach (Component c in all)
                    if (c.awoken && !c.destroyed) Call(c, Messages.Of(c.GetType()).onDestroy);
                foreach (Component c in all)
                {
                    c.destroyed = true;
                    c.gameObject.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                TurnOff(c);
                if (c.awoken) Call(c, Messages.Of(c.GetType()).onDestroy);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void TurnOff(Component c)
        {
            if (c.on)
            {
                c.on = false;
                Call(c, Messages.Of(c.GetType()).onDisable);
            }
            if (c is MonoBehaviour mb) StopCoroutines(mb, null, true);
        }

        // ---- Instantiate ----

        // Clones a whole hierarchy (or a plain object), pointing references inside it at the clone's own
        // objects; Awake/OnEnable wait until the clone is complete and placed.
        internal static UnityEngine.Object Clone(UnityEngine.Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (UnityEngine.Object)Activator.CreateInstance(original.GetType());
                Serializer.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<UnityEngine.Object, UnityEngine.Object>();
            deferring++;
            try
            {
                GameObject clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, false);
                if (placed)
                {
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                }
                else if (parent == null)
                {
                    clone.transform.position = source.transform.position;
                    clone.transform.rotation = source.transform.rotation;
                }
                return map[original];
            }
            finally { EndDeferring(); }
        }

        static GameObject CloneTree(GameObject source, Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            var go = new GameObject(source.name);
            go.SetActive(source.activeSelf);
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    Component copy = Attach(go, c.GetType());
                    if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                    map[c] = copy;
                }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // ---- coroutines ----

        internal static UnityEngine.Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new UnityEngine.Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        // One coroutine, or the owner's given routine, or all of the owner's.
        internal static void StopCoroutines(MonoBehaviour owner, object routine, bool all)
        {
            foreach (UnityEngine.Coroutine co in coroutines)
                if (co.owner == (object)owner && (all || co == routine || co.routine == routine)) co.done = true;
        }

        // Runs the coroutine to its next wait; a yielded IEnumerator runs nested, the outer one goes on
        // when it ends.
        static void Step(UnityEngine.Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waiting = y;
                co.frame = y is WaitForEndOfFrame && beforeEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                co.fixedMark = fixedSteps;
                if (y is WaitForSeconds w) co.until = Time.scaledClock + w.seconds;
                if (y is WaitForSecondsRealtime r) co.until = Time.unscaledClock + r.seconds;
                return;
            }
        }

        // phase: WaitForFixedUpdate after a fixed step, WaitForEndOfFrame at the end of the frame, null
        // after Update for the rest.
        static void ResumeCoroutines(Type phase)
        {
            foreach (UnityEngine.Coroutine co in coroutines.ToArray())
                if (!co.done && Ready(co, phase)) Step(co);
        }

        static bool Ready(UnityEngine.Coroutine co, Type phase)
        {
            object y = co.waiting;
            if (y is WaitForFixedUpdate) return phase == typeof(WaitForFixedUpdate) && fixedSteps > co.fixedMark;
            if (y is WaitForEndOfFrame) return phase == typeof(WaitForEndOfFrame) && Time.frameCount >= co.frame;
            if (phase != null) return false;
            if (y is AsyncOperation op) return op.isDone;
            if (y is UnityEngine.Coroutine other) return other.done;
            if (Time.frameCount < co.frame) return false;
            if (y is WaitForSeconds) return Time.scaledClock >= co.until - 1e-6;
            if (y is WaitForSecondsRealtime) return Time.unscaledClock >= co.until - 1e-6;
            return true;
        }

        // ---- calling the game's methods ----

        // Runs game code as Unity does: an exception is logged and the frame goes on.
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError(e); }
        }

        static void Call(Component c, MethodInfo method, object[] args = null)
        {
            if (method == null) return;
            try { method.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        // SendMessage: the method of that name, private too, with the value if it takes one.
        internal static void CallByName(Component c, string name, object value)
        {
            MethodInfo zero = null;
            foreach (MethodInfo m in Messages.Named(c.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
                {
                    Call(c, m, new[] { value });
                    return;
                }
                if (ps.Length == 0 && zero == null) zero = m;
            }
            Call(c, zero);
        }

        // The life-cycle methods of a type, found by name once.
        sealed class Messages
        {
            static readonly Dictionary<Type, Messages> byType = new Dictionary<Type, Messages>();
            static readonly Dictionary<(Type, string), List<MethodInfo>> byName = new Dictionary<(Type, string), List<MethodInfo>>();

            public MethodInfo awake, onEnable, start, update, fixedUpdate, lateUpdate, onDisable, onDestroy;
            public bool none;

            public static Messages Of(Type type)
            {
                if (byType.TryGetValue(type, out Messages m)) return m;
                m = new Messages
                {
                    awake = NoArgs(type, "Awake"),
                    onEnable = NoArgs(type, "OnEnable"),
                    start = NoArgs(type, "Start"),
                    update = NoArgs(type, "Update"),
                    fixedUpdate = NoArgs(type, "FixedUpdate"),
                    lateUpdate = NoArgs(type, "LateUpdate"),
                    onDisable = NoArgs(type, "OnDisable"),
                    onDestroy = NoArgs(type, "OnDestroy"),
                };
                m.none = m.awake == null && m.onEnable == null && m.start == null && m.update == null && m.fixedUpdate == null
                    && m.lateUpdate == null && m.onDisable == null && m.onDestroy == null;
                byType[type] = m;
                return m;
            }

            static MethodInfo NoArgs(Type type, string name) =>
                Named(type, name).Find(m => m.GetParameters().Length == 0);

            // Most derived first, private methods of base classes too.
            public static List<MethodInfo> Named(Type type, string name)
            {
                if (byName.TryGetValue((type, name), out List<MethodInfo> found)) return found;
                found = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition) found.Add(m);
                byName[(type, name)] = found;
                return found;
            }
        }
    }
}
