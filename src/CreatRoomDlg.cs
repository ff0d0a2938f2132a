/*
 * Builds and sends a new-room request from the prefs that the mode, player and round toggles
 * wrote. If the UserItem count is below the cost shown in the label, it opens CanNotCreatePanel
 * and stops. Added suits are collected next. A six-player room needs a sub suit, or an alert opens
 * and nothing is sent. Every int.Parse here throws if its pref or the label text is not a number.
 */
using UnityEngine;

using poker.Core.Packet;
using Poker.Core.Poker;

public class CreatRoomDlg : BaseGame {
	public UILabel ItemCountLabel;
	public UILabel MyItemCount;

	// Use this for initialization
	void Start () {
	
	}
	
	public void ShowGamePlayScene()
	{
		
		int myCount = int.Parse(GetPrefs("UserItem"));
		int itemCount = int.Parse(ItemCountLabel.text);
		
		if(myCount < itemCount){
			UIPanel CanNotCreatePanel = gameObject.transform.parent.Find("CanNotCreatePanel").gameObject.GetComponent<UIPanel>();
			CanNotCreatePanel.gameObject.SetActive(true);
			
			return;
		}
		
		NewRoomInfo roominfo = new NewRoomInfo();
		roominfo.reqID       = (int)reqCommands.rq_NewRoomInfo;
		roominfo.reqData     = string.Empty;
		
		int gameMode  = int.Parse(GetPrefs("CardGameMode"));
		int playerCount = int.Parse(GetPrefs("ManCount"));

		int mainSuit = int.Parse(GetPrefs("AddMainSuit"));


		// A main suit is added in mode 5 or with five or six players. Mode 0 with 2 players adds
		// none.
		if(gameMode == 5 || playerCount >= 5){
			roominfo.addSuitList.Add((CardSuit)mainSuit);
		}
		
		if(playerCount == 6){
			int subSuit = int.Parse(GetPrefs("AddSubSuit"));
			if( subSuit == -1){
				GameObject alertPanel = gameObject.transform.parent.Find("AlertSixPlayerSuit").gameObject; 
				alertPanel.SetActive(true);
				return;
			}else{
				roominfo.addSuitList.Add((CardSuit)subSuit);
			}
		}
		
		roominfo.peopleCount = int.Parse(GetPrefs("ManCount"));
		roominfo.RoundCount  = int.Parse(GetPrefs("RoundCount"));

		if(gameMode == 5){
			roominfo.gameMode = (Poker.Core.Common.CardGameMode)gameMode;
		}else{
			// Outside mode 5, the mode is derived from the player count: 2 players gives 0 and 6
			// gives 4. For example, 5 players gives 3, the same value ButtonFiveSix stores.
			roominfo.gameMode    = (Poker.Core.Common.CardGameMode)(playerCount - 2);//0,1,2,3,4
		}
		
		// Login시 생성한 랜덤 유저이미지 번호값을 보낸다.
		string strUserImageNumber = GetPrefs("CurPlayerImageNumber");
		// The random figure number is sent only when there is no account image URL and a number
		// was stored.
		if(GetPrefs("MyAccountImageUrl") == "None" && strUserImageNumber != "None")
			roominfo.figureRndNum = int.Parse(strUserImageNumber);

		_socket.SendData(roominfo);
	}
}
