/*
 * Builds tagged text messages of the form "<tag|payload>" and hands them to the shared client
 * socket. Most senders go through SendMyMsg, which drops everything until mIsAbleSendMsg is set
 * true, but SendVerifyCode writes straight to the socket. The verify and level replies both take a
 * 50-character server key, pull four characters out of it with DecryString, and spread those into
 * a 200-character block with EncryKeyToString. SendMyInfoToServer sends name, country, level
 * request, version and ID in that order.
 */
using UnityEngine;

public class SendMsg
{
    /// <summary>
    /// Gate read by SendMyMsg; it starts false, so nothing but the verify code goes out until other
    /// code sets it.
    /// </summary>
    public static bool mIsAbleSendMsg = false;

    public static void SendVerifyCode(string pKey)
    {
        if (null == pKey)
        {
            return;
        }

        // A null here means the key failed the length checks in DecryString or EncryKeyToString,
        // and nothing is sent.
        string pVerifyCode = GetVerifyCode(pKey);

        if(pVerifyCode != null)
        {
            Net.ClientSocket.GetInstance().SendMessage(pVerifyCode);
        }
    }

    public static void SendMyInfoToServer()
    {
        SendName();
        SendCountry();
        SendGameLevelAsk();
        SendGameVersion();
        SendGameID();
    }

    public static void SendName()
    {
        string pName = GameDefine.GetUserName();

        string pSendSocet = "<S1|"+ pName+ ">";
        SendMyMsg(pSendSocet);
    }

    public static void SendCountry()
    {
        string pCountry = GameDefine.kUserCountry;

        string pSendSocet = "<S2|" + pCountry + ">";
        SendMyMsg(pSendSocet);
    }

    private static int mGameVersion = 1;
    private static void SendGameVersion()
    {       
        string pSendSocet = "<S4|" + mGameVersion + ">";
        SendMyMsg(pSendSocet);
    }

    private static void SendGameID()
    {
        string pID = GameDefine.GetUserID();

        string pSendSocet = "<S5|" + pID + ">";
        SendMyMsg(pSendSocet);
    }

    public static void SendGameLevelAsk()
    {
        string pSendSocet = "<S3>"; 
        SendMyMsg(pSendSocet);
    }

    public static void SendGameLevel(string pKey)
    {
        // Uses the same key handling as GetVerifyCode, with the level number appended right after
        // the 200-character block; level 12 gives "<SD|" + 200 chars + "12>".
        pKey = DecryString(pKey);

        if(pKey == null || pKey.Length != 4)
        {
            return;
        }

        int pLevel = GameDefine.GetGameLevelNum();
        string pLevelString = pLevel.ToString();

        string pSendSocet = "<SD|" + EncryKeyToString(pKey) + pLevelString + ">";
        SendMyMsg(pSendSocet);       
    }

    public static void SendRankAsk()
    {
        string pSendSocet = "<SA>";
        SendMyMsg(pSendSocet);
    }

    private static void SendMyMsg(string pMsg)
    {
        if (!mIsAbleSendMsg)
        {
            return;
        }

        Net.ClientSocket.GetInstance().SendMessage(pMsg);
    }

    private static string GetVerifyCode(string pKey)
    {
        pKey = DecryString(pKey);

        return EncryKeyToString(pKey);
    }

    private static string EncryKeyToString(string pKey)
    {
        if (null == pKey)
        {
            return null;
        }

        if (pKey.Length == 4)
        {
            int pLengthToInt = pKey.Length;
            // The last key character read as a digit sets the offset; for '4' it is 4, so the four
            // characters land at indices 83, 52, 151 and 117.
            int pLength = pKey[pLengthToInt - 1] - '0';

            char[] pList = new char[200];

            // The filler is random letters 'A' to 'T', since the int form of Random.Range excludes
            // its upper bound of 20.
            for (int i = 0; i < 200; i++)
            {
                int pRand = Random.Range(0, 20);
                pList[i] = (char)('A' + pRand);
            }

            int pKeyVar = pLength + 79;
            int pCodeVar = pLength + 48;
            int pDataVar = pLength + 147;
            int pDebugVar = pLength + 113;

            // For a digit 0 to 9 the four indices stay between 48 and 156, inside the 200-slot
            // buffer; each key character is shifted up by 20, so '1' becomes 'E'.
            pList[pKeyVar] = (char)(pKey[0] + 20);
            pList[pCodeVar] = (char)(pKey[1] + 20);
            pList[pDataVar] = (char)(pKey[2] + 20);
            pList[pDebugVar] = (char)(pKey[3] + 20);

            string pString = new string(pList);
            return pString;
        }

        return null;
    }

    private static string DecryString(string pKey)
    {
        if (pKey == null || pKey.Length != 50)
        {
            return null;
        }

        // Character 4 sets the read offset: 'C' gives 2, so the reads come from indices 9, 15, 31
        // and 36, and each letter maps back to a digit, 'A' to '0'.
        int pLength = pKey[4] - 'A';

        char[] plist = new char[4];

        plist[0] = (char)(pKey[pLength + 7] - 'A' + '0');
        plist[1] = (char)(pKey[pLength + 13] - 'A' + '0');
        plist[2] = (char)(pKey[pLength + 29] - 'A' + '0');
        plist[3] = (char)(pKey[pLength + 34] - 'A' + '0');

        string pString = new string(plist);
        return pString;
    }
}
