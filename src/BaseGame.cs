using UnityEngine;
using System.Collections;
using System;
using poker.Core;
using poker.Core.Packet;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using System.Text;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// Base MonoBehaviour for the game's scene scripts. It keeps process-wide state in static fields
/// (the socket, the online and reconnect flags, server notice data) and offers shared helpers for
/// dialogs, prefabs, PlayerPrefs and voice playback. Incoming messages reach OnReceiveSocket as
/// JSON in ReceiveMsg, which must be set first, and are dispatched on reqID. Reconnection runs as a
/// sequence: ForceReconnect shows ReconnectPanel, server message 90 clears _isReconnecting and
/// replies with the nickname, GameRestore sends 99 while online, and the 99 reply stores round data
/// and loads GamePlay. Update polls the static flags each frame.
/// </summary>
public class BaseGame:MonoBehaviour
{
	[HideInInspector]
	public static ShareSDK ssdk;
	[HideInInspector]
	public static SocketClient _socket;
	[HideInInspector]
	public static bool bServerOnline;
	[HideInInspector]
	public static bool isInternetBroken;
	[HideInInspector]
	public GameObject NumberPlate;
	[HideInInspector]
	public static bool bWorkingAni;
	[HideInInspector]
	public static bool bWorkingAni1;
	[HideInInspector]
	public static bool bWorkingAni2;
	[HideInInspector]
	public static bool bWorkingAni3;
	[HideInInspector]
	public static bool bWorkingAni4;
	[HideInInspector]
	public static bool bLoginScene;
	[HideInInspector]
	public static bool isChangeSuit;
	[HideInInspector]
	public static string myIpAddress;
	[HideInInspector]
	public static string tmpIpAddress;
	[HideInInspector]
	public static string _NoticeData;
	[HideInInspector]
	public static int _BonusItem;
	[HideInInspector]
	public static bool _isReconnecting;
	[HideInInspector]
	public AudioSource voiceChatAudio;
	[HideInInspector]
	public static BaseGame _gameInstance;
	[HideInInspector]
	public static string networkType;
	
	static BaseGame _instance = null;
	
	[HideInInspector]
	public string ReceiveMsg {get;set;}
	
