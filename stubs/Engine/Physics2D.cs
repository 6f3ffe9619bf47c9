// Stand-in for UnityEngine's 2D physics, kept plain: Rigidbody2D moved by velocity and gravity,
// Box/Circle colliders overlapping by world bounds, a dynamic body that would newly overlap a solid
// collider stays put, trigger and collision messages, IgnoreCollision, and HingeJoint2D as a
// distance limit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Bounds mB;
        internal Rigidbody2D mBody;
        internal bool mTouching;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.mParent)
                {
                    Rigidbody2D b = t.gameObject.GetComponent<Rigidbody2D>();
                    if (b is not null) return b;
                }
                return null;
            }
        }

        public Bounds bounds => WorldBounds();
        internal virtual Bounds WorldBounds() => Engine.Box(transform, offset, Vector3.zero);

        // True while it touches any other collider (trigger or solid), as of the last physics step.
        public bool IsTouchingLayers(int layerMask = -1) => mTouching;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Bounds WorldBounds() => Engine.Box(transform, offset, size);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float d = 2 * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Bounds(transform.TransformPoint(offset), new Vector3(d, d, 0));
        }
    }

    // What a script's OnCollision*2D gets: collider and gameObject are the other side's.
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.mBody is null ? collider.gameObject : collider.mBody.gameObject;
    }

    // Keeps the connected body within its starting distance of this joint (pulled along behind).
    public class HingeJoint2D : Behaviour
    {
        /// <summary>
        /// Unlike Unity's hinge, which pins the two anchors together and leaves only rotation free,
        /// this only pulls the connected body's transform back to the distance measured when it was
        /// first linked, without touching its velocity.
        /// </summary>
        public Rigidbody2D connectedBody;
        internal Rigidbody2D mLinked;
        internal float mRest;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> sIgnore = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Collider2D, Collider2D), bool> sContacts = new Dictionary<(Collider2D, Collider2D), bool>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) sIgnore.Add(Key(collider1, collider2));
            else sIgnore.Remove(Key(collider1, collider2));
        }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) => a.mSeq < b.mSeq ? (a, b) : (b, a);

        internal static void Clear()
        {
            sIgnore.Clear();
            sContacts.Clear();
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        // Solid colliders of other objects that the body's solid colliders overlap now.
        static HashSet<(Collider2D, Collider2D)> Hits(List<Collider2D> mine, List<Collider2D> all, Rigidbody2D body)
        {
            var r = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D m in mine)
                foreach (Collider2D o in all)
                    if (!o.isTrigger && !ReferenceEquals(o.mBody, body) && !ReferenceEquals(o.mGo, m.mGo)
                        && !sIgnore.Contains(Key(m, o)) && Overlap(m.mB, o.mB)) r.Add(Key(m, o));
            return r;
        }

        static void Refresh(List<Collider2D> all, Rigidbody2D body)
        {
            foreach (Collider2D k in all) if (ReferenceEquals(k.mBody, body)) k.mB = k.WorldBounds();
        }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            var cols = new List<Collider2D>();
            var bodies = new List<Rigidbody2D>();
            var joints = new List<HingeJoint2D>();
            foreach (Component c in Engine.sComps)
            {
                if (!c.Live) continue;
                if (c is Collider2D k && k.enabled) cols.Add(k);
                else if (c is Rigidbody2D b) bodies.Add(b);
                else if (c is HingeJoint2D j && j.enabled) joints.Add(j);
            }
            foreach (Collider2D k in cols) { k.mBody = k.attachedRigidbody; k.mB = k.WorldBounds(); }

            var blocked = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D b in bodies)
            {
                if (b.bodyType == RigidbodyType2D.Static) continue;
                bool dynamic = b.bodyType == RigidbodyType2D.Dynamic;
                if (dynamic) b.velocity += gravity * b.gravityScale * dt;
                if (b.velocity.sqrMagnitude == 0 && b.angularVelocity == 0) continue;
                Transform t = b.transform;
                Vector3 p0 = t.position;
                float r0 = t.WorldRot;
                List<Collider2D> mine = cols.FindAll(k => ReferenceEquals(k.mBody, b) && !k.isTrigger);
                bool solid = dynamic && mine.Count > 0;
                HashSet<(Collider2D, Collider2D)> before = solid ? Hits(mine, cols, b) : null;
                t.position = p0 + (Vector3)(b.velocity * dt);
                t.eulerAngles = new Vector3(0, 0, r0 + b.angularVelocity * dt);
                Refresh(cols, b);
                if (!solid) continue;
                HashSet<(Collider2D, Collider2D)> hits = Hits(mine, cols, b);
                hits.ExceptWith(before);
                if (hits.Count == 0) continue;
                blocked.UnionWith(hits);
                // A blocked body is put back with its velocity kept, so it neither slides nor
                // bounces, unlike Unity's contact solver, which resolves the overlap and changes
                // the velocity.
                t.position = p0;
                t.eulerAngles = new Vector3(0, 0, r0);
                Refresh(cols, b);
            }

            foreach (HingeJoint2D j in joints)
            {
                Rigidbody2D cb = j.connectedBody;
                if (cb is null || cb.Dead) continue;
                Vector3 a = j.transform.position, p = cb.transform.position;
                float d = Vector2.Distance(a, p);
                if (!ReferenceEquals(j.mLinked, cb)) { j.mLinked = cb; j.mRest = d; }
                if (d <= j.mRest + 1e-4f) continue;
                Vector2 dir = ((Vector2)(p - a)).normalized * j.mRest;
                cb.transform.position = new Vector3(a.x + dir.x, a.y + dir.y, p.z);
            }
            foreach (Collider2D k in cols) k.mB = k.WorldBounds();

            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            foreach (Collider2D a in cols)
            {
                if (a.mBody is null) continue;
                foreach (Collider2D b in cols)
                {
                    if (ReferenceEquals(a.mBody, b.mBody) || ReferenceEquals(a.mGo, b.mGo)) continue;
                    var key = Key(a, b);
                    if (now.ContainsKey(key) || sIgnore.Contains(key)) continue;
                    // Solid contacts count for any body type here, whereas Unity reports
                    // collisions between a kinematic body and static or kinematic colliders only
                    // when full kinematic contacts is turned on.
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (Overlap(a.mB, b.mB) || (!trigger && blocked.Contains(key))) now[key] = trigger;
                }
            }
            foreach (Collider2D k in cols) k.mTouching = false;
            foreach (var key in now.Keys) key.Item1.mTouching = key.Item2.mTouching = true;

            var old = sContacts;
            sContacts = now;
            foreach (var kv in now)
            {
                bool was = old.ContainsKey(kv.Key);
                // No OnTriggerStay2D is ever sent in this stub, unlike Unity, which sends it every
                // physics step while the overlap lasts.
                if (kv.Value && !was) Send(kv.Key, "OnTriggerEnter2D", true);
                else if (!kv.Value) Send(kv.Key, was ? "OnCollisionStay2D" : "OnCollisionEnter2D", false);
            }
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key)) Send(kv.Key, kv.Value ? "OnTriggerExit2D" : "OnCollisionExit2D", kv.Value);
        }

        static void Send((Collider2D a, Collider2D b) key, string message, bool trigger)
        {
            Side(key.a, key.b, message, trigger);
            Side(key.b, key.a, message, trigger);
        }

        // To the scripts of the collider's object and of its body's object, when different.
        static void Side(Collider2D me, Collider2D other, string message, bool trigger)
        {
            if (!me.Live) return;
            object arg = trigger ? other : new Collision2D { collider = other };
            var gos = new List<GameObject> { me.mGo };
            if (me.mBody is not null && !ReferenceEquals(me.mBody.mGo, me.mGo)) gos.Add(me.mBody.mGo);
            foreach (GameObject g in gos)
                foreach (Component c in g.mComps.ToArray())
                    if (c is MonoBehaviour mb && mb.mAwoken && !mb.Dead) Engine.Call(mb, message, arg);
        }
    }
}
