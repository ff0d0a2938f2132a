/*
 * Fills the room info dialog from the RoomAllData JSON pref. The local player, matched by
 * nickname, goes to panel 0, and the other players fill panels from 1 upward in list order. Each
 * player's name, id and join IP are shown. Icons come either from a one-time URL download into the
 * texture or from a built-in face sprite chosen by number. Players whose isRoom flag is false get
 * the black icon instead. Panels past the player count are hidden at the end.
 */
using UnityEngine;

using poker.Core.Packet;
using Poker.Core.Poker;

public class RoomInfoDlg : BaseGame {
    public UIPanel[] roomInfo_PlayersPanel;

    public UILabel   lblRoomNumber;


    void Start() {
        DisplayIcon();
    }

    public void DisplayIcon(){
        string CurrentRoundInfo = string.Empty;
        RoundInfo roundinfo     = null;

        // Shows the RoomNumber pref that DialRoomNumber saves when six digits are entered.
        lblRoomNumber.text = GetPrefs("RoomNumber");

        Download2DSprite download2DSprite;
        string strMyNickname = GetPrefs("NickName");
        UITexture icon = null;

        CurrentRoundInfo = GetPrefs("RoomAllData");
        roundinfo = JsonUnity.JsonUnityDecode<RoundInfo>(CurrentRoundInfo);

        int count = 0;

        // All six panels are made active first, so panels hidden by an earlier call come back
        // before the trailing ones are hidden again below.
        roomInfo_PlayersPanel[0].gameObject.SetActive(true);
        roomInfo_PlayersPanel[1].gameObject.SetActive(true);
        roomInfo_PlayersPanel[2].gameObject.SetActive(true);
        roomInfo_PlayersPanel[3].gameObject.SetActive(true);
        roomInfo_PlayersPanel[4].gameObject.SetActive(true);
        roomInfo_PlayersPanel[5].gameObject.SetActive(true);

        for(int i=0; i<roundinfo.playtable.playerList.Count; i++){
            string strNickname = roundinfo.playtable.playerList[i].nickName;
            UILabel uilblNickname1;
            UILabel uilblID1;
            UILabel uilblIP1;

            string lblNickname = roundinfo.playtable.playerList[i].nickName;
            string lblID = roundinfo.playtable.playerList[i].playerId.ToString();
            string lblIP = roundinfo.playtable.playerList[i].joinIP;

            // Players are matched by nickname alone. Any player whose nickname equals the stored
            // one writes to panel 0.
            if(strNickname == strMyNickname){
                icon = roomInfo_PlayersPanel[0].transform.Find("Icon").gameObject.GetComponent<UITexture>();
                uilblNickname1 = roomInfo_PlayersPanel[0].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                uilblID1 = roomInfo_PlayersPanel[0].transform.Find("ID").gameObject.GetComponent<UILabel>();
                uilblIP1 = roomInfo_PlayersPanel[0].transform.Find("IP").gameObject.GetComponent<UILabel>();
                uilblNickname1.text = lblNickname;
                uilblID1.text = lblID;
                uilblIP1.text = lblIP;
            }else{
                // count is raised before use, so the first other player lands on panel 1.
                count++;
                icon = roomInfo_PlayersPanel[count].transform.Find("Icon").gameObject.GetComponent<UITexture>();
                uilblNickname1 = roomInfo_PlayersPanel[count].transform.Find("UserName").gameObject.GetComponent<UILabel>();
                uilblID1 = roomInfo_PlayersPanel[count].transform.Find("ID").gameObject.GetComponent<UILabel>();
                uilblIP1 = roomInfo_PlayersPanel[count].transform.Find("IP").gameObject.GetComponent<UILabel>();
                uilblNickname1.text = lblNickname;
                uilblID1.text = lblID;
                uilblIP1.text = lblIP;
            }

            string strIconUrl                = roundinfo.playtable.playerList[i].figureurl;

            // The face sprites are loaded again for every player in the loop.
            Sprite[] userSprites = Resources.LoadAll<Sprite>("Res/New/GamePlay/USER_FACE_IMAGE");

            if(strNickname == strMyNickname){
                GameObject UserIcon = roomInfo_PlayersPanel[0].transform.Find("logo_sprite").gameObject;

                if(!string.IsNullOrEmpty(strIconUrl)){
                    UserIcon.SetActive(false);
                    // A download starts only on an active, enabled texture whose url is still
                    // empty. A texture that already has a url is not downloaded again on later
                    // calls.
                    if(icon.isActiveAndEnabled){
                        download2DSprite = icon.transform.GetComponent<Download2DSprite>();

                        if(download2DSprite.url == string.Empty){
                            download2DSprite.url = strIconUrl;
                            download2DSprite.width = 35;
                            download2DSprite.height = 35;
                            download2DSprite.StartDownload();
                        }
                    }
                }else{
                    UserIcon.SetActive(true);
                    // The local fallback uses the CurPlayerImageNumber pref as the sprite index.
                    // Other players use figureRndNum from the room data.
                    int imageNum = int.Parse(GetPrefs("CurPlayerImageNumber"));
                    UserIcon.GetComponent<UI2DSprite>().sprite2D = userSprites[imageNum];
                }
            }else{
                UISprite closeSprite = roomInfo_PlayersPanel[count].transform.Find("BlackIcon").gameObject.GetComponent<UISprite>();

                // When isRoom is false, only the black icon is shown. The face and texture are
                // left as they were.
                if(!roundinfo.playtable.playerList[i].isRoom){
                    closeSprite.gameObject.SetActive(true);
                }else{
                    closeSprite.gameObject.SetActive(false);
                    GameObject UserIcon = roomInfo_PlayersPanel[count].transform.Find("logo_sprite").gameObject;

                    if(!string.IsNullOrEmpty(strIconUrl)){
                        UserIcon.SetActive(false);
                        if(icon.isActiveAndEnabled){
                            download2DSprite = icon.transform.GetComponent<Download2DSprite>();

                            if(download2DSprite.url == string.Empty){
                                download2DSprite.url = strIconUrl;
                                download2DSprite.width = 35;
                                download2DSprite.height = 35;
                                download2DSprite.StartDownload();
                            }
                        }
                    }else{
                        UserIcon.SetActive(true);
                        UserIcon.GetComponent<UI2DSprite>().sprite2D = userSprites[roundinfo.playtable.playerList[i].figureRndNum];
                    }
                }
            }
        }
        // Hides the panels from the player count up to Common.MaxGamePlayerCount - 1. With four
        // players, panels 4 and higher are hidden.
        for(int i=roundinfo.playtable.playerList.Count; i<Common.MaxGamePlayerCount; i++){
			roomInfo_PlayersPanel[i].gameObject.SetActive(false);
		}
    }
}
