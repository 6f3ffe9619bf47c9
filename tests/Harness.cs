// Test helpers: launch the game as play does, run its frames, tap and read what it shows.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    // What the game printed (links, sounds, ads) and logged (exceptions) since the launch.
    public static readonly StringWriter Out = new StringWriter(), Err = new StringWriter();
    static readonly List<(FieldInfo, object)> mStatics = new List<(FieldInfo, object)>();

    static Play()
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS", Path.Combine(Path.GetTempPath(), "tank-tests-" + Environment.ProcessId + ".txt"));
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1");
        GameScenes.Register();
        // The scripts' static fields as a new process starts them (readonly ones are kept as they are).
        foreach (Type t in typeof(GameDefine).Assembly.GetTypes())
        {
            if (t.IsGenericTypeDefinition)
            {
                continue;
            }
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    mStatics.Add((f, f.GetValue(null)));
                }
            }
        }
    }

    // A new launch of the game: the last one quits, the scripts' static state starts over as in a
    // new process, and MainMenu loads. pFresh: a first install (no saved data).
    public static void Launch(bool pFresh = true, string pCulture = "en-US", int pSeed = 1)
    {
        Engine.Quit();
        if (pFresh)
        {
            PlayerPrefs.DeleteAll();
        }
        foreach (var (pField, pValue) in mStatics)
        {
            pField.SetValue(null, pValue);
        }
        CultureInfo.CurrentUICulture = new CultureInfo(pCulture);
        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        UnityEngine.Random.InitState(pSeed);
        Out.GetStringBuilder().Clear();
        Err.GetStringBuilder().Clear();
        Console.SetOut(Out);
        Console.SetError(Err);
        Engine.Start("MainMenu");
        Engine.Frame();
    }

    public static void Frames(int pNum = 1)
    {
        for (int i = 0; i < pNum; i++)
        {
            Engine.Frame();
        }
    }

    public static void Wait(float pSeconds)
    {
        Engine.Run(pSeconds);
    }

    // Runs frames in real time until pDone holds (the server's answers come in between).
    public static bool Until(Func<bool> pDone, float pSeconds = 10)
    {
        DateTime pEnd = DateTime.Now.AddSeconds(pSeconds);
        while (!pDone() && DateTime.Now < pEnd)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
        return pDone();
    }

    public static void Click(string pPath)
    {
        Assert.True(Engine.Click(pPath), "no button at " + pPath);
        Engine.Frame();
    }

    public static void Tap(float pX, float pY)
    {
        Engine.MouseDown(new Vector2(pX, pY));
        Engine.Frame();
        Engine.MouseUp(new Vector2(pX, pY));
        Engine.Frame();
    }

    // A round of pLevel started as the player starts one: level select, the level's button, and the
    // level 1 tip dialog closed.
    public static void StartRound(int pLevel = 1)
    {
        if (GameDefine.GetGameLevelNum() < pLevel)
        {
            GameDefine.SetGameLevelNum(pLevel);
        }
        Click("Canvas/MainMenu/1");
        Click("Canvas/MoveLayer/" + pLevel);
        Frames();
        if (Find("Canvas/TCDlg(Clone)/YesButton") != null)
        {
            Click("Canvas/TCDlg(Clone)/YesButton");
        }
    }

    // The server stand-in on this machine, as a test that needs it starts it; stop it when done.
    public static Server StartServer(int pVersion = 1, int pInterval = 2)
    {
        return GameServer.Start(8300, pVersion, pInterval, TextWriter.Null);
    }

    // Waits (in real time) until the game has verified with the server and may send.
    public static void Online()
    {
        Assert.True(Until(() => SendMsg.mIsAbleSendMsg), "not online");
    }

    public static GameObject Find(string pPath)
    {
        return GameObject.Find(pPath);
    }

    public static string Text(string pPath)
    {
        return GameObject.Find(pPath).GetComponent<Text>().text;
    }

    public static string Printed()
    {
        return Out.ToString();
    }

    // No script threw since the launch.
    public static void NoErrors()
    {
        Assert.DoesNotContain("Exception:", Err.ToString());
    }
}
