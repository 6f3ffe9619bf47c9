// Stand-in for UnityEngine's device services (Time, Input, Application, PlayerPrefs kept in a file,
// Debug, Social) and for the outside plugins the scripts call: admob, MtaService and CryptoPrefs.
// They show nothing; what a player would see or send is printed to stdout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static double sTime;
        public static float time => (float)sTime;
        /// <summary>
        /// Fixed at one sixtieth of a second, unlike Unity, where it is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // Fed by the host (Engine.MouseDown/Move/Up, HoldKey); the touch list mirrors the mouse.
    public static class Input
    {
        internal static readonly Queue<(int kind, Vector2 pos)> sEvents = new Queue<(int, Vector2)>();
        internal static HashSet<KeyCode> sKeys = new HashSet<KeyCode>(), sNextKeys = new HashSet<KeyCode>();
        static bool sHeld, sDown, sUp;
        static Vector3 sPos, sPrev;

        public static Vector3 mousePosition => sPos;
        /// <summary>
        /// Only the left button (0) is ever reported here; Unity also reports the right (1) and
        /// middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && sHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && sDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && sUp;
        public static bool GetKey(KeyCode key) => sKeys.Contains(key);

        public static Touch[] touches
        {
            get
            {
                // The mouse is reported as a single touch with fingerId 0 here, which Unity's
                // desktop input does not do.
                if (!sHeld && !sUp) return new Touch[0];
                TouchPhase p = sDown ? TouchPhase.Began : sUp ? TouchPhase.Ended : sPos != sPrev ? TouchPhase.Moved : TouchPhase.Stationary;
                return new[] { new Touch { fingerId = 0, position = sPos, phase = p } };
            }
        }

        // One press or release edge a frame; moves in between are taken as they come.
        internal static void BeginFrame()
        {
            sDown = sUp = false;
            sPrev = sPos;
            while (sEvents.Count > 0)
            {
                var (kind, pos) = sEvents.Peek();
                if (kind != 0 && (sDown || sUp)) break;
                sEvents.Dequeue();
                sPos = pos;
                if (kind == 1) sDown = sHeld = true;
                if (kind == 2) { sUp = true; sHeld = false; }
            }
            sKeys = sNextKeys;
            sNextKeys = new HashSet<KeyCode>();
        }

        internal static void Clear()
        {
            sEvents.Clear();
            sKeys.Clear();
            sNextKeys.Clear();
            sHeld = sDown = sUp = false;
            sPos = sPrev = Vector3.zero;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Stored only in this stub; nothing reads it, so frame timing stays at the fixed
        /// deltaTime.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed in this stub whatever the host is, unlike Unity, which reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability => Engine.Reachability;
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
        public static void Quit() => Engine.IsQuit = true;

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                string n = c.Name;
                if (n.StartsWith("zh"))
                    return n.Contains("TW") || n.Contains("Hant") || n.Contains("HK") || n.Contains("MO") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                while (!c.IsNeutralCulture && c.Parent.Name != "") c = c.Parent;
                string word = c.EnglishName.Split(' ', '(')[0];
                return Enum.TryParse(word, out SystemLanguage l) && !char.IsDigit(word[0]) ? l : SystemLanguage.English;
            }
        }
    }

    // Kept in a file (env PLAYER_PREFS, else ~/.tank-game/playerprefs.txt): read on first use,
    // written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> sData;
        static string sPath;

        static Dictionary<string, string> Data
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("PLAYER_PREFS");
                string p = string.IsNullOrEmpty(env)
                    ? Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".tank-game", "playerprefs.txt") : env;
                if (sData != null && p == sPath) return sData;
                sPath = p;
                sData = new Dictionary<string, string>();
                if (File.Exists(p))
                    foreach (string line in File.ReadAllLines(p))
                    {
                        string[] kv = line.Split(' ');
                        if (kv.Length == 2) sData[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
                    }
                return sData;
            }
        }

        static void Set(string key, string value)
        {
            Data[key] = value;
            Save();
        }

        static string Get(string key, char type) =>
            Data.TryGetValue(key, out string v) && v.Length > 0 && v[0] == type ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        static void Save()
        {
            Dictionary<string, string> d = Data;
            string dir = Path.GetDirectoryName(sPath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllLines(sPath, d.Select(kv => Uri.EscapeDataString(kv.Key) + " " + Uri.EscapeDataString(kv.Value)));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    // The platform sign-in service: never signed in here.
    public static class Social
    {
        public class LocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Console.Out.WriteLine("Social: Authenticate");
                callback?.Invoke(false);
            }
        }

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.Out.WriteLine("Social: ReportScore " + score + " " + board);
            callback?.Invoke(false);
        }

        public static void ShowLeaderboardUI() => Console.Out.WriteLine("Social: ShowLeaderboardUI");
    }
}

