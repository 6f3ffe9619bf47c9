// Stands in for the game's server: the TCP peer of src/RecvMsg.cs and src/SendMsg.cs. It hands out
// the key challenge and checks the answer, tells the date, the online count, the ad interval and
// the update notice, keeps every player's name, country, id and level in memory, and answers the
// level with the rank and the rank request with the list, best first, both among the players online
// now: players who left are held (their id brings them back) but left out while away.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>In-process entry for runs and tests.</summary>
public static class GameServer
{
    /// <summary>Listens on 127.0.0.1:pPort (0 picks a free port, see Server.mPort).</summary>
    public static Server Start(int pPort = 8300, int pVersion = 1, int pInterval = 2, TextWriter pLog = null)
    {
        Server pServer = new Server(pPort, pVersion, pInterval, pLog ?? Console.Out);
        pServer.Run();
        return pServer;
    }
}

public sealed class Server
{
    public readonly int mPort;
    private readonly int mVersion;
    private readonly int mInterval;
    private readonly TextWriter mLog;
    private readonly TcpListener mListener;
    // Guards everything below; replies are sent under it too, so counts reach clients in order.
    private readonly object mLock = new object();
    private readonly List<Connection> mConnections = new List<Connection>();
    private readonly Dictionary<string, Player> mPlayers = new Dictionary<string, Player>();
    private int mNextId = 0;
    private volatile bool mIsStopped = false;

    internal Server(int pPort, int pVersion, int pInterval, TextWriter pLog)
    {
        mVersion = pVersion;
        mInterval = pInterval;
        mLog = TextWriter.Synchronized(pLog);
        mListener = new TcpListener(IPAddress.Loopback, pPort);
        mListener.Start();
        mPort = ((IPEndPoint)mListener.LocalEndpoint).Port;
    }

    /// <summary>Verified connections now.</summary>
    public int OnlineCount
    {
        get { lock (mLock) { return mConnections.Count(c => c.mIsVerified); } }
    }

    /// <summary>Players held (by id, else by connection).</summary>
    public int PlayerCount
    {
        get { lock (mLock) { return mPlayers.Count; } }
    }

    internal void Run()
    {
        Log("listening on 127.0.0.1:" + mPort + " (version " + mVersion + ", ad interval " + mInterval + ")");
        Thread pThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer.Accept" };
        pThread.Start();
    }

    public void Stop()
    {
        if (mIsStopped) return;
        mIsStopped = true;
        try { mListener.Stop(); } catch (Exception) { }
        lock (mLock)
        {
            foreach (Connection c in mConnections) c.Close();
        }
        Log("stopped");
    }

    private void AcceptLoop()
    {
        while (!mIsStopped)
        {
            try
            {
                Socket pSocket = mListener.AcceptSocket();
                Connection pConn;
                lock (mLock)
                {
                    pConn = new Connection(++mNextId, pSocket);
                    mConnections.Add(pConn);
                }
                Thread pThread = new Thread(() => ClientLoop(pConn)) { IsBackground = true, Name = "GameServer.Client" };
                pThread.Start();
            }
            catch (Exception)
            {
                if (!mIsStopped) Thread.Sleep(50);
            }
        }
    }

    private void ClientLoop(Connection pConn)
    {
        try
        {
            Log(pConn + " connected from " + pConn.mSocket.RemoteEndPoint);
            lock (mLock)
            {
                pConn.mVerifyDigits = NewKey(out string pKey);
                pConn.Send("<SS|" + pKey + ">");
            }
            Decoder pDecoder = Encoding.UTF8.GetDecoder();
            byte[] pBytes = new byte[4096];
            char[] pChars = new char[4097];
            int pCount;
            while (!pConn.mIsClosed && (pCount = pConn.mSocket.Receive(pBytes)) > 0)
            {
                int pCharCount = pDecoder.GetChars(pBytes, 0, pCount, pChars, 0);
                lock (mLock)
                {
                    pConn.mBuffer.Append(pChars, 0, pCharCount);
                    Process(pConn);
                }
            }
        }
        catch (Exception)
        {
        }
        pConn.Close();
        lock (mLock)
        {
            mConnections.Remove(pConn);
            Log(pConn + " disconnected");
            if (pConn.mIsVerified) BroadcastOnline();
        }
    }

