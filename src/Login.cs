/*
 * Controls the login scene. Start links the socket to this scene, wires the ShareSDK callbacks and
 * shows a local login panel in editors. Update runs OnReceiveSocket whenever bReceiveSocket is
 * raised, and starts a reconnect when the local IP changes. Both login paths send request 92
 * carrying a LoginInfo, but only once bServerOnline is true. Server replies then drive the flow:
 * 90 checks the app version and may start WeChat login on its own, 95 stores the account and opens
 * Main, and 99 restores a running game in GamePlay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using poker.Core.Packet;
using System.Collections;
using cn.sharesdk.unity3d;

public class Login : BaseGame
{
    public GameObject LoginObject;
    public GameObject AgreeObject;
    public GameObject OldAppObject;
    public UILabel LabelID;

    public GameObject pcLoginObject;
    public GameObject WaitingPanel;

    [HideInInspector]
    public AudioSource clickAudio; //声明AudioSource
    private GameObject wechatObj;
    /// <summary>
    /// Toggled by EnableWechat. A tap that turns it false enables the WeChat button, and one that
    /// turns it true disables it.
    /// </summary>
    bool bAgree;

    /// <summary>
    /// Set only by SetMyInfo in editors, and sent as the nickname by the Windows editor login path.
    /// Otherwise it stays empty.
    /// </summary>
    string myNickName = string.Empty;

    // Sound
    void StartBackMusic(string snd) {
        // Needs an active object with this name that carries an AudioSource, or the call throws.
        GameObject.Find(snd).GetComponent<AudioSource>().Play();
    }

    void StopBackMusic(string snd) {
        GameObject.Find(snd).GetComponent<AudioSource>().Stop();
    }

    void Awake() {
        //TestUse
        PlayerPrefs.DeleteKey("oldIndex");
        // These keys are deleted on every launch, so their saved values never outlive a restart.
        PlayerPrefs.DeleteKey("newIndex");
        PlayerPrefs.DeleteKey("IsClick");
        PlayerPrefs.DeleteKey("startIndex");
        PlayerPrefs.DeleteKey("playerinfo");

        // Registered in Awake so the base class has this instance before any Start runs.
        _gameInstance = this;
    }

    // Use this for initialization
    void Start() {
        bLoginScene = true;
        
        Screen.SetResolution(Screen.width, Screen.height, true);
        useGUILayout = false;
        StartBackMusic("LoginScript");

        // Takes this object's SocketClient only when no connected client socket exists. Otherwise
        // _socket keeps its earlier value.
        if (SocketClient._clientSocket == null || !SocketClient._clientSocket.Connected)
        {
            _socket = GetComponent<SocketClient>();
        }


        // Incoming messages must be routed to this scene before the reconnect starts.
        _socket.gameManager = this;

        CallReConnect();

        ssdk = gameObject.GetComponent<ShareSDK>();
        // Each ShareSDK result (authorise, user info, share) comes back through one of these
        // handlers.
        ssdk.authHandler = OnAuthResultHandler;
        ssdk.showUserHandler = OnGetUserInfoResultHandler;
        ssdk.shareHandler = OnShareResultHandler;

        wechatObj = LoginObject.transform.Find("BtnLoginWithWeChat").gameObject;
        // Starts true, so the first EnableWechat tap enables the login button.
        bAgree = true;

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ) {
            pcLoginObject.SetActive(true);
            SetMyInfo();
        } else {
            pcLoginObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update() {
        // The flag is cleared before handling, so each received message is processed once.
        if (bReceiveSocket) {
            bReceiveSocket = false;
            OnReceiveSocket();
        }

        myIpAddress = getIPAddress();

        // Any change of address triggers ForceReconnect.
        if (!myIpAddress.Equals(tmpIpAddress)) {
            ForceReconnect();
        }
    }

    public override void ForceReconnect() {
        // Returns early so reconnect panels don't stack. Storing the new address first stops
        // Update from firing again on the next frame.
        if (_isReconnecting) {
            return;
        }

        tmpIpAddress = myIpAddress;

        _socket.gameManager = this;
        AddPrefabs("ReconnectPanel", transform.parent.transform);
    }

    void SetMyInfo() {
        string localIP = getIPAddress();
        // An address matching none of the listed ones leaves myNickName empty.
        if (string.IsNullOrEmpty(localIP)) {
            myNickName = "test";
        } else if (localIP == "192.168.10.7" || localIP == "198.18.84.222") {
            myNickName = "tester_a";
        } else if (localIP == "192.168.10.15" || localIP == "203.0.113.181" || localIP == "198.18.102.67") {
            myNickName = "tester_b";
        }
    }

    #region AGREE_Objhect
    public void LoadAgreeObject() {
        ShowDlg(AgreeObject);
    }

    public void HideAgreeObject() {
        CloseDlg(AgreeObject);
    }

    public void EnableWechat() {
        if (bAgree) {
            bAgree = false;
            EnableLoginButton();
        }
        else {
            bAgree = true;
            DisableLoginButton();
        }
    }

    void DisableLoginButton() {
        UISprite spr = wechatObj.GetComponent<UISprite>();
        UIButton btn = wechatObj.GetComponent<UIButton>();

        btn.enabled = false;

        // A grey tint marks the button as disabled. Full white marks it as enabled.
        Color32 colorSet = new Color32(200, 200, 200, 255);
        spr.color = colorSet;
    }

    void EnableLoginButton() {
        UISprite spr = wechatObj.GetComponent<UISprite>();
        UIButton btn = wechatObj.GetComponent<UIButton>();

        btn.enabled = true;

        Color32 colorSet = new Color32(255, 255, 255, 255);
        spr.color = colorSet;
    }
    #endregion

    #region LoginObject
    public void LoginWithStatic() {
        if (!bServerOnline) {
            // Clearing the stored address makes the next Update see a change and reconnect, unless
            // the current address is also empty.
            tmpIpAddress = string.Empty;
        }

        // "None" is the marker that ShoppingDlg and reply 95 read as "no password set".
        SetPrefs("password", "None");

        

        LoginInfo info = new LoginInfo();
        info.nickname = LabelID.text;
        info.province = "testprovince";
        info.city = "testcity";

        SetPrefs("NickName", LabelID.text);

        string wPacket = JsonUnity.JsonUnityEncode(info);
        // The JSON is made before reqID and reqUser are assigned, so the saved copy carries
        // default request fields.
        SaveUserInfo(wPacket);

        if (bServerOnline) {
            info.reqID = 92;
            info.reqUser = "Static";
            _socket.SendData(info);
        } else {
            AddPrefabs("NetWorkBadPanel", transform.parent.transform);
        }
    }

    public void WeChatLoginButtonTapped() {
        if (!bServerOnline) {
            tmpIpAddress = string.Empty;
        }

        SetPrefs("password", "None");

        if (bServerOnline) {
            // The Windows editor skips WeChat and sends a test login using myNickName. Other
            // platforms go through ShareSDK.
            if (Application.platform == RuntimePlatform.WindowsEditor) {
                LoginInfo info = new LoginInfo();
                info.nickname = myNickName;
                info.province = "testprovince";
                info.city = "testcity";

                string wPacket = JsonUnity.JsonUnityEncode(info);
                SaveUserInfo(wPacket);

                if (bServerOnline) {
                    info.reqID = 92;
                    info.reqUser = "Editor";
                    _socket.SendData(info);
                }
            } else {
                // The waiting coroutine keeps WaitingPanel up for as long as this pref reads
                // "Start".
                SetPrefs("WaitingForLogin", "Start");
                WaitingPanel.SetActive(true);
                // Started by name, so the string must match the method.
                StartCoroutine("WaitForWechatLogin");
                // The answer arrives through showUserHandler, which is set in Start.
                ssdk.GetUserInfo(cn.sharesdk.unity3d.PlatformType.WeChat);
                // "False" here lets a later version check (reply 90) start WeChat login again on
                // its own.
                SetPrefs("WeChatLogOut", "False");
            }
        } else {
            AddPrefabs("NetWorkBadPanel", transform.parent.transform);
        }
    }

    IEnumerator WaitForWechatLogin() {
        string curWaitingLoginState = GetPrefs("WaitingForLogin");
        {
            // Polls once a second. The panel closes as soon as the pref holds anything other than
            // "Start".
            while (curWaitingLoginState == "Start") {
                WaitForSeconds ws = new WaitForSeconds(1);
                yield return ws;

                curWaitingLoginState = GetPrefs("WaitingForLogin");

            }
        }

        StopCoroutine("WaitForWechatLogin");
        WaitingPanel.SetActive(false);
    }
    #endregion

    public override void OnReceiveSocket() {
        base.OnReceiveSocket();

        // Decoded first only to read reqID. Cases 95 and 99 decode the same ReceiveMsg again into
        // their own types.
        SocketPacket recvPacket = JsonUnity.JsonUnityDecode<SocketPacket>(ReceiveMsg);

        switch (recvPacket.reqID) {
			//Version Check
			case 90: 

                string curAppVer = GetPrefs("AppVer");
                string serverAppVer = recvPacket.reqUser;

                // "None" means the first run or a run after OnOldAppExit, so the server's version
                // is adopted. On a mismatch, for example stored 1.2 against server 1.3, "-1" is
                // saved and OldAppObject is shown. The early return leaves bServerOnline unset, so
                // both login buttons then show NetWorkBadPanel.
                if (curAppVer == "None") {
                    SetPrefs("AppVer", serverAppVer);
                } else {
                    if (!curAppVer.Equals(serverAppVer)) {
                        SetPrefs("AppVer", "-1");
                        OldAppObject.SetActive(true);
                        return;
                    } else {
                        SetPrefs("AppVer", serverAppVer);
                    }
                }

                bServerOnline = true;
                bLoginScene = false;


                // Auto-login happens only when WeChatLogOut reads neither "true" nor "none", for
                // example "False". ToLower makes the stored "True" from logout match.
                if (GetPrefs("WeChatLogOut").ToLower() == "true") {
                    return;
                } else if (GetPrefs("WeChatLogOut").ToLower() != "none") {
                    WeChatLoginButtonTapped();
                } 

                break;
			case 91:
				break;
			case 95:
                GameUserInfo uInfo = JsonUnity.JsonUnityDecode<GameUserInfo>(ReceiveMsg);
                // reqData carries the password. "None" also marks the agent as not registered.
                string myPassword = recvPacket.reqData;
                SetPrefs("password", myPassword);
                if (myPassword == "None") {
                    SetPrefs("AgentRegistered", "False");
                }

                SetPrefs("UserID", uInfo.userId.ToString());
                SetPrefs("UserItem", uInfo.userItem.ToString());

                SetPrefs("MyIP", uInfo.joinIP.ToString());

                SceneManager.LoadScene("Main");

                break;
            case 99:
                // The raw reply is stored whole under RoomAllData, alongside the round limit and
                // start time for the GamePlay scene to read.
                string curPacketValue = ReceiveMsg;
                RoundInfo recvRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(curPacketValue);
                SetPrefs("NickName", recvRoundInfo.reqNickName);

                SetPrefs("CurGameState", "Opened");
                SetPrefs("RoomAllData", curPacketValue);
				SetPrefs("RoundCount",recvRoundInfo.playtable.roundLimit.ToString());
                SetPrefs("RestoredStatus", "True");
                SetPrefs("StartTime", recvRoundInfo.startTime);

                SceneManager.LoadScene("GamePlay");
                break;
        }
    }

    IEnumerator DelayForRestore() {
        // Waits one second and then loads GamePlay.
        WaitForSeconds ws = new WaitForSeconds(1);
        yield return ws;

        SceneManager.LoadScene("GamePlay");
        StopCoroutine("DelayForRestore");
    }

    public void OnOldAppExit() {
        // Off to the download: the updated app's next start takes the server's version as a first one.
        SetPrefs("AppVer", "None");
        Application.OpenURL("http://www.cardgame.example");
        Application.Quit();
    }
}
