/*
 * Drives the lobby scene. Start fills the nickname, ID, item count and avatar from prefs and login
 * JSON, sets the agent background, the back-to-room button and the music, and registers this scene
 * as the socket's gameManager. Update polls bReceiveSocket and passes each message to
 * OnReceiveSocket, which switches on reqID: 95 stores user data and reloads Main, 105 checks or
 * creates the player's own room, 107 checks or joins a room, 122 stores the score table, and 119
 * shows the agent check result. Most state passes to other scenes and dialogs as string prefs.
 */
using UnityEngine;
using poker.Core.Packet;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(BaseGame))]


public class Main : BaseGame
{
    public UILabel nickNameLabel;
    public UITexture userLogo;
    public GameObject ConnectToRoomFailed;
    public UI2DSprite UserIcon;
    public UILabel NoticeLabel;
    public UILabel ItemLabel;
    public UILabel userID;

    public GameObject ConnectRoomObject;
    public GameObject CreateRoomOjbect;
    public GameObject NoItemObject;
    public GameObject AlertForJoinPanel;
    public GameObject WaitingPanel;
    public GameObject BackToMyRoom;
    public GameObject AlertSixPlayerSuitPanel;

    public UILabel ItemCountLabel;
    public UILabel MyItemCount;

    public UIPanel ShoppingDlgPanel;
    public UIPanel ShoppingPassTruePanel;
    public UIPanel ShoppingPassFalsePanel;

    public GameObject Background_Agent;

    /// <summary>
    /// Set from the reqData of every received packet; in the 105 and 107 cases it is the room
    /// number, and SendRoomNumber sends it back.
    /// </summary>
    string sReceivedRoomNum;

    void Awake()
    {
        // targetFrameRate only takes effect while vSyncCount is 0.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 50;
    }


    void StartBackMusic(string snd)
    {
        // The object is looked up by name on each call, so it must exist and carry an AudioSource.
        GameObject obj = GameObject.Find(snd);
        AudioSource source = obj.GetComponent<AudioSource>();

        source.Play();
    }

    void StopBackMusic(string snd)
    {
        GameObject obj = GameObject.Find(snd);
        AudioSource source = obj.GetComponent<AudioSource>();

        source.Stop();
    }