namespace admob
{
    public sealed class AdSize
    {
        readonly string mName;
        AdSize(string name) { mName = name; }
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        public override string ToString() => mName;
    }

    public static class AdPosition
    {
        public const int BOTTOM_CENTER = 5;
    }

    public static class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded";
    }

    // Shows no ads: prints what it would show; an interstitial load reports onAdLoaded at once.
    public class Admob
    {
        static Admob sInstance;
        public static Admob Instance() => sInstance ??= new Admob();
#pragma warning disable 67
        public event Action<string, string> bannerEventHandler;
#pragma warning restore 67
        public event Action<string, string> interstitialEventHandler;

        static void Say(string s) => Console.Out.WriteLine("Admob: " + s);
        public void initSDK(string appId) => Say("initSDK " + appId);
        public void initAdmob(string bannerId, string interstitialId) => Say("initAdmob banner " + bannerId + ", interstitial " + interstitialId);
        public void showInterstitial() => Say("show interstitial ad");
        public void showBannerRelative(AdSize size, int position, int marginY, string instanceName) =>
            Say("show " + size + " banner " + instanceName + " at position " + position + ", margin " + marginY);
        public void removeBanner(string instanceName) => Say("remove banner " + instanceName);

        public void loadInterstitial()
        {
            Say("load interstitial ad");
            interstitialEventHandler?.Invoke(AdmobEvent.onAdLoaded, "");
        }
    }
}

// Stand-in for the Tencent MTA analytics plugin: prints what it would send.
public static class MtaService
{
    static void Say(string s) => Console.Out.WriteLine("MtaService: " + s);
    public static void SetDebugEnable(bool pEnable) => Say("SetDebugEnable(" + pEnable + ")");
    public static void SetCustomUserId(string pId) => Say("SetCustomUserId(" + pId + ")");
    public static void SetInstallChannel(string pChannel) => Say("SetInstallChannel(" + pChannel + ")");
    public static void StartStatServiceWithAppKey(string pKey) => Say("StartStatServiceWithAppKey(" + pKey + ")");
    public static void TrackCustomKVEvent(string pEventId, Dictionary<string, string> pProperties) =>
        Say("TrackCustomKVEvent(" + pEventId + ", " + string.Join(", ", (pProperties ?? new Dictionary<string, string>()).Select(kv => kv.Key + "=" + kv.Value)) + ")");
}

// Stand-in for the CryptoPrefs plugin: values kept AES-encrypted in PlayerPrefs under hashed names.
public static class CryptoPrefs
{
    static readonly byte[] sKey = SHA256.HashData(Encoding.UTF8.GetBytes("tank-game CryptoPrefs"));

    static string Name(string type, string key) => "cp" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(type + key)), 0, 16);

    static void Put(string name, string value)
    {
        using Aes aes = Aes.Create();
        aes.Key = sKey;
        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
        UnityEngine.PlayerPrefs.SetString(name, Convert.ToBase64String(aes.IV.Concat(cipher).ToArray()));
    }

    static string Take(string name)
    {
        if (!UnityEngine.PlayerPrefs.HasKey(name)) return null;
        try
        {
            byte[] b = Convert.FromBase64String(UnityEngine.PlayerPrefs.GetString(name));
            using Aes aes = Aes.Create();
            aes.Key = sKey;
            return Encoding.UTF8.GetString(aes.DecryptCbc(b.AsSpan(16), b.AsSpan(0, 16)));
        }
        catch (Exception) { return null; }
    }

    public static void SetInt(string key, int value) => Put(Name("i", key), value.ToString(CultureInfo.InvariantCulture));
    public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Take(Name("i", key)), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
    public static void SetString(string key, string value) => Put(Name("s", key), value);
    public static string GetString(string key, string defaultValue = "") => Take(Name("s", key)) ?? defaultValue;
}
