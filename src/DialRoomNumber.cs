/*
 * Works as a keypad that enters a six-digit room number. Each key carries its own numIndex, but
 * the typed digits and their count are static, so presses on all keys build one shared entry. The
 * sixth digit saves the RoomNumber pref, shows the waiting panel, and sends the request after a
 * one-second delay. The entry is then cleared.
 */
using UnityEngine;
using System.Collections;

using poker.Core.Packet;
using Poker.Core.Poker;

public class DialRoomNumber : BaseGame {
	
	public GameObject WaitingPanel;
	
	public int numIndex;
	
	/// <summary>
	/// Static, so it is shared by every key instance. It also keeps its value after the keypad
	/// objects are destroyed.
	/// </summary>
	static int curRoomNumLen = 0;
	static string sRoomNumber = string.Empty;
	
	UIButton btn;
	UILabel  lblRoomNumber;
	SocketPacket roominfo;
	
	// Use this for initialization
	void Start () {
		btn = gameObject.GetComponent<UIButton>();
		btn.onClick.Add (new EventDelegate (this, "TouchNumber"));    
	}
	
	public void TouchNumber(){
		int num          = -1;
		string txtCommad = string.Empty;
		
		// Keys 0 to 9 add a digit and lengthen the entry, 10 clears it and 11 removes the last
		// digit. Any other index changes nothing.
		switch(numIndex){
		case 1:
			num = 1;
			curRoomNumLen++;
			break;
		case 2:
			num = 2;
			curRoomNumLen++;
			break;
		case 3:
			num = 3;
			curRoomNumLen++;
			break;
		case 4:
			num = 4;
			curRoomNumLen++;
			break;
		case 5:
			num = 5;
			curRoomNumLen++;
			break;
		case 6:
			num = 6;
			curRoomNumLen++;
			break;
		case 7:
			num = 7;
			curRoomNumLen++;
			break;
		case 8:
			num = 8;
			curRoomNumLen++;
			break;
		case 9:
			num = 9;
			curRoomNumLen++;
			break;
		case 0:
			num = 0;
			curRoomNumLen++;
			break;
		case 10:
			txtCommad = "Clear";
			break;
		case 11:
			txtCommad = "Remove";
			break;
		default:
			break;
		}
		
		// Clear or Remove on an empty entry returns here.
		if(curRoomNumLen == 0) return;
		
		// For a digit, this is the slot just filled. For Clear or Remove, it is the last filled
		// slot.
		string strRoomNumber = string.Format("RoomNumber{0}", curRoomNumLen);
		
		lblRoomNumber = gameObject.transform.parent.Find(strRoomNumber).gameObject.GetComponent<UILabel>();
		
		if(num != -1){
			lblRoomNumber.text = string.Format("{0}", num);
			sRoomNumber += string.Format("{0}", num);
		}
		else{
			lblRoomNumber.text = string.Empty;
			// For Clear or Remove, num is -1, so "-1" is appended. Both commands discard it: Clear
			// resets the string, and Remove trims by length. For example, "123" becomes "123-1",
			// and Remove with a length of 3→2 cuts it to "12".
			sRoomNumber += string.Format("{0}", num);			
		}
		
		// Reaching six digits sends the number. Remove at six digits takes the other branch and
		// deletes a digit.
		if(curRoomNumLen == 6 && txtCommad != "Remove"){
			SetPrefs("RoomNumber", sRoomNumber);
			SendRoomNumber();
        }
		else if(txtCommad == "Clear"){
			ClearRoomNumber();
		}
		else if(txtCommad == "Remove"){
			RemoveRoomNumber();
		}
	}
	
	void ClearRoomNumber(){
		for(int i=1; i<7; i++){
			string strRoomNumber = string.Format("RoomNumber{0}", i);
			
			lblRoomNumber = gameObject.transform.parent.Find(strRoomNumber).gameObject.GetComponent<UILabel>();
			lblRoomNumber.text = string.Empty;
		}

		sRoomNumber     = string.Empty;
		curRoomNumLen   = 0;
	}
	
	void RemoveRoomNumber(){
		if(curRoomNumLen != 0){
			string strRoomNumber = string.Format("RoomNumber{0}", curRoomNumLen);
			lblRoomNumber = gameObject.transform.parent.Find(strRoomNumber).gameObject.GetComponent<UILabel>();
			lblRoomNumber.text = string.Empty;

            curRoomNumLen--;
            sRoomNumber = sRoomNumber.Substring(0, curRoomNumLen);			
		}
	}
	
	bool SendRoomNumber(){
		WaitingPanel.SetActive(true);
		
		roominfo = new SocketPacket();
		roominfo.reqID   = (int)reqCommands.rq_RoommNumReq;
        roominfo.reqData = sRoomNumber;
        
		//받은 룸넘버로 Login시 생성한 userImageNumber를 Send함.
		if(GetPrefs("CurPlayerImageNumber") == "None"){
			roominfo.reqUser = "0";
		}else{
			roominfo.reqUser = GetPrefs("CurPlayerImageNumber");
		}
		
		StartCoroutine("SeeingRoomNumber");
		return false;
	}
	
		
	/// <summary>
	/// The send waits one second, so the sixth digit stays visible before the entry is cleared.
	/// </summary>
	IEnumerator SeeingRoomNumber(){
		WaitForSeconds ws = new WaitForSeconds(1.0f);
		yield return ws;
		
		_socket.SendData(roominfo);
		
        ClearRoomNumber();
		
		StopCoroutine("SeeingRoomNumber");
	}
}
