// Stand-in for UnityEngine.Events (UnityEvent with runtime and inspector-wired listeners),
// UnityEngine.UI (Text, Image, Button, InputField), UnityEngine.SceneManagement and
// UnityEngine.EventSystems.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<(Object target, string method)> mPersistent = new List<(Object, string)>();

        // What the inspector wires: Invoke calls the named method on the target (if not destroyed).
        public void AddPersistentListener(Object pTarget, string pMethod) => mPersistent.Add((pTarget, pMethod));

        protected void InvokePersistent(object[] args)
        {
            foreach (var (target, method) in mPersistent.ToArray())
            {
                if (target == null) continue;
                MethodInfo mi = null;
                for (Type k = target.GetType(); k != null && mi == null; k = k.BaseType)
                    mi = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == method && m.GetParameters().Length <= args.Length)
                        .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                if (mi == null) throw new MissingMethodException(target.GetType().Name, method);
                try { mi.Invoke(target, mi.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        // A copy for an instantiated clone: persistent listeners remapped, runtime ones dropped.
        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var n = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (t, m) in mPersistent) n.mPersistent.Add((t is not null && map.TryGetValue(t, out Object r) ? r : t, m));
            return n;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> mCalls = new List<UnityAction>();
        public void AddListener(UnityAction call) => mCalls.Add(call);

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction c in mCalls.ToArray()) c();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => mCalls.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> c in mCalls.ToArray()) c(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>
    /// This Button has no interactable flag and nothing here raises onClick; in Unity a click on an
    /// interactable button invokes it.
    /// </summary>
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.sPendingScene = sceneName;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
