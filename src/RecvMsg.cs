/*
 * Joins incoming text chunks into frames that end in '>', and hands each finished frame to
 * DealWithMsg. An unfinished tail is kept in mMsg and put in front of the next chunk. DealWithMsg
 * only acts on frames shaped "<S…>", and the third character picks which SendMsg call, GameDefine
 * field or dialog it updates. GetString takes the payload by dropping the first four characters
 * and the closing '>'.
 */
using System;
using UnityEngine;


public class RecvMsg {

	//记录消息
	public static String	mMsg = null;

	public static void RecvNewMsg(String pNewMsg){

		if (mMsg != null)
		{
			pNewMsg = mMsg + pNewMsg;
			mMsg = null;
		}

		// Trace for "<SP12><SM": the first pass stops past '>' at i=6 and sends "<SP12>" on; the
		// second pass reaches i=9=len with last char 'M', so "<SM" is stored and the loop stops.
		int i = 0, len = pNewMsg.Length;
		while (i < len)
		{
			String str = null;
			int tmp = i;
			while (i < len && pNewMsg[i] != '>')
			{
				i++;
			}
			if (i < len)
				i++;
			if (i - tmp > 0)
			{
				if (i > len)
					i = len;
				str = pNewMsg.Substring(tmp, i - tmp);
			}
			// A chunk ending exactly on '>' leaves nothing pending.
			if (i == len && pNewMsg[len - 1] != '>')
			{
				mMsg = str;
				break;
			}

			DealWithMsg(str);
		}
	}

	private static void DealWithMsg(string pMsg){

		Debug.Log (pMsg);
		int len = pMsg.Length;

		// Frames not wrapped in '<' and '>' are logged and dropped.
		if (pMsg [0] != '<' || pMsg [len - 1] != '>')
			return;

		if (pMsg [1] == 'S') {
			switch (pMsg [2]) {

			//验证验证码返回值
			case 'S':
				SendMsg.SendVerifyCode (GetString (pMsg));
				break;

			//成功连接服务器，服务器返回当前时间戳
			case '0':
				SendMsg.mIsAbleSendMsg = true;
                GameDefine.kCurrentDate = GameDefine.GetIntByString (GetString (pMsg));
				SendMsg.SendMyInfoToServer ();
				break;

			//收到游戏等级
			case 'D':
				SendMsg.SendGameLevel (GetString (pMsg));
				break;

			//获取游戏可以插屏的最小间隔
			case 'I':
				int instlNum = int.Parse (GetString (pMsg));
				// Clamps the interval: values of zero or less become 2 and values above 5 become
				// 3, so 8 becomes 3, while 4 is kept.
				if (instlNum <= 0) instlNum = 2;
				if (instlNum > 5) instlNum = 3;
				GameDefine.SetInstlInterval (instlNum);
				break;

			//服务器返回更新游戏信息
			case 'U':
				if (GameDefine.kGameScene == GameScene.kInMainMenu) {
					TCDlg.CreateDlg (DlgType.kDlgGamelience, string.Empty);
				}
				break;

			//服务器返回新游戏名字
			case 'X':
				if (GameDefine.kIOS) {
					GameDefine.kMyNewGameName = GetString (pMsg);
				}
				break;

			//服务器返回新游戏信息
			case 'T':
				if (GameDefine.kIOS) {
					if (GameDefine.kGameScene == GameScene.kInMainMenu) {
						GameDefine.kMyNewGameLink = GetString (pMsg);
						TCDlg.CreateDlg (DlgType.kDlgNewGameAd, string.Empty);
					}
				}
				break;

			//服务器获取服务器在线人数
			case 'P':
				GameDefine.kCurrentPlayerNum = GameDefine.GetIntByString (GetString (pMsg));
				break;

			//获取我排名
			case 'M':
				GameDefine.kMyGameRankNum = GameDefine.GetIntByString (GetString (pMsg));
				//排名结果界面
				if (GameDefine.kGameScene == GameScene.kInGameOver) {
					GameOver.mMyRank = GameDefine.kMyGameRankNum;
				}
				break;

			//获取全部玩家排名信息
			case 'L':
				// Stores the whole frame, header and '>' included, unlike the other cases.
				GameDefine.kAllPlayersRankInfo = pMsg;
				break;

			default:
				break;
			}
		}
	}

	//获取数据
	private static string GetString(string dst){
		int totalLen = dst.Length;
		int headLen = 4;
		// A 10-character frame gives needLen 5, the characters at index 4 to 8; frames of 5
		// characters or fewer give null.
		int needLen = totalLen - headLen - 1;
		if (needLen <= 0)
			return null;
		String ret = dst.Substring(headLen, needLen);
		return ret;
	}
}
