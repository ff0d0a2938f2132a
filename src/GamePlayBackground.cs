/*
 * Drives the table screen of a card room. On start it reads the cached room snapshot stored under
 * the RoomAllData pref and lays out one panel per seat, with the local player always in panel 0
 * and the others in playerList order from panel 1. It also sets the buttons, the round labels and
 * the audio. Update polls bReceiveSocket and handles each received packet by reqID: it can refresh
 * the snapshot and redraw, show the ready button, play voice chat or leave the scene.
 * DisplayAllPlayersInfo must run before DisplayIcon because it assigns roomInfoDlg, and it stores
 * prefs such as ManCount, PeopleCount and RoomNumber that later handlers read back.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

using poker.Core.Packet;

/// <summary>
/// GameのBG処理
/// </summary>
public class GamePlayBackground : BaseGame
{
#region パブリック変数
	/// <summary>
	/// Set up in Start from this object's component; it is also handed to voice chat playback when
	/// a 116 packet arrives.
	/// </summary>
	AudioSource audiosource;
    public UISprite sprMenuShow;
    public UISprite sprMenuHide;
    public UISprite sprReady;
    public UISprite sprPleasePlay;
    public UISprite sprStartCompareCard;
    public UISprite sprReadyButton;
    public UISprite sprWeChatButton;
    /// <summary>
    /// These three own-seat status sprites are not set in the inspector; Start looks them up by
    /// child name under playerPanels[0] and hides them.
    /// </summary>
    UISprite sprPlayerOwnCardArrangeComplete;
    UISprite sprPlayerOwnCardArrange;
    UISprite sprPlayerOwnReadyFinished;

    public UIPanel menuPanel;
    public UIPanel CardArrangPanel;

    public UILabel lblAllRoundNumber;
    public UILabel lblCurRoundNumber;

    /// <summary>
    /// Seat panels; index 0 always holds the local player, and there must be at least
    /// Common.MaxGamePlayerCount entries because several loops index that far.
    /// </summary>
    public GameObject[] playerPanels;
    public GameObject[] playerInfoPanels;
    
    /// <summary>
    /// Result-screen panels indexed like playerPanels; only their Creater marker is touched here.
    /// </summary>
    public GameObject[] gameResult_PlayerPanelLists;

    public GameObject[] roomInfoDlgPanels;

    public GameObject RoomInfoPanelObject;
    /// <summary>
    /// Fetched from RoomInfoPanelObject inside DisplayAllPlayersInfo; DisplayIcon calls into it, so
    /// it is null until that method has run.
    /// </summary>
    RoomInfoDlg roomInfoDlg;
    public GameObject ResultPanelObject;

    public UILabel GamePlay_PeopleCount;
    public UILabel GamePlay_RoomNumber;
    public GameObject RoomCloseButton;
    public GameObject MyReadyLabel;
    public GameObject BackToDaTing;

    public GameObject objBackground;
    public UILabel testLabel;

    private bool tmpFlag;
    /// <summary>
    /// Decoded room snapshot; each display method decodes it again from the RoomAllData pref, so it
    /// reflects whichever packet was stored last.
    /// </summary>
    RoundInfo newRoundInfo;
#endregion

    void Awake()
    {
        // Clears the drag keys that PokerCard writes (IsClick, startIndex, newIndex, oldIndex), so
        // no card selection carries over into this scene.
        PlayerPrefs.DeleteKey("oldIndex");
        PlayerPrefs.DeleteKey("newIndex");
        PlayerPrefs.DeleteKey("IsClick");
        PlayerPrefs.DeleteKey("startIndex");
    }

    void Start()
    {
		// Registers this object with _socket and as the current game instance before SendEnterRoom
		// is called at the end of Start.
		bLoginScene = false;

        _socket.gameManager = this;
		_gameInstance = this;        

        // Only the exact value on unmutes the background music; any other value, including a
        // missing pref, leaves it muted.
        if (GetPrefs("backmusic") == "on")//判断配置文件里面是音乐开还是关
        {
            AudioSource tmpAudioSource = objBackground.GetComponent<AudioSource>();
            tmpAudioSource.mute = false;
        }
        else
        {
            AudioSource tmpAudioSource = objBackground.GetComponent<AudioSource>();
            tmpAudioSource.mute = true;
        }
        // The ChatMsg child's audio is muted whatever the music setting is.
        AudioSource tmpAudioSource2 = gameObject.transform.FindChild("ChatMsg").gameObject.GetComponent<AudioSource>();
        tmpAudioSource2.mute = true;

        // Re-applies the current size in fullscreen and keeps the screen from sleeping while the
        // table is open.
        Screen.SetResolution(Screen.width,Screen.height, true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        audiosource = GetComponent<AudioSource>();//获取AudioSource组件 唱牌的对象
        audiosource.loop = false;//不循环
        audiosource.volume = 1;//控制音量从0到1 音量

		
		string jsonRoomAllData = string.Empty;

        int nCurPlayerRoundState = 0;

        // The snapshot must already be in prefs when the scene starts; a 107 packet later
        // overwrites it through OnReceiveSocket.
        jsonRoomAllData = GetPrefs("RoomAllData");
        newRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(jsonRoomAllData);
        // The first entry in playerList is treated as the creator. If its nickname equals the
        // local one, the state becomes RoomCreated and the close-room button is enabled; otherwise
        // RoomJoined disables it. An empty playerList throws here.
        if (newRoundInfo.playtable.playerList[0].nickName == GetPrefs("NickName"))
        {
            SetPrefs("CurMyCreateState", "RoomCreated");
        }
        else
        {
            SetPrefs("CurMyCreateState", "RoomJoined");
        }
        if (GetPrefs("CurMyCreateState") == "RoomJoined")
        {
            RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = false;
        }
        else if (GetPrefs("CurMyCreateState") == "RoomCreated")
        {
            RoomCloseButton.gameObject.GetComponent<UIButton>().isEnabled = true;
        }
        // The round total and current round are stored as prefs and then shown from those prefs;
        // for example, roundLimit 10 and roundIndex 3 display 10 and 3.
        SetPrefs("RoundCount", newRoundInfo.playtable.roundLimit.ToString());
        SetPrefs("CurRoundNumber", newRoundInfo.playtable.roundIndex.ToString());
        lblAllRoundNumber.text = GetPrefs("RoundCount");
        lblCurRoundNumber.text = GetPrefs("CurRoundNumber");

        CardArrangPanel.gameObject.SetActive(false);

        sprMenuShow.enabled = true;
        sprMenuHide.enabled = false;
        menuPanel.gameObject.SetActive(false);

        sprReady.gameObject.SetActive(false);
        sprPleasePlay.gameObject.SetActive(false);
        sprStartCompareCard.gameObject.SetActive(false);
        sprReadyButton.gameObject.SetActive(false);
        sprWeChatButton.gameObject.SetActive(true);

        sprPlayerOwnCardArrangeComplete = playerPanels[0].transform.Find("CardArrangeComplete").gameObject.GetComponent<UISprite>();
        sprPlayerOwnCardArrange = playerPanels[0].transform.Find("CardArrange").gameObject.GetComponent<UISprite>();
        sprPlayerOwnReadyFinished = playerPanels[0].transform.Find("ReadyFinished").gameObject.GetComponent<UISprite>();

        sprPlayerOwnCardArrangeComplete.gameObject.SetActive(false);
        sprPlayerOwnCardArrange.gameObject.SetActive(false);
        sprPlayerOwnReadyFinished.gameObject.SetActive(false);
        // Lays out every seat, its markers and its icons, and stores ManCount, PeopleCount and
        // RoomNumber for later reads.
        DisplayAllPlayersInfo();

        string strNickName = GetPrefs("NickName");
        // Finds the local player's RoundState by nickname; if no entry matches, it stays 0.
        for (int i = 0; i < newRoundInfo.playtable.playerList.Count; i++)
        {
            if (newRoundInfo.playtable.playerList[i].nickName == strNickName)
            {
                nCurPlayerRoundState = newRoundInfo.playtable.playerList[i].RoundState;
            }
        }
        GameObject objCardPanel = gameObject.transform.Find("CardPanel").gameObject;

        // A RoundState other than 0 or 1 swaps the share button for the ready button and sends
        // SetSocketStat to the components on CardPanel, the same steps a 106 packet takes.
        if (nCurPlayerRoundState != 0 && nCurPlayerRoundState != 1)
        {
            sprReadyButton.gameObject.SetActive(true);
            sprWeChatButton.gameObject.SetActive(false);
            objCardPanel.SendMessage("SetSocketStat");

        }

        // Sent last, after the seats have been drawn from the cached snapshot.
        SendEnterRoom();
    }

    void Update()
    {
        // The flag is cleared before handling, so at most one OnReceiveSocket runs per frame, and
        // it reads whatever ReceiveMsg holds at that moment.
        if (bReceiveSocket)
        {
            bReceiveSocket = false;
            OnReceiveSocket();
        }

        // Checked every frame: whenever getIPAddress returns something other than tmpIpAddress,
        // ForceReconnect is called.
        myIpAddress = getIPAddress();
        if (!myIpAddress.Equals(tmpIpAddress))
        {
            ForceReconnect();
        }
    }
    /// <summary>
    /// Rebuilds every seat from the stored snapshot. The local player goes to panel 0 and each
    /// other player, in playerList order, to the next panel from 1. For example, list [A, B, C]
    /// with local B puts A in panel 1, B in panel 0 and C in panel 2. The creator marker goes to
    /// whoever is first in playerList.
    /// </summary>
    public void DisplayAllPlayersInfo()
    {
        SetPrefs("CurMyRoomState", "In");
        
        string jsonRoomAllData = string.Empty;
        string strNickName = GetPrefs("NickName");
        jsonRoomAllData = GetPrefs("RoomAllData");
        newRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(jsonRoomAllData);
        
        // MaxPlayer is the table's seat count, not the number of people seated; playerList.Count
        // is stored separately as PeopleCount.
        int playerCount = newRoundInfo.playtable.MaxPlayer;
        SetPrefs("ManCount", playerCount.ToString());
        GamePlay_PeopleCount.text = playerCount.ToString();
        SetPrefs("RoomNumber", newRoundInfo.playtable.tableID.ToString());
        GamePlay_RoomNumber.text = GetPrefs("RoomNumber");
        for (int i = 0; i < playerCount; i++)
        {
            // Five- and six-seat tables use the FivePlayerPoints layout and every other size uses
            // FourPlayerPoints; row i gives the x and y of panel i.
            if (playerCount == 5 || playerCount == 6)
            {
                playerPanels[i].transform.localPosition = new Vector3(Common.FivePlayerPoints[i,0], Common.FivePlayerPoints[i, 1], 0);
            }
            else 
            {
                playerPanels[i].transform.localPosition = new Vector3(Common.FourPlayerPoints[i, 0], Common.FourPlayerPoints[i, 1], 0);
            }
            playerPanels[i].SetActive(true);
            
        }

        int tmpCounter = 0;
        SetPrefs("PeopleCount", newRoundInfo.playtable.playerList.Count.ToString());
        //伴随playerPanel显示的相应信息
        roomInfoDlg = RoomInfoPanelObject.GetComponent<RoomInfoDlg>();
        for (int i = 0; i < newRoundInfo.playtable.playerList.Count; i++)
        {
            string tmpNickName = newRoundInfo.playtable.playerList[i].nickName;

            if (tmpNickName == strNickName)
            {
                SetPrefs("UserItem", newRoundInfo.playtable.playerList[i].item.ToString());
                //自己的玩家信息都放在playerPanel[0]
                UILabel lblNameSelf = playerPanels[0].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                UILabel lblScoreSelf = playerPanels[0].transform.Find("Score").gameObject.GetComponent<UILabel>();
                UILabel lblMessageSelf = playerPanels[0].transform.Find("lblMyMessage").gameObject.GetComponent<UILabel>();
                UISprite sprEmoticSelf = playerPanels[0].transform.Find("EmoticSprite").gameObject.GetComponent<UISprite>();
                UISprite sprIsCreater = playerPanels[0].transform.Find("Creater").gameObject.GetComponent<UISprite>();
                UISprite sprResultIsCreater = gameResult_PlayerPanelLists[0].transform.Find("Creater").gameObject.GetComponent<UISprite>();

                // The local player gets the creator marker only when listed first in playerList.
                if (i == 0)
                {
                    sprIsCreater.gameObject.SetActive(true);
                    sprResultIsCreater.gameObject.SetActive(true);
                }
                else
                {
                    sprIsCreater.gameObject.SetActive(false);
                    sprResultIsCreater.gameObject.SetActive(false);
                }

                lblNameSelf.text = strNickName;
                // The score is found by a second nickname search; with duplicate nicknames the
                // last match wins.
                for (int j = 0; j < newRoundInfo.playtable.playerList.Count; j++)
                {
                    if (newRoundInfo.playtable.playerList[j].nickName == strNickName)
                    {
                        lblScoreSelf.text = newRoundInfo.playtable.playerList[j].playerScore.ToString();
                    }
                }
                
                lblMessageSelf.gameObject.SetActive(false);
                sprEmoticSelf.gameObject.SetActive(false);
            }
            else
            {
                //自己以外的的玩家信息都放在playerPanel[1]以下
                tmpCounter++;

                UILabel lblName = playerPanels[tmpCounter].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                UILabel lblScore = playerPanels[tmpCounter].transform.Find("Score").gameObject.GetComponent<UILabel>();
                UILabel lblMessage = playerPanels[tmpCounter].transform.Find("lblMyMessage").gameObject.GetComponent<UILabel>();
                UISprite sprEmotic = playerPanels[tmpCounter].transform.Find("EmoticSprite").gameObject.GetComponent<UISprite>();
                
                lblName.text = tmpNickName;
                for (int j = 0; j < newRoundInfo.playtable.playerList.Count; j++)
                {
                    if (newRoundInfo.playtable.playerList[j].nickName == tmpNickName)
                    {
                        lblScore.text = newRoundInfo.playtable.playerList[j].playerScore.ToString();
                    }
                }
                // When the creator is another player, tmpCounter is 1 at this point, so panel 1 is
                // the same as panel tmpCounter.
                if (i == 0)
                {
                    UISprite sprIsCreater = playerPanels[1].transform.Find("Creater").gameObject.GetComponent<UISprite>();
                    UISprite sprResultIsCreater = gameResult_PlayerPanelLists[1].transform.Find("Creater").gameObject.GetComponent<UISprite>();
                    sprIsCreater.gameObject.SetActive(true);
                    sprResultIsCreater.gameObject.SetActive(true);
                }
                else
                {
                    UISprite sprIsCreater = playerPanels[tmpCounter].transform.Find("Creater").gameObject.GetComponent<UISprite>();
                    UISprite sprResultIsCreater = gameResult_PlayerPanelLists[tmpCounter].transform.Find("Creater").gameObject.GetComponent<UISprite>();
                    sprIsCreater.gameObject.SetActive(false);
                    sprResultIsCreater.gameObject.SetActive(false);
                }

                lblMessage.gameObject.SetActive(false);
                sprEmotic.gameObject.SetActive(false);
            }


            string photonUrl = newRoundInfo.playtable.playerList[i].figureurl; //微信头像路径

            UISprite sprReadyFinished = playerPanels[tmpCounter].transform.Find("ReadyFinished").gameObject.GetComponent<UISprite>();
            
            sprReadyFinished.gameObject.SetActive(false);
            UISprite sprCardArrangeComplete = playerPanels[tmpCounter].transform.Find("CardArrangeComplete").gameObject.GetComponent<UISprite>();
            UISprite sprCardArrange = playerPanels[tmpCounter].transform.Find("CardArrange").gameObject.GetComponent<UISprite>();

            sprCardArrangeComplete.gameObject.SetActive(false);
            sprCardArrange.gameObject.SetActive(false);
        }
        // Hides the panels of empty seats, including those the layout loop above switched on when
        // MaxPlayer exceeds the seated count.
        for (int i = newRoundInfo.playtable.playerList.Count; i < Common.MaxGamePlayerCount; i++)
        {
            playerPanels[i].gameObject.SetActive(false);
        }
        // Ready markers are matched by the name label text written above, starting from panel 1,
        // so this loop does not set the local panel's marker.
        for (int i = 0; i < newRoundInfo.playtable.playerList.Count; i++)
        {
            string tmpNickName = newRoundInfo.playtable.playerList[i].nickName;
            bool isGameReady = false;
            if (newRoundInfo.playtable.playerList[i].isGameReady == true)
            {
                isGameReady = true;
            }

            for (int j = 1; j < Common.MaxGamePlayerCount; j++)
            {
                UILabel tmpNameLabel = playerPanels[j].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                if (tmpNameLabel.text == tmpNickName)
                {
                    UISprite sprReadyFinished = playerPanels[j].transform.Find("ReadyFinished").gameObject.GetComponent<UISprite>();
                    if (isGameReady)
                    {
                        sprReadyFinished.gameObject.SetActive(true);
                    }
                    else
                    {
                        sprReadyFinished.gameObject.SetActive(false);
                    }

                    //如果所有的人都准备好了，那么启动开始算牌的倒数动作
                    if (CheckAllPlayersReady())
                    {
                        // Once CheckAllPlayersReady holds, BackToDaTing is hidden. The check
                        // repeats for each name match but only ever hides the button.
                        BackToDaTing.gameObject.SetActive(false);
                    }
                }
            }
        }
       
            
        // Must come after the loops above, because DisplayIcon uses the roomInfoDlg assigned
        // earlier in this method.
        DisplayIcon();
    }

    /// <summary>
    /// Marks each seated player as still arranging or finished. A layerCardList of exactly 3
    /// entries counts as finished and any other count as arranging. Panels are found by matching
    /// the name label, panel 0 included.
    /// </summary>
    public void DisplayPlayersCardState()
    {
        string jsonRoomAllData = GetPrefs("RoomAllData");
        RoundInfo tmpRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(jsonRoomAllData);

        for (int i = 0; i < tmpRoundInfo.playtable.playerList.Count; i++)
        {
            string tmpNickName = tmpRoundInfo.playtable.playerList[i].nickName;
            bool isCardComplete = false;
            if (tmpRoundInfo.playtable.playerList[i].layerCardList.Count == 3)
            {
                isCardComplete = true;
            }

            for (int j = 0; j < Common.MaxGamePlayerCount; j++)
            {
                UILabel tmpNameLabel = playerPanels[j].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                if (tmpNameLabel.text == tmpNickName)
                {
                    UISprite sprCardArrangeComplete = playerPanels[j].transform.Find("CardArrangeComplete").gameObject.GetComponent<UISprite>();
                    UISprite sprCardArrange = playerPanels[j].transform.Find("CardArrange").gameObject.GetComponent<UISprite>();
                    if (isCardComplete)
                    {
                        sprCardArrange.gameObject.SetActive(false);
                        sprCardArrangeComplete.gameObject.SetActive(true);
                    }
                    else
                    {
                        sprCardArrange.gameObject.SetActive(true);
                        sprCardArrangeComplete.gameObject.SetActive(false);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Builds share content whose title carries the room number and whose text carries the round
    /// count and seat count from prefs, then passes it to ssdk.ShareContent with the WeChat
    /// platform type.
    /// </summary>
    public void TouchWechatButton()
    {
        cn.sharesdk.unity3d.ShareContent tmpContent = new cn.sharesdk.unity3d.ShareContent();
        string title = string.Format("闽南十三水[房号：{0}]", GetPrefs("RoomNumber"));
        tmpContent.SetTitle(title);

        string tmpRound = GetPrefs("RoundCount");
        string tmpCount = GetPrefs("ManCount");

        string text = string.Empty;

        // The game mode is saved as CardGameMode and read back; mode 5 picks the 16-card text and
        // any other mode the standard one.
        SetPrefs("CardGameMode", ((int)newRoundInfo.playtable.gameMode).ToString());
        int cardGameMode = int.Parse(GetPrefs("CardGameMode"));

        if (cardGameMode == 5)
        {
            text = string.Format("16张十三水,{0}局,{1}人,您的好友邀请您进入游戏！", tmpRound, tmpCount);
        }
        else
        {
            text = string.Format("普通十三水,{0}局,{1}人,您的好友邀请您进入游戏！", tmpRound, tmpCount);
        }
        tmpContent.SetText(text);
        tmpContent.SetUrl("http://www.cardroom.example");
        tmpContent.SetImageUrl("http://www.cardroom.example/13card/img/icon.jpg");
        tmpContent.SetShareType((int)cn.sharesdk.unity3d.ContentType.Webpage);
        ssdk.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, tmpContent);
    }

    //UserIcon **********************************
    void DisplayIcon()
    {

        // Picks each avatar using the same seat mapping as DisplayAllPlayersInfo. With a
        // figureurl, the built-in logo is hidden, and the panel's Download2DSprite starts a
        // download only if the texture is active and its url is still empty, so a url once set is
        // not replaced. Without a figureurl, a built-in face sprite indexed by figureRndNum is
        // shown.
        string jsonRoomAllData = string.Empty;
        string strNickName = GetPrefs("NickName");
        jsonRoomAllData = GetPrefs("RoomAllData");
        newRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(jsonRoomAllData);

        UITexture UserTexture;
        //先获取所有玩家的图片
        int tmpCounter = 0;
        for (int i = 0; i < newRoundInfo.playtable.playerList.Count; i++)
        {
            //自己的玩家信息都放在playerPanel[0]
            string tmpNickname = newRoundInfo.playtable.playerList[i].nickName;
            if (tmpNickname == strNickName)
            {
                UserTexture = playerPanels[0].transform.Find("Icon").gameObject.GetComponent<UITexture>();
            }
            else {
                //自己以外的玩家信息都放在playerPanel[1]以下
                tmpCounter++;
                UserTexture = playerPanels[tmpCounter].transform.Find("Icon").gameObject.GetComponent<UITexture>();
            }

            string photonUrl = newRoundInfo.playtable.playerList[i].figureurl; //微信头像路径
            // Loaded once for each player; figureRndNum must be a valid index into this array, or
            // the sprite assignment below throws.
            Sprite[] tmpFaceImage = Resources.LoadAll<Sprite>("Res/New/GamePlay/USER_FACE_IMAGE");

            if (tmpNickname == strNickName)
            {
                GameObject tmpLogoIconObject = playerPanels[0].transform.Find("logo_sprite").gameObject;
                if (!string.IsNullOrEmpty(photonUrl))
                {
                    tmpLogoIconObject.SetActive(false);
                    if (UserTexture.isActiveAndEnabled)
                    {
                        Download2DSprite tmpSprite = UserTexture.transform.GetComponent<Download2DSprite>();
                        if (tmpSprite.url == string.Empty)
                        {
                            tmpSprite.url = photonUrl;
                            tmpSprite.StartDownload();
                        }

                    }

                }
                else
                {
                    tmpLogoIconObject.SetActive(true);
                    // For the local player, the face number goes through the CurPlayerImageNumber
                    // pref, which GameResultDlg also reads for its fallback avatar.
                    for (int j = 0; j < newRoundInfo.playtable.playerList.Count; j++)
                    {
                        if (newRoundInfo.playtable.playerList[j].nickName == GetPrefs("NickName"))
                        {
                            SetPrefs("CurPlayerImageNumber", newRoundInfo.playtable.playerList[j].figureRndNum.ToString());

                            SetPrefs("UserItem", newRoundInfo.playtable.playerList[j].item.ToString());
                        }
                    }

                    int tmpImageNumber = int.Parse(GetPrefs("CurPlayerImageNumber"));
                    tmpLogoIconObject.GetComponent<UI2DSprite>().sprite2D = tmpFaceImage[tmpImageNumber];
                }


            }
            else
            {
                
                UISprite sprBlackIcon = playerPanels[tmpCounter].transform.Find("BlackIcon").gameObject.GetComponent<UISprite>();
                //如果玩家不在充电房，那么玩家停留在大厅，正常情况下显示黑色的头像。直到玩家再次进入房间。才显示他真正的头像。
                if(newRoundInfo.playtable.playerList[i].isRoom == false)
                {
                    sprBlackIcon.gameObject.SetActive(true);
                }
                else
                {

                    sprBlackIcon.gameObject.SetActive(false);

                    GameObject tmpLogoIconObject = playerPanels[tmpCounter].transform.Find("logo_sprite").gameObject;
                    if (!string.IsNullOrEmpty(photonUrl))
                    {
                        tmpLogoIconObject.SetActive(false);
                        if (UserTexture.isActiveAndEnabled)
                        {
                            Download2DSprite tmpSprite = UserTexture.transform.GetComponent<Download2DSprite>();
                            if (tmpSprite.url == string.Empty)
                            {
                                tmpSprite.url = photonUrl;
                                tmpSprite.StartDownload();
                            }

                        }

                    }
                    else
                    {
                        tmpLogoIconObject.SetActive(true);
                        tmpLogoIconObject.GetComponent<UI2DSprite>().sprite2D = tmpFaceImage[newRoundInfo.playtable.playerList[i].figureRndNum];
                    }
                }
               

            }
        }

        // Lets the room-info dialog refresh its own icons after the seat panels are done.
        roomInfoDlg.DisplayIcon();
    }

    /// <summary>
    /// On Receive Network Packet
    /// </summary>
    public override void OnReceiveSocket()
    {
        // Runs from Update once bReceiveSocket is seen. Only reqIDs 107, 106, 116, 109 and 111 are
        // acted on here; any other packet gets only the base handling.
        base.OnReceiveSocket();
        SocketPacket tmpSocketPacket = JsonUnity.JsonUnityDecode<SocketPacket>(ReceiveMsg);

        switch (tmpSocketPacket.reqID)
        {
            case 107:
                // A 107 packet carries a full room snapshot: it replaces RoomAllData, redraws all
                // seats and sends the enter-room request again.
                SetPrefs("RoomAllData", ReceiveMsg);
                DisplayAllPlayersInfo();
                SendEnterRoom();
                break;
            case 106:
                // A 106 packet resets RestoredStatus to False, swaps the share button for the
                // ready button, redraws the seats and notifies CardPanel.
                SetPrefs("RestoredStatus", "False");
                sprReadyButton.gameObject.SetActive(true);
                sprWeChatButton.gameObject.SetActive(false);
                DisplayAllPlayersInfo();
                GameObject objCardPanel = gameObject.transform.Find("CardPanel").gameObject;
                objCardPanel.SendMessage("SetSocketStat");
                break;

            case 116:
                // Voice chat plays through this object's AudioSource, using the PlayVoiceChat
                // coroutine started by name.
                voiceChatAudio = audiosource;
                StartCoroutine("PlayVoiceChat");
                break;

            case 109:
                SceneManager.LoadScene("Main");
                break;
            case 111:
                // A 111 packet hides the seat and info panels whose name label equals reqUser.
                // Only the first PeopleCount panels are checked, and playerInfoPanels needs at
                // least that many entries.
                int tmpPeopleCount = int.Parse(GetPrefs("PeopleCount"));
                for (int i = 0; i < tmpPeopleCount; i++)
                {
                    UILabel tmpNameLabel = playerPanels[i].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                    if (tmpNameLabel.text == tmpSocketPacket.reqUser)
                    {
                        playerPanels[i].SetActive(false);
                    }

                    
                    UILabel tmpNameLabel2 = playerInfoPanels[i].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                    if (tmpNameLabel2.text == tmpSocketPacket.reqUser)
                    {
                        playerInfoPanels[i].SetActive(false);
                    }
                }
				break;
		}

    }

    /// <summary>
    /// 显示菜单
    /// </summary>
    public void TouchMenuShow()
    {
        // Each toggle keeps exactly one of the show and hide sprites enabled, matching whether
        // menuPanel is visible.
        sprMenuShow.enabled = false;
        sprMenuHide.enabled = true;
        menuPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏菜单
    /// </summary>
    public void TouchMenuHide()
    {
        sprMenuShow.enabled = true;
        sprMenuHide.enabled = false;
        menuPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 返回到大厅按钮开关
    /// </summary>
    public void TouchBackToMain()
    {
        // Sends a 111 packet with empty data before leaving the scene.
        SendPacket(111, string.Empty);

        // CurMyRoomState becomes Out only when the creator marker on panel 0 is showing, that is,
        // when the local player is listed first; otherwise the In value set by
        // DisplayAllPlayersInfo stays.
        UISprite sprSelfCreater = playerPanels[0].transform.Find("Creater").gameObject.GetComponent<UISprite>();
        if (sprSelfCreater.isActiveAndEnabled)
        {
            SetPrefs("CurMyRoomState", "Out");
        }

        string strIsConnected = PlayerPrefs.GetString("NetworkConnected", "false");
        // The scene changes right after sending; no reply is waited for.
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Check All PLayer Ready
    /// </summary>
    /// <returns></returns>
    bool CheckAllPlayersReady()
    {
        // The table must be full and the local seat plus every other seat must be ready. For
        // example, ManCount 4 and PeopleCount 4, with ReadyFinished showing on panels 1 to 3 and
        // MyReadyLabel active, gives 3 == 4 - 1, so true. With PeopleCount 3 it returns false at
        // once.
        int tmpMaxGamePlayerCount = int.Parse(GetPrefs("ManCount"));
        int tmpRoomPlayerCount = int.Parse(GetPrefs("PeopleCount"));

        if (tmpMaxGamePlayerCount != tmpRoomPlayerCount)
        {
            return false;
        }

        int tmpReadyPlayerCount = 0;
        for (int j = 1; j < tmpMaxGamePlayerCount; j++)
        {
            // Readiness is read back from whether the ReadyFinished sprites are visible, so the
            // result depends on the marker loop in DisplayAllPlayersInfo having run.
            UISprite sprReadyFinished = playerPanels[j].transform.Find("ReadyFinished").gameObject.GetComponent<UISprite>();
            if (sprReadyFinished.isActiveAndEnabled)
            {
                tmpReadyPlayerCount++;
            }
        }

        if (MyReadyLabel.transform.GetComponent<UISprite>().isActiveAndEnabled && tmpReadyPlayerCount == tmpMaxGamePlayerCount - 1)
        {
            return true;
        }

        return false;
    }



	void SendPacket(int reqID, string reqData)
	{
		// Wraps the id and payload in a SocketPacket and hands it to _socket; TouchBackToMain uses
		// it for its 111 packet.
		SocketPacket tmpPacket = new SocketPacket();
		tmpPacket.reqID = reqID;
		tmpPacket.reqData = reqData;
		_socket.SendData(tmpPacket);
	}

}
