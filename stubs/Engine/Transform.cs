// Stand-in for UnityEngine's Transform and RectTransform (2D: parent translation, z rotation and
// scale applied, z kept), Camera (orthographic), Canvas (placed on the main camera) and Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();
        internal Vector3 mPos, mScale = Vector3.one;
        internal float mRot;

        public Vector3 localPosition { get => mPos; set => mPos = value; }
        public Vector3 localScale { get => mScale; set => mScale = value; }
        public Vector3 localEulerAngles { get => new Vector3(0, 0, Mathf.Repeat(mRot, 360)); set => mRot = value.z; }
        internal float WorldRot => mRot + (mParent is null ? 0 : mParent.WorldRot);
        /// <summary>
        /// Only z is kept: x and y of a set angle are dropped, whereas Unity stores a full 3D
        /// rotation.
        /// </summary>
        public Vector3 eulerAngles { get => new Vector3(0, 0, Mathf.Repeat(WorldRot, 360)); set => mRot = value.z - (mParent is null ? 0 : mParent.WorldRot); }
        public Quaternion rotation { get => Quaternion.Euler(0, 0, WorldRot); set => eulerAngles = value.eulerAngles; }
        public Vector3 position { get => mParent is null ? mPos : mParent.TransformPoint(mPos); set => mPos = mParent is null ? value : mParent.InverseTransformPoint(value); }
        public Vector3 lossyScale => mParent is null ? mScale : Vector3.Scale(mParent.lossyScale, mScale);

        public Transform parent { get => mParent; set => SetParent(value, true); }
        public Transform root => mParent is null ? this : mParent.root;
        public int childCount => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = Rotate(Vector3.Scale(p, mScale), mRot) + mPos;
            return mParent is null ? q : mParent.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Rotate((mParent is null ? p : mParent.InverseTransformPoint(p)) - mPos, -mRot);
            return new Vector3(Div(q.x, mScale.x), Div(q.y, mScale.y), Div(q.z, mScale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        static Vector3 Rotate(Vector3 v, float deg)
        {
            double r = deg * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ls = lossyScale;
            float wr = WorldRot;
            mParent?.mChildren.Remove(this);
            mParent = p;
            p?.mChildren.Add(this);
            if (!worldPositionStays) return;
            position = wp;
            mRot = wr - (p is null ? 0 : p.WorldRot);
            Vector3 ps = p is null ? Vector3.one : p.lossyScale;
            mScale = new Vector3(Div(ls.x, ps.x), Div(ls.y, ps.y), Div(ls.z, ps.z));
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/')) if ((t = t?.FindChild(part, false)) is null) return null;
            return t;
        }

        internal Transform FindChild(string n, bool activeOnly)
        {
            foreach (Transform c in mChildren) if (!c.Dead && c.name == n && (!activeOnly || c.gameObject.mActive)) return c;
            return null;
        }

        internal virtual void CopyLocal(Transform s)
        {
            mPos = s.mPos;
            mRot = s.mRot;
            mScale = s.mScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Always centred on the transform, as with Unity's default pivot of (0.5, 0.5); this stub
        /// has no pivot or anchors to shift it.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        // Becomes the object's transform in place of t: same parent slot, children and values.
        internal void TakeOver(Transform t)
        {
            CopyLocal(t);
            mParent = t.mParent;
            if (mParent is not null) mParent.mChildren[mParent.mChildren.IndexOf(t)] = this;
            mChildren = t.mChildren;
            foreach (Transform c in mChildren) c.mParent = this;
            t.mDead = true;
        }

        internal override void CopyLocal(Transform s)
        {
            base.CopyLocal(s);
            if (s is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and settable here, unlike Unity, where these are read-only and follow the real
        /// window or screen size.
        /// </summary>
        public static int width { get; set; } = 1334;
        public static int height { get; set; } = 750;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        // The enabled camera on the first active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                Camera c = GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
                return c is not null && c.enabled ? c : null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 p = transform.position;
            float w = Screen.width, h = Screen.height, size = orthographicSize;
            return new Vector3(p.x + (s.x / w - 0.5f) * 2 * size * w / h, p.y + (s.y / h - 0.5f) * 2 * size, p.z + s.z);
        }
    }

    // A root Canvas sits on the main camera, scaled so its local units are screen pixels from the
    // screen centre.
    public class Canvas : Behaviour
    {
        internal override void EngineAwake() => Place();

        internal void Place()
        {
            Camera cam = Camera.main;
            if (transform.mParent is not null || cam is null) return;
            Vector3 c = cam.transform.position;
            transform.position = new Vector3(c.x, c.y, 0);
            float s = 2 * cam.orthographicSize / Screen.height;
            transform.localScale = new Vector3(s, s, s);
        }
    }
}
