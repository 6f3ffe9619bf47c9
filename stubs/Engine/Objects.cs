// Stand-in for UnityEngine's core objects: Object (fake null, Instantiate with deep clone, Destroy,
// DontDestroyOnLoad), GameObject, Component, Behaviour, MonoBehaviour with coroutines, and the
// serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    public class Object
    {
        string mName = "";
        internal bool mDead;
        public virtual string name { get => mName; set => mName = value; }
        internal virtual bool Dead => mDead;

        // A destroyed object compares equal to null and is false as a bool.
        static bool IsNull(Object o) => o is null || o.Dead;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// Plain reference equality here, unlike Unity, whose Equals treats a destroyed object as
        /// equal to null just as == does.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original) => Engine.Clone(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, true, position, rotation);

        // Takes effect at the end of the frame (or of the first frame t seconds on).
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj is not null) Engine.sDestroys.Add((obj, Time.sTime + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of any object given here; Unity applies DontDestroyOnLoad only to
            // root objects (or their components) and warns for others.
            if (g is not null) g.transform.root.gameObject.mDontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComps = new List<Component>();
        internal bool mActive = true, mPrefab, mDontDestroy;
        /// <summary>
        /// Any string can be set here, unlike Unity, which throws for a tag not defined in the tag
        /// manager.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            mPrefab = Engine.sPrefabDepth > 0;
            Attach(new Transform());
            if (!mPrefab) Engine.sObjects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)mComps[0];
        public bool activeSelf => mActive;
        public bool activeInHierarchy => mActive && (transform.mParent is null || transform.mParent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            mActive = value;
            if (value && !mPrefab && Engine.sHold == 0 && activeInHierarchy) Engine.WakeTree(this);
        }

        internal void Attach(Component c)
        {
            c.mGo = this;
            c.mSeq = ++Engine.sSeq;
            mComps.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform r) return r;
                var rt = new RectTransform { mGo = this, mSeq = transform.mSeq };
                rt.TakeOver(transform);
                mComps[0] = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.FillLists(c);
            if (!mPrefab) Engine.sComps.Add(c);
            if (!mPrefab && Engine.sHold == 0 && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in mComps) if (c is T t && !c.mDead) return t;
            return default;
        }

        // "a/b/c": an active object named a (anywhere), then its active children b and c.
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.sObjects)
            {
                if (g.mDead || g.name != parts[0] || !g.activeInHierarchy) continue;
                Transform t = g.transform;
                for (int i = 1; i < parts.Length && t is not null; i++) t = t.FindChild(parts[i], true);
                if (t is not null) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined just finds nothing in this stub, unlike Unity, which
            // throws.
            foreach (GameObject g in Engine.sObjects) if (!g.mDead && g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.sObjects.FindAll(g => !g.mDead && g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject mGo;
        internal int mSeq;
        internal bool mAwoken;
        internal override bool Dead => mDead || mGo is null || mGo.mDead;
        internal bool Live => !Dead && mGo.activeInHierarchy;

        public GameObject gameObject => mGo;
        public Transform transform => mGo.transform;
        public override string name { get => mGo.name; set => mGo.name = value; }
        public string tag { get => mGo.tag; set => mGo.tag = value; }
        public T GetComponent<T>() => mGo.GetComponent<T>();

        // What an engine component does when it wakes (scripts get their Awake message instead).
        internal virtual void EngineAwake() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: setting it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mIt;
        internal int mFrame;
        internal double mUntil;
        internal bool mDone;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mStarted;
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();

        // Runs at once up to the first yield, then is stepped once a frame (yield null or WaitForSeconds).
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even when the object is inactive, unlike Unity, which refuses to start a
            // coroutine on an inactive object and logs an error.
            var co = new Coroutine { mOwner = this, mIt = routine, mFrame = Time.frameCount };
            sCoroutines.Add(co);
            Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in sCoroutines) if (ReferenceEquals(co.mOwner, this)) co.mDone = true;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.mIt.MoveNext()) { co.mDone = true; return; }
            }
            catch (Exception e)
            {
                co.mDone = true;
                Engine.LogException(e);
                return;
            }
            object y = co.mIt.Current;
            // Any yielded value other than WaitForSeconds, including a Coroutine or another
            // IEnumerator, resumes next frame in this stub, whereas Unity waits for a yielded
            // coroutine to finish.
            co.mUntil = y is WaitForSeconds w ? Time.sTime + w.mSeconds : 0;
        }

        internal static void StepCoroutines()
        {
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.mDone) continue;
                if (!co.mOwner.Live) { co.mDone = true; continue; }
                if (co.mFrame == Time.frameCount || Time.sTime + 1e-6 < co.mUntil) continue;
                Advance(co);
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }
    }
}