    // Consumes the verify answer, then every complete <...> frame; a split tail waits.
    private void Process(Connection pConn)
    {
        StringBuilder pBuf = pConn.mBuffer;
        if (!pConn.mIsVerified)
        {
            if (pBuf.Length < 200) return;
            string pCode = pBuf.ToString(0, 200);
            pBuf.Remove(0, 200);
            if (!CheckCode(pCode, pConn.mVerifyDigits))
            {
                Log(pConn + " failed verification, closing");
                pConn.Close();
                return;
            }
            pConn.mIsVerified = true;
            pConn.mPlayerKey = "conn:" + pConn.mId;
            mPlayers[pConn.mPlayerKey] = new Player();
            Log(pConn + " verified, online " + OnlineNow());
            pConn.Send("<S0|" + DateTime.Now.ToString("yyyyMMdd") + ">");
            BroadcastOnline();
            pConn.Send("<SI|" + mInterval + ">");
        }

        while (!pConn.mIsClosed)
        {
            string pText = pBuf.ToString();
            int pStart = pText.IndexOf('<');
            if (pStart < 0)
            {
                if (pText.Length > 0) Log(pConn + " dropped stray text " + Short(pText));
                pBuf.Clear();
                return;
            }
            int pEnd = pText.IndexOf('>', pStart);
            if (pEnd < 0)
            {
                pBuf.Remove(0, pStart);
                if (pBuf.Length > 65536) pBuf.Clear();
                return;
            }
            if (pStart > 0) Log(pConn + " dropped stray text " + Short(pText.Substring(0, pStart)));
            pBuf.Remove(0, pEnd + 1);
            Handle(pConn, pText.Substring(pStart + 1, pEnd - pStart - 1));
        }
    }

    private void Handle(Connection pConn, string pInner)
    {
        int pBar = pInner.IndexOf('|');
        string pTag = pBar < 0 ? pInner : pInner.Substring(0, pBar);
        string pData = pBar < 0 ? "" : pInner.Substring(pBar + 1);
        Player pPlayer = mPlayers[pConn.mPlayerKey];
        string pNote;
        int pNum;

        switch (pTag)
        {
            case "S1":
                pPlayer.mName = Clean(pData);
                pNote = "name " + pPlayer.mName;
                break;
            case "S2":
                pPlayer.mCountry = Clean(pData);
                pNote = "country " + pPlayer.mCountry;
                break;
            case "S3":
                pConn.mLevelDigits.Add(NewKey(out string pKey));
                if (pConn.mLevelDigits.Count > 8) pConn.mLevelDigits.RemoveAt(0);
                pConn.Send("<SD|" + pKey + ">");
                pNote = "level key sent";
                break;
            case "S4":
                if (!int.TryParse(pData, out pNum)) { pNote = "bad version"; break; }
                pNote = "version " + pNum + (pNum < mVersion ? " < " + mVersion + ", update sent" : "");
                if (pNum < mVersion) pConn.Send("<SU>");
                break;
            case "S5":
                pNote = Rekey(pConn, Clean(pData));
                break;
            case "SD":
                pNote = StoreLevel(pConn, pData);
                break;
            case "SA":
                List<Player> pList = OnlinePlayers().OrderByDescending(p => p.Level).ToList();
                pConn.Send("<SL|" + string.Join("|", pList.Select(p => p.Name + "|" + p.Country + "|" + p.Level)) + ">");
                pNote = "rank list of " + pList.Count + " sent";
                break;
            default:
                pNote = "unknown, ignored";
                break;
        }
        Log(pConn + " <" + Short(pInner) + "> " + pNote);
    }

    // Moves this connection onto the record of its id, merging what it sent before.
    private string Rekey(Connection pConn, string pId)
    {
        if (pId.Length == 0) return "empty id, kept by connection";
        string pNewKey = "id:" + pId;
        if (pNewKey == pConn.mPlayerKey) return "same id";
        Player pOld = mPlayers[pConn.mPlayerKey];
        if (mPlayers.TryGetValue(pNewKey, out Player pHeld))
        {
            if (pOld.mName != null) pHeld.mName = pOld.mName;
            if (pOld.mCountry != null) pHeld.mCountry = pOld.mCountry;
            if (pOld.mLevel >= 0) pHeld.mLevel = pOld.mLevel;
        }
        else
        {
            mPlayers[pNewKey] = pOld;
        }
        if (pConn.mPlayerKey.StartsWith("conn:")) mPlayers.Remove(pConn.mPlayerKey);
        pConn.mPlayerKey = pNewKey;
        return "id " + pId + (pHeld != null ? ", known player" : ", new player");
    }

    // "<SD|" + 200 letters coding an issued level key + level ">", answered with the rank.
    private string StoreLevel(Connection pConn, string pData)
    {
        if (pData.Length <= 200 || !int.TryParse(pData.Substring(200), out int pLevel) || pLevel < 0)
            return "bad level message";
        string pCode = pData.Substring(0, 200);
        string pDigits = pConn.mLevelDigits.FirstOrDefault(d => CheckCode(pCode, d));
        if (pDigits == null) return "level code matches no issued key, ignored";
        pConn.mLevelDigits.Remove(pDigits);

        Player pPlayer = mPlayers[pConn.mPlayerKey];
        pPlayer.mLevel = pLevel;
        List<Player> pOnline = OnlinePlayers();
        int pRank = 1 + pOnline.Count(p => p.Level > pLevel);
        pConn.Send("<SM|" + pRank + ">");
        return "level " + pLevel + ", rank " + pRank + " of " + pOnline.Count + " online";
    }

