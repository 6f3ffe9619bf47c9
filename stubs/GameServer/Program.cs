// Stands in for the game's server: the command line of the stand-in in GameServer.cs.
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal static class Program
{
    private const string kUsage = "usage: GameServer [--port N (8300)] [--version N (1)] [--interval N (2)]";

    private static int Main(string[] pArgs)
    {
        int pPort = 8300, pVersion = 1, pInterval = 2;
        for (int i = 0; i < pArgs.Length; i++)
        {
            string pName = pArgs[i];
            if (pName == "-h" || pName == "--help")
            {
                Console.WriteLine(kUsage);
                return 0;
            }

            int pValue;
            if (i + 1 >= pArgs.Length || !int.TryParse(pArgs[i + 1], out pValue))
            {
                Console.Error.WriteLine(kUsage);
                return 2;
            }
            i++;
            if (pName == "--port") pPort = pValue;
            else if (pName == "--version") pVersion = pValue;
            else if (pName == "--interval") pInterval = pValue;
            else
            {
                Console.Error.WriteLine(kUsage);
                return 2;
            }
        }

        Server pServer;
        try
        {
            pServer = GameServer.Start(pPort, pVersion, pInterval);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("cannot listen on 127.0.0.1:" + pPort + ": " + e.Message);
            return 1;
        }

        // Runs until Ctrl+C or SIGTERM, then stops cleanly.
        ManualResetEvent pDone = new ManualResetEvent(false);
        Action<PosixSignalContext> pOnSignal = pContext =>
        {
            pContext.Cancel = true;
            pDone.Set();
        };
        using PosixSignalRegistration pInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, pOnSignal);
        using PosixSignalRegistration pTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, pOnSignal);
        pDone.WaitOne();
        pServer.Stop();
        return 0;
    }
}
