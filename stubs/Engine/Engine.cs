// Stand-in for the Unity player around the scripts: the host API that play/ and tests/ drive the game
// through (scenes, prefabs, the frame loop, input, taps, the object tree) and the engine's own
// bookkeeping (wake order, messages, destroy at frame end, scene load, Instantiate's deep clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using DG.Tweening;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> sPrefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> sPrefabCache = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();
        static readonly object sSkip = new object();

        // Live scene objects (DontDestroyOnLoad ones too) and their components, in creation order.
        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<Component> sComps = new List<Component>();
        internal static readonly List<(Object obj, double due)> sDestroys = new List<(Object, double)>();
        // sPrefabDepth > 0: new objects are prefab templates. sHold > 0: a scene build or a clone is
        // under way, so new components wait to wake.
        internal static int sPrefabDepth, sHold, sSeq;
        internal static string sPendingScene;

        public static bool IsQuit;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void AddScene(string pName, Action pBuild) => sScenes[pName] = pBuild;

        public static void AddPrefab(string pPath, Func<GameObject> pBuild)
        {
            sPrefabs[pPath] = pBuild;
            sPrefabCache.Remove(pPath);
        }

        public static GameObject BuildPrefab(Func<GameObject> pBuild)
        {
            sPrefabDepth++;
            try { return pBuild(); }
            finally { sPrefabDepth--; }
        }

        internal static GameObject LoadPrefab(string pPath)
        {
            if (sPrefabCache.TryGetValue(pPath, out GameObject g)) return g;
            if (!sPrefabs.TryGetValue(pPath, out Func<GameObject> build)) return null;
            return sPrefabCache[pPath] = BuildPrefab(build);
        }

        public static void Start(string pScene)
        {
            Reset();
            LoadScene(pScene);
        }

        public static void Run(float pSeconds)
        {
            int n = (int)Math.Ceiling(pSeconds * 60.0 - 1e-3);
            for (int i = 0; i < n; i++) Frame();
        }

        // Returns whether a scene loaded at the end of the frame.
        public static bool Frame()
        {
            Input.BeginFrame();
            foreach (Component c in sComps.ToArray()) if (c is Canvas k && k.enabled && k.Live) k.Place();
            for (bool more = true; more;)
            {
                more = false;
                foreach (Component c in sComps.ToArray())
                    if (c is MonoBehaviour b && b.mAwoken && !b.mStarted && b.enabled && b.Live) { b.mStarted = true; more = true; Call(b, "Start"); }
            }
            // Physics steps once each frame here, before Update. Unity instead steps it on its
            // fixed timestep, which can mean no step or several steps within one frame.
            Physics2D.Step();
            foreach (Component c in sComps.ToArray())
                if (c is MonoBehaviour b && b.mStarted && b.enabled && b.Live) Call(b, "Update");
            MonoBehaviour.StepCoroutines();
            DOTween.Step();
            bool loaded = EndOfFrame();
            Time.sTime += Time.deltaTime;
            Time.frameCount++;
            return loaded;
        }

        static bool EndOfFrame()
        {
            var due = sDestroys.FindAll(d => d.due <= Time.sTime + 1e-6);
            sDestroys.RemoveAll(d => d.due <= Time.sTime + 1e-6);
            foreach (var d in due)
            {
                if (d.obj is GameObject g && !g.mDead)
                {
                    g.transform.mParent?.mChildren.Remove(g.transform);
                    Kill(g);
                }
                else if (d.obj is Component c && !(c is Transform) && !c.mDead)
                {
                    c.mDead = true;
                    c.mGo.mComps.Remove(c);
                }
            }
            Compact();
            if (sPendingScene == null) return false;
            string s = sPendingScene;
            sPendingScene = null;
            LoadScene(s);
            return true;
        }

        static void Kill(GameObject g)
        {
            g.mDead = true;
            foreach (Component c in g.mComps) c.mDead = true;
            foreach (Transform t in g.transform.mChildren) Kill(t.gameObject);
        }

        static void Compact()
        {
            sObjects.RemoveAll(g => g.mDead);
            sComps.RemoveAll(c => c.Dead);
        }

        // Every object not under DontDestroyOnLoad goes, the builder runs, then its objects wake in
        // creation order.
        static void LoadScene(string pName)
        {
            if (!sScenes.TryGetValue(pName, out Action build)) throw new ArgumentException("No scene named " + pName);
            foreach (GameObject g in sObjects.ToArray()) if (g.transform.mParent is null && !g.mDontDestroy) Kill(g);
            Compact();
            sHold++;
            try { build(); }
            finally { sHold--; }
            foreach (Component c in sComps.ToArray()) if (!c.mAwoken && c.Live) Wake(c);
        }

        internal static void Wake(Component c)
        {
            c.mAwoken = true;
            c.EngineAwake();
            if (c is MonoBehaviour) Call(c, "Awake");
        }

        internal static void WakeTree(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.mComps.ToArray()) if (!c.mAwoken && !c.Dead && !(c is Transform)) Wake(c);
            foreach (Transform t in g.transform.mChildren.ToArray()) WakeTree(t.gameObject);
        }

        public static void Reset()
        {
            foreach (GameObject g in sObjects) Kill(g);
            sObjects.Clear();
            sComps.Clear();
            sDestroys.Clear();
            sPendingScene = null;
            sPrefabCache.Clear();
            sHold = sPrefabDepth = 0;
            MonoBehaviour.sCoroutines.Clear();
            DOTween.sTweens.Clear();
            Physics2D.Clear();
            Input.Clear();
            Time.sTime = 0;
            Time.frameCount = 0;
            IsQuit = false;
        }

        public static void Quit()
        {
            foreach (Component c in sComps.ToArray()) if (c is MonoBehaviour && !c.Dead) Call(c, "OnApplicationQuit");
            Reset();
        }

        public static void MouseDown(Vector2 pScreen) => Input.sEvents.Enqueue((1, pScreen));
        public static void MouseMove(Vector2 pScreen) => Input.sEvents.Enqueue((0, pScreen));
        public static void MouseUp(Vector2 pScreen) => Input.sEvents.Enqueue((2, pScreen));
        public static void HoldKey(KeyCode pKey) => Input.sNextKeys.Add(pKey);

        public static bool Click(string pPath)
        {
            Button b = GameObject.Find(pPath)?.GetComponent<Button>();
            if (b is null || !b.enabled) return false;
            Guard(() => b.onClick.Invoke());
            return true;
        }

        public static bool Type(string pPath, string pText)
        {
            InputField f = GameObject.Find(pPath)?.GetComponent<InputField>();
            if (f is null || !f.enabled) return false;
            f.text = pText;
            Guard(() => f.onEndEdit.Invoke(pText));
            return true;
        }

        // The active objects as an indented tree: name, world (x, y), text, sprite and tag.
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject g in sObjects) if (g.transform.mParent is null && g.mActive) Show(g.transform, 0, sb);
            return sb.ToString();
        }

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            GameObject g = t.gameObject;
            Vector3 p = t.position;
            sb.Append(' ', depth * 2).Append(g.name).Append(" (").Append(Mathf.F(p.x)).Append(", ").Append(Mathf.F(p.y)).Append(')');
            Text text = g.GetComponent<Text>();
            if (text is not null) sb.Append(" text=\"").Append(text.text?.Replace("\n", "\\n")).Append('"');
            Sprite s = g.GetComponent<SpriteRenderer>()?.sprite ?? g.GetComponent<Image>()?.sprite;
            if (s is not null) sb.Append(" sprite=").Append(s.name);
            if (g.tag != "Untagged") sb.Append(" tag=").Append(g.tag);
            sb.Append('\n');
            foreach (Transform c in t.mChildren) if (c.gameObject.mActive) Show(c, depth + 1, sb);
        }

        // --- messages --------------------------------------------------------------------------

        // Calls a script message found like Unity: the most derived declaration, private ones of base
        // classes too; an exception is logged and play goes on.
        internal static void Call(Component c, string message, object arg = null)
        {
            Type type = c.GetType();
            if (!sMethods.TryGetValue((type, message), out MethodInfo mi))
            {
                for (Type k = type; k != null && k != typeof(MonoBehaviour) && mi == null; k = k.BaseType)
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == message && m.GetParameters().Length <= 1) { mi = m; break; }
                sMethods[(type, message)] = mi;
            }
            if (mi != null) Guard(() => mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine("Exception: " + e);
        }

        // World AABB of a local box (centre, size) under t.
        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = t.TransformPoint(new Vector3(center.x + size.x * ((i & 1) - 0.5f), center.y + size.y * ((i >> 1) - 0.5f), 0));
                x0 = Math.Min(x0, p.x); x1 = Math.Max(x1, p.x); y0 = Math.Min(y0, p.y); y1 = Math.Max(y1, p.y);
            }
            return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, t.position.z), new Vector3(x1 - x0, y1 - y0, 0));
        }

        // --- serialized fields and Instantiate -------------------------------------------------

        // Public and [SerializeField] instance fields of the class and its bases, as Unity saves them.
        static FieldInfo[] Fields(Type type)
        {
            if (sFields.TryGetValue(type, out FieldInfo[] fs)) return fs;
            var l = new List<FieldInfo>();
            for (Type k = type; k != null && k != typeof(Component); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) l.Add(f);
            return sFields[type] = l.ToArray();
        }

        // Serialized List and array fields left null get an empty one, as Unity's serializer does.
        internal static void FillLists(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object r) ? r : o;
                case Events.UnityEventBase e: return e.CloneWith(map);
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in l) nl.Add(CopyValue(x, map));
                    return nl;
                // Any other reference value, such as an instance of a plain [Serializable] class,
                // is skipped, so the clone keeps whatever its own field initializer set. Unity's
                // Instantiate copies such serializable class fields into the clone.
                default: return v is string || v.GetType().IsValueType ? v : sSkip;
            }
        }

        // Deep clone: same hierarchy, new components with their serialized fields copied and
        // references into the original remapped to the clone; then the clone wakes.
        internal static Object Clone(Object pOriginal, bool pPlace, Vector3 pPos, Quaternion pRot)
        {
            GameObject src = pOriginal as GameObject ?? (pOriginal as Component)?.gameObject;
            if (src is null || src.Dead) throw new ArgumentException("Instantiate: the original is null or destroyed");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root;
            sHold++;
            try
            {
                root = CloneTree(src, map, pairs);
                foreach (var (s, d) in pairs)
                    foreach (FieldInfo f in Fields(s.GetType()))
                    {
                        object v = CopyValue(f.GetValue(s), map);
                        if (v != sSkip) f.SetValue(d, v);
                    }
            }
            finally { sHold--; }
            root.name = src.name + "(Clone)";
            if (pPlace)
            {
                root.transform.position = pPos;
                root.transform.rotation = pRot;
            }
            else if (src.transform.mParent is not null)
            {
                root.transform.position = src.transform.position;
                root.transform.mRot = src.transform.WorldRot;
            }
            if (sHold == 0 && !root.mPrefab) WakeTree(root);
            return pOriginal is Component oc ? map[oc] : root;
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name) { tag = s.tag, mActive = s.mActive };
            if (s.transform is RectTransform) g.AddComponent<RectTransform>();
            g.transform.CopyLocal(s.transform);
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (Component c in s.mComps)
            {
                if (c is Transform || c.mDead) continue;
                Component d = g.AddComponent(c.GetType());
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform t in s.transform.mChildren)
            {
                if (t.Dead) continue;
                GameObject child = CloneTree(t.gameObject, map, pairs);
                child.transform.mParent = g.transform;
                g.transform.mChildren.Add(child.transform);
            }
            return g;
        }
    }
}