    void Start()
    {
        bLoginScene = false;

        _gameInstance = this;

        // The agent background shows when AgentRegistered is True or a password other than the
        // string None is stored; None is treated here as no value.
        if (GetPrefs("AgentRegistered") == "True")
        {
            Background_Agent.SetActive(true);
        }
        else if (GetPrefs("password") != "None")
        {
            Background_Agent.SetActive(true);
        }
        else
        {
            Background_Agent.SetActive(false);
        }

        // The agreed-player count starts again from 0 each time the lobby opens.
        SetPrefs("CurAgreePlayerCount", "0");

        if (GetPrefs("CurMyRoomState") == "Out")
        {
            BackToMyRoom.SetActive(true);
        }
        else
        {
            BackToMyRoom.SetActive(false);
        }

        // Keeps the current size but forces full screen, and stops the device from sleeping.
        Screen.SetResolution(Screen.width, Screen.height, true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (GetPrefs("backmusic") == "on")
        {
            StartBackMusic("BackgroundPanel");
        }
        else
        {
            StopBackMusic("BackgroundPanel");
        }

        _socket.gameManager = this;


        // Both platform branches decode the same LoadUserInfo JSON: as WechatInfo on Android or
        // iOS and as LoginInfo in the Windows editor. On other platforms neither branch sets the
        // labels or the icon.
        LoginInfo loginInfoData = JsonUnity.JsonUnityDecode<LoginInfo>(LoadUserInfo());

        /////////

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer )
        {

            WechatInfo wechatInfoData = JsonUnity.JsonUnityDecode<WechatInfo>(LoadUserInfo());

            nickNameLabel.text = wechatInfoData.nickname.ToString();
            userID.text = GetPrefs("UserID");
            ItemLabel.text = GetPrefs("UserItem");


            SetPrefs("NickName", wechatInfoData.nickname.ToString());

            // A non-empty head image URL hides the sprite icon and downloads the image through the
            // Download2DSprite on userLogo; otherwise a built-in face sprite is used.
            if (!string.IsNullOrEmpty(wechatInfoData.headimgurl.ToString()))
            {
                SetPrefs("MyAccountImageUrl", wechatInfoData.headimgurl.ToString());
                UserIcon.gameObject.SetActive(false);
                Download2DSprite dwSprite = userLogo.transform.GetComponent<Download2DSprite>();
                dwSprite.url = wechatInfoData.headimgurl.ToString();
                dwSprite.StartDownload();
            }
            else
            {
                SetPrefs("MyAccountImageUrl", "None");

                // A random face is picked only once and kept in prefs. Random.Range with int
                // arguments excludes its upper bound, so the index falls in 0 to 198 and must
                // exist in the loaded sprite array.
                if (GetPrefs("CurPlayerImageNumber") == "None")
                    SetPrefs("CurPlayerImageNumber", Random.Range(0, 199).ToString());

                UserIcon.gameObject.SetActive(true);
                Sprite[] spritesToLoad = Resources.LoadAll<Sprite>("Res/New/GamePlay/USER_FACE_IMAGE");
                // int.Parse throws if the stored number is not an integer, and the array access
                // throws if the sheet has fewer sprites than the index.
                UserIcon.GetComponent<UI2DSprite>().sprite2D = spritesToLoad[int.Parse(GetPrefs("CurPlayerImageNumber"))];
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            nickNameLabel.text = loginInfoData.nickname.ToString();
            userID.text = GetPrefs("UserID");
            ItemLabel.text = GetPrefs("UserItem");


            SetPrefs("NickName", loginInfoData.nickname.ToString());

            if (GetPrefs("CurPlayerImageNumber") == "None")
                SetPrefs("CurPlayerImageNumber", Random.Range(0, 199).ToString());

            UserIcon.gameObject.SetActive(true);
            Sprite[] spritesToLoad = Resources.LoadAll<Sprite>("Res/New/GamePlay/USER_FACE_IMAGE");
            UserIcon.GetComponent<UI2DSprite>().sprite2D = spritesToLoad[int.Parse(GetPrefs("CurPlayerImageNumber"))];
        }

    }

    void OnGUI()
    {
        // OnGUI can run several times per frame, so the label is only written when the notice has
        // changed.
        if (!NoticeLabel.text.Equals(_NoticeData))
        {
            NoticeLabel.text = _NoticeData;
        }

        // A positive _BonusItem is used up once: it is reset to 0 and the item label is reloaded
        // from prefs.
        if (_BonusItem > 0)
        {
            _BonusItem = 0;
            ItemLabel.text = GetPrefs("UserItem");
        }

    }

    void Update()
    {

        if (bReceiveSocket)
        {
            // The flag is cleared before handling, so each time it is set yields exactly one
            // OnReceiveSocket call.
            bReceiveSocket = false;
            OnReceiveSocket();
        }

        if (bLoginScene == true)
        {
            bLoginScene = false;
        }

        // Checked every frame; a device address that differs from tmpIpAddress triggers
        // ForceReconnect.
        myIpAddress = getIPAddress();

        if (!myIpAddress.Equals(tmpIpAddress))
        {
            ForceReconnect();
        }
    }

    /// <summary>
    /// Both requests send CHECK. The reply comes back under the same reqID, and its reqUser picks
    /// the case in OnReceiveSocket.
    /// </summary>
    public void Getting_MyCreatedRoom_State()
    {
        SendPacket(105, "CHECK");
    }

    public void Getting_MyCreatedRoom_State_Join()
    {
        SendPacket(107, "CHECK");
    }

    /// <summary>
    /// reqUser is left unset here; SendRoomNumber builds its own packet because it needs to fill
    /// that field.
    /// </summary>
    void SendPacket(int reqID, string reqData)
    {
        SocketPacket sendPacket = new SocketPacket();
        sendPacket.reqID = reqID;
        sendPacket.reqData = reqData;

        _socket.SendData(sendPacket);
    }


    public override void OnReceiveSocket()
    {
        base.OnReceiveSocket();

        // ReceiveMsg is decoded once as SocketPacket for routing, and again below as the payload
        // type each case needs.
        SocketPacket receivedPacket = JsonUnity.JsonUnityDecode<SocketPacket>(ReceiveMsg);

        sReceivedRoomNum = receivedPacket.reqData;

        switch (receivedPacket.reqID)
        {
            case 95:
                GameUserInfo aGameUserData = JsonUnity.JsonUnityDecode<GameUserInfo>(ReceiveMsg);
                string sTmpAgentName = receivedPacket.reqData;

                // reqData carries the agent password here. The value None also clears
                // AgentRegistered, while any other value leaves that flag unchanged.
                SetPrefs("password", sTmpAgentName);

                if (sTmpAgentName == "None")
                {
                    SetPrefs("AgentRegistered", "False");
                }


                SetPrefs("UserID", aGameUserData.userId.ToString());
                SetPrefs("UserItem", aGameUserData.userItem.ToString());
                SetPrefs("MyIP", aGameUserData.joinIP.ToString());
                // Reloading Main runs Start again, so the newly stored prefs are shown.
                SceneManager.LoadScene("Main");
                break;

            case 105:
                switch (receivedPacket.reqUser)
                {
                     case "CHECK":
                        // An empty room number opens the create dialog. A non-empty one is stored
                        // and sent back as a 107 join through SendRoomNumber.
                        if (string.IsNullOrEmpty(sReceivedRoomNum))
                        {
                            CreateRoomOjbect.SetActive(true);
                        }
                        else
                        {
                            SetPrefs("RoomNumber", sReceivedRoomNum);
                            SendRoomNumber();
                        }
                        break;

                    case "NOITEM":
                        NoItemObject.SetActive(true);
                        break;

                    case "CREATE":

                        SetPrefs("RoomAllData", ReceiveMsg);
                        SetPrefs("RoomNumber", sReceivedRoomNum);
                        SetPrefs("CurGameState", "Opened");

                        RoundInfo aRoundInfo = null;
                        aRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(ReceiveMsg);
                        SetPrefs("RoundCount", aRoundInfo.playtable.roundLimit.ToString());
                        SetPrefs("CurRoundNumber", "1");

                        SetPrefs("CurMyCreateState", "RoomCreated");

                        int before = int.Parse(GetPrefs("UserItem"));
                        // The cost is read from ItemCountLabel, so that label must hold an
                        // integer. For example, 10 items with a label of 3 leaves 7, which is
                        // written to both MyItemCount and prefs.
                        int costItem = int.Parse(ItemCountLabel.text);
                        
                        MyItemCount.text = (before - costItem).ToString();
                        SetPrefs("UserItem", MyItemCount.text);

                        SceneManager.LoadSceneAsync("GamePlay");
                        break;
                }
                break;

            case 107:
                switch (receivedPacket.reqUser)
                {
                    case "CHECK":
                        if (string.IsNullOrEmpty(sReceivedRoomNum))
                        {
                            ConnectRoomObject.SetActive(true);
                        }
                        else
                        {
                            AlertForJoinPanel.SetActive(true);
                        }
                        break;

                    case "JOIN":
                        string joinResult = receivedPacket.reqData;

                        if (joinResult == "NoTable" || joinResult == "NoCreate")
                        {
                            WaitingPanel.SetActive(false);
                            ConnectToRoomFailed.gameObject.SetActive(true);
                        }
                        else if (joinResult == "Join")
                        {

                            SetPrefs("CurMyCreateState", "RoomJoined");

                            // SendRoomNumber sets JoinCreatedRoom, so a join that follows a 105
                            // CHECK of the player's own room is recorded as RoomCreated, and the
                            // flag is reset for later joins.
                            if (GetPrefs("JoinCreatedRoom") == "True")
                            {
                                SetPrefs("CurMyCreateState", "RoomCreated");
                                SetPrefs("JoinCreatedRoom", "False");
                            }


                            RoundInfo aRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(ReceiveMsg);


                            SetPrefs("CurGameState", "Opened");

                            SetPrefs("RoomAllData", ReceiveMsg);
                            SetPrefs("RoundCount", aRoundInfo.playtable.roundLimit.ToString());
                            SetPrefs("ManCount", aRoundInfo.playtable.MaxPlayer.ToString());
                            // The game mode enum is stored as its integer value.
                            SetPrefs("CardGameMode", ((int)aRoundInfo.playtable.gameMode).ToString());


                            SetPrefs("CurRoundNumber", "1");

                            SceneManager.LoadScene("GamePlay");
                        }
                        else if (joinResult == "Playing")
                        {
                            WaitingPanel.SetActive(false);
                            ConnectToRoomFailed.gameObject.SetActive(true);
                        }
                        break;
                }
       
                break;

            case 122:

                SetPrefs("LogTableInfo", ReceiveMsg);

                // LobTableReceived is the flag ScoreDlg.OnGUI polls to learn that LogTableInfo has
                // been stored.
                SetPrefs("LobTableReceived", "True");  //점수표

                break;


            case 119:  //상점, 에이전트  기업인증확인

                // Only Found and NotFound are handled, and any other reqData changes nothing. For
                // Found, reqUser holds the agent name.
                if (receivedPacket.reqData == "Found")
                {
                    ShoppingDlgPanel.gameObject.SetActive(false);
                    ShoppingPassTruePanel.gameObject.SetActive(true);

                    UILabel passL = ShoppingPassTruePanel.gameObject.transform.Find("Password").gameObject.GetComponent<UILabel>(); //에이전트 암호라벨
                    UILabel agentNameL = ShoppingPassTruePanel.gameObject.transform.Find("AgentNameLabel").gameObject.GetComponent<UILabel>(); //에이전트 이름라벨

                    // The password shown is the one stored by the 95 reply.
                    passL.text = GetPrefs("password");
                    agentNameL.text = receivedPacket.reqUser; //에이전트 이름 갖고있어야함

                    Background_Agent.SetActive(true);

                    SetPrefs("AgentRegistered", "True");

                }
                else if (receivedPacket.reqData == "NotFound")
                {
                    ShoppingPassFalsePanel.gameObject.SetActive(true);

                    Background_Agent.SetActive(false);

                    SetPrefs("AgentRegistered", "False");
                    SetPrefs("password", "None");
                }

                break;
        }

        
    }

    /// <summary>
    /// Sends a 107 request with the stored room number and the avatar index in reqUser.
    /// JoinCreatedRoom is marked first so the JOIN reply can tell this join apart from others. The
    /// method returns false on its only path.
    /// </summary>
    bool SendRoomNumber()
    {
        SetPrefs("JoinCreatedRoom", "True");

        SocketPacket sendPacket = new SocketPacket();
        sendPacket.reqID = 107;
        sendPacket.reqData = sReceivedRoomNum;

        sendPacket.reqUser = GetPrefs("CurPlayerImageNumber");

        _socket.SendData(sendPacket);

        return false;
    }

    public void CloseRoomExistAlertDlg()
    {
        AlertForJoinPanel.SetActive(false);
    }

    public void CloseSixPlayerAlertDlg()
    {
        AlertSixPlayerSuitPanel.SetActive(false);
    }
}
