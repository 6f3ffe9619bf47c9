// The start: the engine player's part for the console. Loads MainMenu, then reads one command a line
// from stdin, runs it and then a frame, at 60 frames a second of real time.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

static class Program
{
    static readonly Stopwatch mClock = Stopwatch.StartNew();
    static double mNextFrame;

    static void Main()
    {
        GameScenes.Register();
        Engine.Start("MainMenu");
        Frame();
        string pLine;
        while (!Engine.IsQuit && (pLine = Console.ReadLine()) != null)
        {
            string[] pArgs = pLine.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (pArgs.Length == 0)
            {
                continue;
            }
            try
            {
                if (!Run(pArgs))
                {
                    break;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + pLine + "  (click PATH | type PATH TEXT | down X Y | move X Y | up X Y | key NAME | wait S | show | quit)");
            }
        }
        Engine.Quit();
    }

    static bool Run(string[] pArgs)
    {
        switch (pArgs[0])
        {
            case "click":
                if (!Engine.Click(pArgs[1] + (pArgs.Length > 2 ? " " + pArgs[2] : "")))
                {
                    Console.WriteLine("no button at " + pArgs[1]);
                }
                break;
            case "type":
                if (!Engine.Type(pArgs[1], pArgs.Length > 2 ? pArgs[2] : ""))
                {
                    Console.WriteLine("no input field at " + pArgs[1]);
                }
                break;
            case "down":
                Engine.MouseDown(Point(pArgs));
                break;
            case "move":
                Engine.MouseMove(Point(pArgs));
                break;
            case "up":
                Engine.MouseUp(Point(pArgs));
                break;
            case "key":
                Engine.HoldKey(Enum.Parse<KeyCode>(pArgs[1], true));
                break;
            case "wait":
                float pSeconds = float.Parse(pArgs[1], CultureInfo.InvariantCulture);
                for (int i = (int)Math.Ceiling(pSeconds * 60 - 1e-3); i > 0 && !Engine.IsQuit; i--)
                {
                    Frame();
                }
                return true;
            case "show":
                Console.Write(Engine.Show());
                return true;
            case "quit":
                return false;
            default:
                throw new FormatException();
        }
        Frame();
        return true;
    }

    static Vector2 Point(string[] pArgs)
    {
        string[] pXY = (pArgs[1] + " " + pArgs[2]).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return new Vector2(float.Parse(pXY[0], CultureInfo.InvariantCulture), float.Parse(pXY[1], CultureInfo.InvariantCulture));
    }

    // One frame, paced to 60 a second so the server's answers come in between as they would; a scene
    // loaded at its end gets its first frame too, as the player draws it only after that.
    static void Frame()
    {
        if (Step())
        {
            Step();
        }
    }

    static bool Step()
    {
        mNextFrame = Math.Max(mNextFrame + 1000.0 / 60, mClock.Elapsed.TotalMilliseconds);
        int pWait = (int)(mNextFrame - mClock.Elapsed.TotalMilliseconds);
        if (pWait > 0)
        {
            Thread.Sleep(pWait);
        }
        return Engine.Frame();
    }
}
