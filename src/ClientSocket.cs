using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Net
{
    /// <summary>
    /// The game's TCP link to its server. ConnectServer runs on GameNet's worker thread; a receive
    /// thread then appends the decoded text to GameNet.mRecvMsg. A failed connect or a drop clears
    /// mIsConnected (and SendMsg.mIsAbleSendMsg): GameNet retries after 3 seconds.
    /// </summary>
    public class ClientSocket
    {
        private static readonly ClientSocket mInstance = new ClientSocket();

        public volatile bool mIsConnected = false;

        private Socket mSocket = null;
        private readonly object mSocketLock = new object();
        private readonly object mSendLock = new object();

        public static ClientSocket GetInstance()
        {
            return mInstance;
        }

        public void ConnectServer(string pAddress, int pPort)
        {
            Socket pSocket = null;
            try
            {
                // Accepts a host name or an IPv4/IPv6 address.
                pSocket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                pSocket.NoDelay = true;
                pSocket.Connect(pAddress, pPort);
            }
            catch (Exception)
            {
                CloseSocket(pSocket);
                lock (mSocketLock)
                {
                    mIsConnected = mSocket != null;
                }
                return;
            }

            Socket pOld;
            lock (mSocketLock)
            {
                pOld = mSocket;
                mSocket = pSocket;
                mIsConnected = true;
            }
            CloseSocket(pOld);

            try
            {
                Thread pThread = new Thread(() => ReceiveLoop(pSocket));
                pThread.IsBackground = true;
                pThread.Name = "ClientSocket.Receive";
                pThread.Start();
            }
            catch (Exception)
            {
                Drop(pSocket);
            }
        }

        public void SendMessage(string pMsg)
        {
            if (pMsg == null || !mIsConnected)
            {
                return;
            }

            Socket pSocket;
            lock (mSocketLock)
            {
                pSocket = mSocket;
            }
            if (pSocket == null)
            {
                return;
            }

            byte[] pBytes = Encoding.UTF8.GetBytes(pMsg);
            try
            {
                lock (mSendLock)
                {
                    // A blocking socket sends all bytes or throws.
                    pSocket.Send(pBytes);
                }
            }
            catch (Exception)
            {
                Drop(pSocket);
            }
        }

        public void CloseClient()
        {
            Socket pSocket;
            lock (mSocketLock)
            {
                pSocket = mSocket;
                mSocket = null;
                mIsConnected = false;
                SendMsg.mIsAbleSendMsg = false;
            }
            CloseSocket(pSocket);
        }

        private void ReceiveLoop(Socket pSocket)
        {
            try
            {
                // The decoder keeps a UTF-8 sequence split across two reads.
                Decoder pDecoder = Encoding.UTF8.GetDecoder();
                byte[] pBuffer = new byte[4096];
                char[] pChars = new char[4097];
                while (true)
                {
                    int pCount = pSocket.Receive(pBuffer);
                    if (pCount <= 0)
                    {
                        break;
                    }

                    int pCharCount = pDecoder.GetChars(pBuffer, 0, pCount, pChars, 0);
                    if (pCharCount == 0)
                    {
                        continue;
                    }

                    string pText = new string(pChars, 0, pCharCount);
                    // Appended to unread text, so no chunk is lost before the next frame.
                    lock (GameNet.mLocker)
                    {
                        GameNet.mRecvMsg = GameNet.mRecvMsg == null ? pText : GameNet.mRecvMsg + pText;
                    }
                }
            }
            catch (Exception)
            {
            }
            Drop(pSocket);
        }

        // Ends a socket; only the current one clears mIsConnected.
        private void Drop(Socket pSocket)
        {
            lock (mSocketLock)
            {
                if (mSocket == pSocket)
                {
                    mSocket = null;
                    mIsConnected = false;
                    // Offline again until the next <S0|..>, so the menu shows "No Net".
                    SendMsg.mIsAbleSendMsg = false;
                }
            }
            CloseSocket(pSocket);
        }

        private static void CloseSocket(Socket pSocket)
        {
            if (pSocket == null)
            {
                return;
            }

            try
            {
                pSocket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            try
            {
                pSocket.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