	[HideInInspector]
	public bool bReceiveSocket {get;set;}
	
	
	/// <summary>
	/// Returns the cached instance if there is one, else the first BaseGame found in the scene,
	/// else a component added to a new ScriptManager object.
	/// </summary>
	public static BaseGame instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(BaseGame)) as BaseGame;
			}
			
			if(_instance == null)
			{
				GameObject go = new GameObject("ScriptManager");
				_instance = go.AddComponent(typeof(BaseGame)) as BaseGame;
			}
			return _instance;
		}
	}
	
	void Start ()
	{
		// GetPrefs yields "None" for missing keys, so both sound settings default to "on" only
		// when no value has been stored.
		if(GetPrefs("backmusic") == "None")
		{
			SetPrefs("backmusic","on");
		}
		
		if(GetPrefs("effectmusic") == "None")
		{
			SetPrefs("effectmusic","on");
		}
		
		bLoginScene = true;
		isInternetBroken = false;
	}
	
	void Update() {
        if (Application.platform == RuntimePlatform.Android)
		{
            if (Input.GetKey(KeyCode.Escape))
			{
                Application.Quit();
            }
        }
		
		// bLoginScene is set before loading, so the Login scene is requested once per drop rather
		// than every frame.
		if(!bServerOnline && !bLoginScene) 
		{
			bLoginScene = true;
			SceneManager.LoadScene("Login");
		}
		
		// The flag is consumed here so one report adds one warning panel. The panel goes under
		// this object's parent, which must exist.
		if(isInternetBroken) {
			isInternetBroken = false;
			AddPrefabs("NetWorkBadPanel", transform.parent.transform);
		}
		
		// Drops the voice clip once playback ends; PlayVoiceChat assigns a fresh clip for the next
		// message.
		if(voiceChatAudio != null)
		{
			if(!voiceChatAudio.isPlaying)
			{
				voiceChatAudio.clip = null;
			}
		}
	}
	
	public virtual void ForceReconnect()
	{
		// A call made while a reconnect is underway does nothing. The current address is kept in
		// tmpIpAddress, which CallReConnect clears.
		if(_isReconnecting)
		{
			return;
		}
		tmpIpAddress = myIpAddress;
		AddPrefabs("ReconnectPanel", _gameInstance.transform.parent.transform);
	}
	
	public static void CallReConnect()
	{
		_isReconnecting = false;
		tmpIpAddress = string.Empty;
	}
	
	public IEnumerator GameRestore()
	{
		WaitForSeconds ws = new WaitForSeconds(1.0f);
		// Polls once per second. When started from case 90 the flag is already false, so 99 is
		// sent at once if the server is online.
		while(_isReconnecting)
		{
			yield return ws;
		}
		
		if(bServerOnline) //reconnected case
		{
			SocketPacket sp = new SocketPacket();
			sp.reqID = 99;
			_socket.SendData(sp);
		}

		StopCoroutine("GameRestore");
	}
	
	public void SendEnterRoom()
	{
		SocketPacket sp = new SocketPacket();
		sp.reqID = 108;
		sp.reqData = GetPrefs("RoomNumber");
		_socket.SendData(sp);
	}
	
	public string getIPAddress()
	{
		return Network.player.ipAddress;
	}
	
	public virtual void OnReceiveSocket()
	{
		SocketPacket sp;
		sp = JsonUnity.JsonUnityDecode<SocketPacket>(ReceiveMsg);
		switch(sp.reqID) 
		{
		//Reconnect upon connection error
		case 90:
			_isReconnecting = false;
			_NoticeData = sp.reqData;
			// On the Login scene the notice is kept, but no restore is requested.
			if(SceneManager.GetActiveScene().name == "Login")
			{
			   return;
		    }
			
			// An empty nickname is sent if none was ever stored.
			string nickName = PlayerPrefs.GetString("NickName",string.Empty);
			SocketPacket sendSP = new SocketPacket();
			sendSP.reqID = 90;
			sendSP.reqNickName = nickName;
			_socket.SendData(sendSP);
			StartCoroutine("GameRestore");
			
		break;
		
		//온라인복귀에 대한 응답처리
		case 99:
			string strView = _socket.gameManager.name;
			// Only these two views accept a restore. The whole message, not just reqData, is
			// decoded as RoundInfo and stored under RoomAllData.
			if(strView == "CardPanel" || strView == "BackgroundPanel") //Game is over
			{
				string jsonRoomAllData = ReceiveMsg;
				RoundInfo ri = JsonUnity.JsonUnityDecode<RoundInfo >(jsonRoomAllData);
				SetPrefs("NickName",ri.reqNickName);
				SetPrefs("CurGameState","Opened");
				SetPrefs("RoomAllData",jsonRoomAllData);
				SetPrefs("RoundCount",ri.playtable.roundLimit.ToString());
				SetPrefs("RestoredStatus","True");
				SetPrefs("StartTime",ri.startTime);
				SceneManager.LoadScene("GamePlay");
			}
			break;
			
		//유료 아이템제공결과에 대한 처리
		case 114:
			// int.Parse throws on a non-numeric reqData, and the exception leaves this handler.
			_BonusItem = int.Parse(sp.reqData);
			SetPrefs("UserItem",_BonusItem.ToString());
			break;
			
		//공략정보가 변경되였다는 통보에 대한 처리
		case 123:
			_NoticeData = sp.reqData;
		break;
		
		case 7:
		break;
			
		}
	}
	
	
	IEnumerator DelayForRestore()
	{
		WaitForSeconds ws = new WaitForSeconds(1.0f);
		yield return ws;
		SceneManager.LoadScene("GamePlay");
		StopCoroutine("DelayForRestore");
	}
	
	public void CloseDlg(GameObject go = null)
	{
		if(go != null)
		{
			go.SetActive(false);
		}
		else
		{
			// The tweens are touched only when exactly two are attached; with any other count the
			// object is just hidden.
			UITweener[] ut = gameObject.GetComponents<UITweener>();
			if(ut.Length == 2)
			{
				ut[0].enabled = false;
				ut[1].enabled = false;
			}
			gameObject.SetActive(false);
		}
	}
	
	public virtual void ShowDlg(GameObject go = null)
	{
		if(go != null)
		{
			go.SetActive(true);
		}
		else
		{
			// Resetting both tweens before enabling them replays the opening animation on every
			// show. With any count other than two, the object appears without animation.
			UITweener[] ut = gameObject.GetComponents<UITweener>();
			if(ut.Length == 2)
			{
				ut[0].ResetToBeginning();
				ut[1].ResetToBeginning();
				ut[0].enabled = true;
				ut[1].enabled = true;				
			}
			gameObject.SetActive(true);
		}
	}
	
	public void SetPrefs (string key,string value)
	{
		PlayerPrefs.SetString (key, value);
	}
	
	public string GetPrefs (string key)
	{
		return PlayerPrefs.GetString (key,"None");
	}
	
	/// <summary>
	/// Looks up roomPrices[maxPlayer-2, mode, maxRound/10-1], where mode is 1 for game mode 5 and 0
	/// otherwise. Valid input is 2 to 6 players (5 and 6 are priced as 4) and 10 to 39 rounds;
	/// anything else indexes out of range. Example: mode 5, 3 players, 20 rounds gives
	/// roomPrices[1,1,1] = 50. Because of integer division, 25 rounds is priced like 20.
	/// </summary>
	public int CalcDiamondForCreate(int gameMode,int maxRound,int maxPlayer)
	{
		int nDia = 0;
		if(gameMode == 5) //Black Friend
		{
			nDia = Common.roomPrices[maxPlayer-2,1,maxRound/10-1];
		}
		else
		{
		  nDia = Common.roomPrices[maxPlayer-2,0,maxRound/10-1];//Normal
		}
		return nDia;
	}
	
	public void DestroyTableItems(List<GameObject> tmpObjectList)
	{
		for(int i = 0; i < tmpObjectList.Count; i++ )
		{
			Destroy(tmpObjectList[i]);
		}
	}
	
	public void SaveUserInfo(string userinfo)
	{
		PlayerPrefs.SetString("playerinfo",userinfo);
	}
	
	public string LoadUserInfo()
	{
		return PlayerPrefs.GetString("playerinfo","test");
	}
	
	public virtual GameObject AddPrefabs(string prefabName,Transform pTransform = null)
	{
		// Loads from a Resources/Prefabs folder. An unknown name gives null, and Instantiate then
		// throws.
		GameObject pPrefab = Resources.Load("Prefabs/" + prefabName) as GameObject;
		GameObject objUi = Instantiate(pPrefab);                    
		if(objUi.name == null)                        
		{
			objUi.name = "bullet";                         
		}
		
		if(pTransform != null)
		{
			objUi.transform.parent = pTransform;
		}
		
		// Reparenting keeps the world transform, so the prefab's local scale and position are
		// copied back to place the object inside its new parent.
		objUi.transform.localScale = pPrefab.transform.localScale;
		objUi.transform.localPosition = pPrefab.transform.localPosition;
		
		objUi.SetActive(true);
		// Any prefab with a child button named btnClose gets this script's DestoryDlg as its click
		// handler. Prefabs without such a button are left unwired.
		SetUIButtonEvent(objUi,"btnClose","DestoryDlg");
		return objUi;
	}
	
	public virtual void SetUIButtonEvent(GameObject curObject,string btnName,string methodName,MonoBehaviour targete = null,EventDelegate.Parameter[] paramList = null)
	{
		// Matches the exact object name and takes the first match. If there is none, the call does
		// nothing.
		UIButton btn = curObject.GetComponentsInChildren<UIButton>().Where(x=>x.name == btnName).FirstOrDefault();
		if(btn == null)
		{
			return;
		}
		
		EventDelegate evt;
		if(targete == null)
		{
			evt = new EventDelegate(this,methodName);
		}
		else
		{
			evt = new EventDelegate(targete,methodName);
		}
		
		if(paramList != null)
		{
			// Parameters are copied by position, so the delegate's parameter list must be at least
			// as long as paramList.
			for(int i =0;i < paramList.Length;i++)
			{
				evt.parameters[i] = paramList[i];
			}
		}
		EventDelegate.Add(btn.onClick, evt);
		
	}
	
	public virtual void DestoryDlg()
	{
		// Expects a NetWorkBadPanel clone as a sibling of this object. If none exists, Find
		// returns null and the access throws.
		GameObject curObject = transform.parent.Find("NetWorkBadPanel(Clone)").gameObject;
		Destroy(curObject);
		
		if(!bLoginScene) {
			SceneManager.LoadScene("Login");
		}
		
	}
	
	public IEnumerator PlayVoiceChat()
	{
		string serverip = PlayerPrefs.GetString("ServerIP",string.Empty);
		{
			WWW www = null;
			// A ServerIP of "Domain" selects a fixed mp3 on a public host; any other value is used
			// as the host of a wav file.
			if(serverip.Equals("Domain"))
			{
				www = new WWW("http://www.cardserver.example/13card/chat/voice.mp3");
			}
			else 
			{
				www = new WWW(string.Format("http://{0}/13card/chat/voice.wav",serverip));
			}
			
			yield return www;
			
			if(voiceChatAudio != null) { 
				try {
					voiceChatAudio.clip = www.GetAudioClip(false);
					voiceChatAudio.Play();
				}
				catch(Exception e) {
					NGUIDebug.Log("PlayVoiceChat : " + e.ToString());
				}
			}	
		}
		StopCoroutine("PlayVoiceChat");
	}
	
	#region Share SDK Callback

   public void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {

        // On success the result is stored as JSON under playerinfo. If connected, it is also sent
        // to the server as request 92 with reqUser "Phone".
        if (state == ResponseState.Success)
        {
			SetPrefs("WaitingForLogin","End");
			string userinfo = JsonUnity.JsonUnityEncode(result);
			SaveUserInfo(userinfo);
			
			if(bServerOnline)//Login event packet
			{
				SocketPacket sp = new SocketPacket();
				sp.reqID = 92;
				sp.reqData = userinfo;
				sp.reqUser = "Phone";
				_socket.SendData(sp);
			}
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    public void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            print("get user info result :");
			print(MiniJSON.jsonEncode(result));
            print("Get userInfo success !Platform :" + type);
			string userInfo = JsonUnity.JsonUnityEncode(result);
			SaveUserInfo(userInfo);
			
			if(bServerOnline)//Get event packet
			{
				SocketPacket sp = new SocketPacket();
				sp.reqID = 92;
				sp.reqData = userInfo;
				sp.reqUser = "Phone";
				_socket.SendData(sp);
			}
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    public void OnFollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    public static void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    #endregion
	
	public void OnExit()
	{
		Application.Quit();
	}
	
	public void OnApplicationPause(bool pause)
	{
		// Acts only on resume and skips the login script. Request 4 is sent as a connectivity
		// check unless a reconnect is already running.
		if(!pause)
		{
			if(_gameInstance.name == "LoginScript")
			{
				return;
			}
			if(bServerOnline && !_isReconnecting)
			{
				//Check network availability in case of pausing app...
				SocketPacket sp = new SocketPacket();
				sp.reqID = 4;
				_socket.SendData(sp);
			}
		}
	}
	
	public void OnApplicationQuit()
	{
		// CurGameState becomes Closed here, while reply 99 sets it to Opened.
		SetPrefs("CurGameState","Closed");
		
		if (bServerOnline)
		{
			// The online flag is cleared first; then request 98 is sent and the socket is
			// released.
			bServerOnline = false;
			SocketPacket sp = new SocketPacket();
			sp.reqID = 98;
			_socket.SendData(sp);
			_socket.ReleaseSocket();
		}
	}
}
