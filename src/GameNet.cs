using UnityEngine;
using System.Threading;
using Net;
using System;
using System.Net.Sockets;

public class GameNet : MonoBehaviour {

    /// <summary>
    /// Shared lock with the socket thread that writes mRecvMsg. Text arriving before it is read is
    /// appended to the unread text, so every chunk reaches RecvMsg.
    /// </summary>
    public static UnityEngine.Object mLocker=new UnityEngine.Object();
	public static string mRecvMsg = null;
	Thread mThread=null;
	/// <summary>
	/// A value below -10 means idle or connected. Counting from 0 up to 3 seconds triggers a
	/// reconnect attempt.
	/// </summary>
	float mTimeIndex=-100;



	public static void CreateGameNet()
	{
		GameObject tObj=new GameObject();
		tObj.name = "GameNet";

		tObj.AddComponent<GameNet>();
		tObj.GetComponent<GameNet>().CreateSocket();
		DontDestroyOnLoad(tObj);
	}

	void CreateSocket(){
		if (!ClientSocket.GetInstance().mIsConnected) {
			Debug.Log ("开启线程");
			mThread = new Thread (StartGameNet);
			mThread.Start ();
		}
	}
    
	void StartGameNet()
	{
		// The setting GAME_SERVER names the host; unset, it is the game's own server.
		string tHost=Environment.GetEnvironmentVariable("GAME_SERVER") ?? "www.game-server.example";
		// Runs on the worker thread because DNS lookup and connect block; the first resolved
		// address is used. A failed lookup leaves the game unconnected, and Update tries again.
		try {
			string tUrl=System.Net.Dns.GetHostEntry(tHost).AddressList[0].ToString();
			ClientSocket.GetInstance().ConnectServer(tUrl,8300);
		} catch(Exception) {
		}
	}

	void Update()
	{
		ListenDisconnected ();
		ListenMsg ();
	}

	void ListenMsg(){
		lock (mLocker) {
			if(mRecvMsg!=null){
				RecvMsg.RecvNewMsg(mRecvMsg);
				mRecvMsg=null;
			}
		}
	}
	
	void ListenDisconnected()
	{
		if(mTimeIndex<-10) {
			if(!ClientSocket.GetInstance().mIsConnected) {
				mTimeIndex = 0;
			}
		}else {
			mTimeIndex+=Time.deltaTime;
			if(mTimeIndex>=3) {
				mTimeIndex=-100;
				CreateSocket();
			}
		}
	}
	
	void OnApplicationQuit()
	{
		ClientSocket.GetInstance().CloseClient();
	}
}