    // The verified, open connections: the ones counted online.
    private IEnumerable<Connection> OnlineConnections()
    {
        return mConnections.Where(c => c.mIsVerified && !c.mIsClosed);
    }

    private List<Player> OnlinePlayers()
    {
        return OnlineConnections().Select(c => mPlayers[c.mPlayerKey]).Distinct().ToList();
    }

    private int OnlineNow()
    {
        return OnlineConnections().Count();
    }

    private void BroadcastOnline()
    {
        string pMsg = "<SP|" + OnlineNow() + ">";
        foreach (Connection c in OnlineConnections()) c.Send(pMsg);
        Log("online " + pMsg);
    }

    // 50 letters that SendMsg.DecryString reads as 4 digits: key[4] = 'A' + offset, digits at
    // offset + 7, 13, 29 and 34.
    private static string NewKey(out string pKey)
    {
        char[] pChars = new char[50];
        for (int i = 0; i < 50; i++) pChars[i] = (char)('A' + Random.Shared.Next(26));
        int pOffset = Random.Shared.Next(16);
        pChars[4] = (char)('A' + pOffset);
        char[] pDigits = new char[4];
        int[] pAt = { 7, 13, 29, 34 };
        for (int i = 0; i < 4; i++)
        {
            int pDigit = Random.Shared.Next(10);
            pDigits[i] = (char)('0' + pDigit);
            pChars[pOffset + pAt[i]] = (char)('A' + pDigit);
        }
        pKey = new string(pChars);
        return new string(pDigits);
    }

    // The 4 digits at SendMsg.EncryKeyToString's places: last digit L, digit + 20 at L + 79, 48,
    // 147 and 113.
    private static bool CheckCode(string pCode, string pDigits)
    {
        if (pCode == null || pDigits == null || pCode.Length != 200) return false;
        int pL = pDigits[3] - '0';
        return pCode[pL + 79] == pDigits[0] + 20 && pCode[pL + 48] == pDigits[1] + 20
            && pCode[pL + 147] == pDigits[2] + 20 && pCode[pL + 113] == pDigits[3] + 20;
    }

    // Frame characters would break the client's parsing of <SL|...>.
    private static string Clean(string pText)
    {
        StringBuilder pOut = new StringBuilder();
        foreach (char c in pText)
        {
            if (c != '<' && c != '>' && c != '|' && !char.IsControl(c)) pOut.Append(c);
        }
        return pOut.ToString().Trim();
    }

    private static string Short(string pText)
    {
        return pText.Length <= 60 ? pText : pText.Substring(0, 24) + "...(" + pText.Length + " chars)..." + pText.Substring(pText.Length - 8);
    }

    private void Log(string pLine)
    {
        try { mLog.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + pLine); } catch (Exception) { }
    }
}

internal sealed class Player
{
    public string mName;
    public string mCountry;
    public int mLevel = -1;

    // RankScene needs non-empty fields: it splits at '|' and '>' from one past each start.
    public string Name { get { return string.IsNullOrEmpty(mName) ? "Guest" : mName; } }
    public string Country { get { return string.IsNullOrEmpty(mCountry) ? "-" : mCountry; } }
    public int Level { get { return Math.Max(mLevel, 0); } }
}

internal sealed class Connection
{
    public readonly int mId;
    public readonly Socket mSocket;
    public readonly StringBuilder mBuffer = new StringBuilder();
    public readonly List<string> mLevelDigits = new List<string>();
    public string mVerifyDigits;
    public string mPlayerKey;
    public bool mIsVerified;
    public volatile bool mIsClosed;

    public Connection(int pId, Socket pSocket)
    {
        mId = pId;
        mSocket = pSocket;
        mSocket.NoDelay = true;
        // A client that stops reading is dropped rather than stalling the others.
        mSocket.SendTimeout = 5000;
    }

    public void Send(string pMsg)
    {
        if (mIsClosed) return;
        try { mSocket.Send(Encoding.UTF8.GetBytes(pMsg)); }
        catch (Exception) { Close(); }
    }

    public void Close()
    {
        mIsClosed = true;
        try { mSocket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
        try { mSocket.Close(); } catch (Exception) { }
    }

    public override string ToString()
    {
        return "#" + mId;
    }
}
