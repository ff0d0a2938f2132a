/*
 * Empties the six room-number digit labels. This happens on start for the panel named
 * ConnectRoomPanel, and when the panel named RoomNumberFailedPanel is closed, on its sibling
 * ConnectRoomPanel. The same script serves both panels, and the object's name chooses the
 * behaviour.
 */
using UnityEngine;

using poker.Core.Packet;
using Poker.Core.Poker;

public class ConnectRoomDlg : BaseGame {
	UILabel   lblRoomNumber;

	// Use this for initialization
	void Start () {
		ClearRoomNumber();
	}
	
	void ClearRoomNumber(){
		if(name == "ConnectRoomPanel"){
			// i runs from 1 to 6, matching labels RoomNumber1 to RoomNumber6.
			for(int i=1; i<7; i++){
				string strRoomNumber = string.Format("RoomNumber{0}", i);
				lblRoomNumber = transform.Find(strRoomNumber).gameObject.GetComponent<UILabel>();
				lblRoomNumber.text = string.Empty;
			}
		}
	}

	public void CloseConnectDlg()
	{
		gameObject.SetActive(false);
		
		if(name == "RoomNumberFailedPanel"){
			for(int i=1; i<7; i++){
				string strRoomNumber = string.Format("RoomNumber{0}", i);
                lblRoomNumber = transform.parent.Find("ConnectRoomPanel").Find(strRoomNumber).gameObject.GetComponent<UILabel>();
				lblRoomNumber.text = string.Empty;
			}
		}
	}
}
