// Stand-in for UnityEngine's assets and the components that show or play them: Resources (registered
// prefabs, blank placeholder art), Sprite, Texture2D, AudioClip, SpriteRenderer, SpriteMask,
// Animator, ParticleSystem and AudioSource (which prints the clip it plays).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> sAssets = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Engine.LoadPrefab(path);

        // Art gives a placeholder named after the file, the same one for the same path.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            if (t == typeof(GameObject) || t == typeof(Object)) return Load(path);
            if (sAssets.TryGetValue((path, t), out Object a)) return a;
            string n = path.Substring(path.LastIndexOf('/') + 1);
            if (t == typeof(Sprite)) a = Sprite.Create(new Texture2D(100, 100) { name = n }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            else if (t == typeof(Texture2D)) a = new Texture2D(100, 100);
            else if (t == typeof(AudioClip)) a = new AudioClip();
            else return null;
            a.name = n;
            return sAssets[(path, t)] = a;
        }

    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object { }

    public class Sprite : Object
    {
        Rect rect;
        Vector2 pivot;
        float pixelsPerUnit;

        // Local size in world units, centred according to the pivot.
        public Bounds bounds => new Bounds(
            new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        // pivot is normalized (0..1 of the rect).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite
            {
                rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture?.name ?? ""
            };
        }
    }

    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        // World AABB of the sprite with the transform's rotation and scale; zero without a sprite.
        public Bounds bounds => sprite is null ? new Bounds(transform.position, Vector3.zero)
            : Engine.Box(transform, sprite.bounds.center, sprite.bounds.size);
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
    }

    public class Animator : Behaviour
    {
        internal string mState;
        public void Play(string stateName) => mState = stateName;
    }

    // Plays once when it wakes: a burst of maxParticles particles at its position that live for
    // duration seconds.
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public struct MainModule
        {
            readonly ParticleSystem mPs;
            internal MainModule(ParticleSystem ps) { mPs = ps; }
            public int maxParticles { get => mPs.mMax; set => mPs.mMax = value; }
            public float duration { get => mPs.mDuration; set => mPs.mDuration = value; }
        }

        [SerializeField] internal int mMax = 1000;
        [SerializeField] internal float mDuration = 5;
        readonly List<Particle> mLive = new List<Particle>();
        double mStart;

        public MainModule main => new MainModule(this);
        internal override void EngineAwake() => Play();

        public void Play()
        {
            mStart = Time.sTime;
            mLive.Clear();
            for (int i = 0; i < mMax; i++) mLive.Add(new Particle { position = transform.position });
        }

        public int GetParticles(Particle[] particles)
        {
            if (Time.sTime - mStart >= mDuration) mLive.Clear();
            int n = Math.Min(particles.Length, mLive.Count);
            for (int i = 0; i < n; i++) particles[i] = mLive[i];
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            mLive.Clear();
            for (int i = 0; i < size; i++) mLive.Add(particles[i]);
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { if (clip is not null) Console.Out.WriteLine("Sound: " + clip.name); }
    }
}
