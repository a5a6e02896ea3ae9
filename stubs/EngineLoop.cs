// Plain stand-in of the engine's player loop, written for this project's scripts; not the engine's
// code. The host drives it: Step runs one frame, MakePrefab keeps an object out of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<MonoBehaviour> pendingAwakes = new List<MonoBehaviour>();
        static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static string pendingScene;

        public static bool InFrame { get; private set; }

        /// <summary>The Script Execution Order setting: lower runs first, 0 by default.</summary>
        public static void SetExecutionOrder(Type type, int order) { executionOrder[type] = order; }

        internal static IEnumerable<GameObject> SceneObjects() { return scene.ToArray(); }

        internal static void Register(GameObject go) { if (!scene.Contains(go)) scene.Add(go); }

        /// <summary>Takes the object and its children out of the scene: it no longer ticks, nor is it found or hit.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            SetInScene(go, false);
            return go;
        }

        internal static void SetInScene(GameObject go, bool value)
        {
            go.inScene = value;
            if (value) Register(go); else scene.Remove(go);
            foreach (Transform c in go.transform.children) SetInScene(c.gameObject, value);
        }

        /// <summary>Builds a scene with the engine's loading rules: Awake runs once every object of the scene exists.</summary>
        public static void Load(string sceneName, Action build)
        {
            foreach (GameObject go in scene.ToArray())
                if (!go.destroyed && !go.transform.root.gameObject.persistent && go.transform.parent is null) DestroyNow(go);
            loading = true;
            try { build(); }
            finally { loading = false; }
            MonoBehaviour[] awakes = pendingAwakes.ToArray();
            pendingAwakes.Clear();
            foreach (MonoBehaviour mb in awakes)
                if (mb.gameObject.inScene) Wake(mb);
        }

        internal static void RequestScene(string sceneName)
        {
            if (InFrame) pendingScene = sceneName;
            else SceneManager.LoadNow(sceneName);
        }

        /// <summary>Destroys every object, kept ones included, and clears the loop's state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene.ToArray())
                if (!go.destroyed && go.transform.parent is null) DestroyNow(go);
            scene.Clear();
            pendingDestroys.Clear();
            pendingAwakes.Clear();
            pendingScene = null;
            Time.time = 0f;
            Time.frameCount = 0;
            Input.ResetAll();
            Random.InitState(0);
            Physics.ResetContacts();
        }

        /// <summary>One frame: Start, Update, the agents' and physics' step, OnGUI, then the destroys that are due.</summary>
        public static void Step(float dt)
        {
            InFrame = true;
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            Input.BeginFrame();
            GUI.BeginFrame();

            List<MonoBehaviour> behaviours = ActiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && Runs(mb)) Send(mb, "Update");

            UnityEngine.AI.NavMeshAgent.StepAll(dt);
            // Agents and physics step exactly once per frame, with the frame's dt and after
            // Update. Unity instead runs its physics at a fixed rate before Update, so a frame
            // there can hold several physics steps or none.
            Physics.Step(dt);

            // Here OnGUI is sent once per frame to each started behaviour. Unity sends it once per
            // GUI event, at least for layout and for repaint, so it usually runs several times a
            // frame.
            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (mb.started) Send(mb, "OnGUI");

            ProcessDestroys();
            InFrame = false;
            Input.EndFrame();

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                SceneManager.LoadNow(name);
            }
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.gameObject.inScene && mb.isActiveAndEnabled; }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> res = new List<MonoBehaviour>();
            foreach (GameObject go in scene)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.enabled) res.Add(mb);
            }
            // A stable sort by the execution order setting.
            return res.OrderBy(Order).ToList();
        }

        static int Order(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t != null; t = t.BaseType)
                if (executionOrder.TryGetValue(t, out int o)) return o;
            return 0;
        }

        /// <summary>Calls a message by name on the most derived class that declares it, private or not.</summary>
        internal static bool Send(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = FindMessage(mb.GetType(), method);
            if (m == null) return false;
            int n = m.GetParameters().Length;
            if (n > args.Length) return false;
            try
            {
                m.Invoke(mb, n == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        static MethodInfo FindMessage(Type type, string method)
        {
            if (messages.TryGetValue((type, method), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == method && !m.IsAbstract) { found = m; break; }
            messages[(type, method)] = found;
            return found;
        }

        /// <summary>A component added to an active scene object is woken at once, or when the scene finishes loading.</summary>
        internal static void Woken(Component c)
        {
            if (c is not MonoBehaviour mb || !c.gameObject.inScene) return;
            if (loading) pendingAwakes.Add(mb);
            else Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        /// <summary>An object that becomes active wakes its behaviours and those of its active children.</summary>
        internal static void WakeTree(GameObject go)
        {
            if (!go.inScene) return;
            foreach (Component c in go.components.ToArray()) Woken(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) WakeTree(child.gameObject);
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null) return (T)original.CloneObject();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (Object copy in map.Values)
                if (copy is Component c) Remap(c, map);

            if (parent is not null) parent.Adopt(clone.transform);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            SetInScene(clone, parent is null || parent.gameObject.inScene);
            WakeTree(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false);
            go.layer = source.layer;
            go.tag = source.tag;
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            go.components.Clear();
            foreach (Component c in source.components)
            {
                Component copy = c is Transform t ? CloneTransform(t) : (Component)c.CloneObject();
                if (copy is Transform ct) go.transform = ct;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                go.transform.Adopt(CloneTree(child.gameObject, map).transform);
            return go;
        }

        static Transform CloneTransform(Transform t)
        {
            Transform copy = t is RectTransform rt ? new RectTransform { anchoredPosition = rt.anchoredPosition, sizeDelta = rt.sizeDelta } : new Transform();
            copy.localPosition = t.localPosition;
            copy.localRotation = t.localRotation;
            copy.localScale = t.localScale;
            return copy;
        }

        /// <summary>Fields, arrays and lists that point inside the original's hierarchy are pointed inside the clone's.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                    {
                        Array copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(p => p.Value <= Time.time + 1e-6f);
            pendingDestroys.RemoveAll(p => p.Value <= Time.time + 1e-6f);
            foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is Transform t) obj = t.gameObject;
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    if (c is not Transform) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                scene.Remove(go);
                go.transform.destroyed = true;
                go.destroyed = true;
                return;
            }
            if (obj is Component comp)
            {
                // Only OnDestroy is sent here. Unity first sends OnDisable to a behaviour that is
                // enabled and active when it is destroyed.
                if (comp is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                comp.gameObject.components.Remove(comp);
            }
            obj.destroyed = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
