// Stand-in for DOTween (DG.Tweening): move/scale/path tweens on a Transform, Sequence, eases,
// callbacks, DOKill and the DOTweenPath component, stepped once a frame by the engine.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float mDuration, mElapsed;
        internal Ease mEase = Ease.OutQuad;
        internal TweenCallback mOnComplete;
        internal UnityEngine.Object mTarget;
        internal bool mBegun, mDone, mNested;

        // A tween whose target object is destroyed stops without callbacks.
        internal virtual bool TargetGone => mTarget is not null && mTarget == null;
        internal virtual void Begin() { }
        internal abstract void Goto(float t);

        // Sets the end value, then the callback.
        internal void Finish()
        {
            Goto(mDuration);
            mDone = true;
            if (mOnComplete != null) Engine.Guard(() => mOnComplete());
        }

        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Func<Vector3> mGet;
        internal Action<Vector3> mSet;
        internal Vector3 mFrom, mTo;
        internal bool mSnap;
        internal Vector3[] mPath;
        internal PathType mPathType;
        internal int mResolution = 10;
        internal float mLookAhead = -1;
        List<Vector3> mPoly;
        List<float> mLen;

        // The start value is taken when the tween first runs (in a Sequence: when it is reached).
        internal override void Begin()
        {
            mFrom = mGet();
            if (mPath == null) return;
            var pts = new List<Vector3> { mFrom };
            pts.AddRange(mPath);
            mPoly = new List<Vector3> { mFrom };
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                int n = mPathType == PathType.CatmullRom ? Math.Max(1, mResolution) : 1;
                Vector3 p0 = pts[Math.Max(0, i - 1)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Math.Min(pts.Count - 1, i + 2)];
                for (int k = 1; k <= n; k++)
                {
                    float t = (float)k / n;
                    mPoly.Add(n == 1 ? p2 : 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t)));
                }
            }
            mLen = new List<float> { 0 };
            for (int i = 1; i < mPoly.Count; i++) mLen.Add(mLen[i - 1] + Vector3.Distance(mPoly[i - 1], mPoly[i]));
        }

        // The point at fraction f of the path's length.
        Vector3 PathPoint(float f)
        {
            float total = mLen[mLen.Count - 1], d = f * total;
            for (int i = 1; i < mPoly.Count; i++)
            {
                if (d > mLen[i] && i < mPoly.Count - 1) continue;
                float seg = mLen[i] - mLen[i - 1];
                return seg <= 0 ? mPoly[i] : mPoly[i - 1] + (mPoly[i] - mPoly[i - 1]) * Mathf.Clamp01((d - mLen[i - 1]) / seg);
            }
            return mPoly[mPoly.Count - 1];
        }

        internal override void Goto(float t)
        {
            if (!mBegun) { mBegun = true; Begin(); }
            float f = Evaluate(mEase, mDuration <= 0 ? 1 : Mathf.Clamp01(t / mDuration));
            Vector3 v = mPath == null ? mFrom + (mTo - mFrom) * f : PathPoint(f);
            if (mSnap) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            mSet(v);
            if (mPath == null || mLookAhead < 0 || !(mTarget is Transform tr)) return;
            float la = Math.Max(mLookAhead, 1e-4f), f2 = Math.Min(1, Math.Max(0, f) + la);
            Vector3 d = PathPoint(f2) - PathPoint(Math.Max(0, f2 - la));
            if (d.sqrMagnitude > 1e-12f) tr.eulerAngles = new Vector3(0, 0, (float)(Math.Atan2(d.y, d.x) * 180 / Math.PI));
        }
    }

    class Interval : Tween
    {
        internal override void Goto(float t) { }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> mItems = new List<Tween>();

        public Sequence Append(Tween t)
        {
            t.mNested = true;
            DOTween.sTweens.Remove(t);
            mItems.Add(t);
            mDuration += t.mDuration;
            return this;
        }

        public Sequence AppendInterval(float interval) => Append(new Interval { mDuration = interval });

        internal override bool TargetGone => mItems.Exists(i => i.TargetGone);

        /// <summary>
        /// The sequence's own ease is never applied here, so SetEase on a Sequence has no effect in
        /// this stub; in DOTween it eases the whole sequence's timeline.
        /// </summary>
        internal override void Goto(float t)
        {
            float start = 0;
            foreach (Tween i in mItems)
            {
                if (t < start) break;
                i.Goto(t - start);
                if (!i.mDone && t - start >= i.mDuration - 1e-4f) i.Finish();
                start += i.mDuration;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> sTweens = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence { mEase = Ease.Linear };
            sTweens.Add(s);
            return s;
        }

        internal static Tweener To(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            var t = new Tweener { mTarget = target, mGet = get, mSet = set, mTo = end, mDuration = duration };
            sTweens.Add(t);
            return t;
        }

        internal static void Step()
        {
            foreach (Tween t in sTweens.ToArray())
            {
                if (t.mDone || t.mNested) continue;
                if (t.TargetGone) { t.mDone = true; continue; }
                t.mElapsed += Time.deltaTime;
                t.Goto(t.mElapsed);
                if (t.mElapsed >= t.mDuration - 1e-4f) t.Finish();
            }
            sTweens.RemoveAll(t => t.mDone || t.mNested);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Tweener t = DOTween.To(target, () => target.position, v => target.position = v, endValue, duration);
            t.mSnap = snapping;
            return t;
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Tweener t = DOTween.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
            t.mSnap = snapping;
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        // Through the waypoints from where the transform is when the tween starts.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathMode and gizmoColor are ignored: with SetLookAt this stub only ever sets the z
            // angle, while DOTween uses pathMode to choose how the look-at orients the transform.
            Tweener t = DOTween.To(target, () => target.position, v => target.position = v, default, duration);
            t.mPath = (Vector3[])path.Clone();
            t.mPathType = pathType;
            t.mResolution = resolution;
            return t;
        }

        // Kills the tweens of this target, completing them first when complete is true.
        public static int DOKill(this Component target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in DOTween.sTweens.ToArray())
            {
                if (t.mDone || t.mNested || !ReferenceEquals(t.mTarget, target)) continue;
                n++;
                if (complete) t.Finish();
                t.mDone = true;
            }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.mEase = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.mOnComplete = action; return t; }
        // On a path tween: the z rotation faces along the path (local +x forward).
        public static Tweener SetLookAt(this Tweener t, float lookAhead) { t.mLookAhead = lookAhead; return t; }
    }

    // The inspector-made path: wps are world points; DOPlay moves the transform from where it is
    // through them in duration seconds, then invokes onComplete.
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1;
        public UnityEvent onComplete = new UnityEvent();

        public void DOPlay()
        {
            // Each call builds a fresh linear path tween from wherever the transform is now; in
            // DOTween Pro the component creates its tween once at startup and DOPlay only starts
            // or resumes that tween.
            transform.DOPath(wps.ToArray(), duration).SetEase(Ease.Linear).OnComplete(() => onComplete.Invoke());
        }
    }
}
