/*
 * Drives the chat dialog: it switches between the text and emoticon pickers, sends typed text, and
 * closes by pushing its panels to negative depths. It shares the bWorkingAni gate with ChatValue,
 * so the tabs do not switch and a new message is not sent while a display is running. A sent
 * message shows on Player1Panel for 2 seconds with the audio clip cleared. CloseChattingDlg leaves
 * the emoticon area active while a display runs, and ChatValue's emoticon coroutine hides it
 * later.
 */
using UnityEngine;
using System.Collections;
using poker.Core;
using poker.Core.Packet;

public class ChattingDlg : BaseGame {
	
	public UIPanel MessageChatPanel;
	public UIPanel EmoticChatPanel;
	public UILabel MessageLabel;
	public UIPanel ChattingPanel;
	
	/// <summary>
	/// Depth Cacheing
	/// </summary>
	public UIPanel ChatArea;
	public UIPanel Scrollview;
	public UIPanel Emotic;
	public UIPanel EmoticScroll;
	
	public int TextIndex;
	public int EmoticIndex;
	
	private UIPanel MyInfoPanel;
	private UILabel myMessageLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	public void Touch_TextChatting()
	{
		if(bWorkingAni == false){
			MessageChatPanel.gameObject.SetActive (true);
			EmoticChatPanel.gameObject.SetActive (false);
		}
	}
	
	public void Touch_EmojiChatting()
	{
		if(bWorkingAni == false){
			MessageChatPanel.gameObject.SetActive (false);
			EmoticChatPanel.gameObject.SetActive (true);
		}
	}
	
	public void Touch_SendMessage()
	{
		if(bWorkingAni == false){
			bWorkingAni = true;
			
			string txtMessage = MessageLabel.text;
			
			// Empty text releases the gate and returns without sending or showing anything.
			if(txtMessage == string.Empty)
			{
				bWorkingAni = false;
				return;
			}
			
			SendPacket ((int)reqCommands.rq_ChattingmsgReq, txtMessage);
			
			// Here Player1Panel is a sibling one level up, not five levels up as in ChatValue.
			MyInfoPanel = gameObject.transform.parent.Find ("Player1Panel").gameObject.GetComponent<UIPanel>();
			myMessageLabel = MyInfoPanel.transform.Find("lblMyMessage").gameObject.GetComponent<UILabel>();
			
			AudioSource audioSource  = MyInfoPanel.transform.Find("lblMyMessage").gameObject.GetComponent<AudioSource>();
			// Clears any preset-phrase clip that ChatValue.OnChat left on the same audio source.
			audioSource.clip  = null;
			
			myMessageLabel.text = txtMessage;
			MessageSetState(true);
			
			StartCoroutine("WaitingWatchingMessage");
		}
	}
	
	void MessageSetState(bool bState)
	{
		UITweener[] tweens = myMessageLabel.GetComponents<UITweener>();
		if( tweens.Length == 2)
		{
			if(bState)
			{
				tweens [0].ResetToBeginning();
				tweens [1].ResetToBeginning();
			}
			
			tweens [0].enabled = bState;
			tweens [1].enabled = bState;
		}
		
		myMessageLabel.gameObject.SetActive(bState);
	}
	
	IEnumerator WaitingWatchingMessage()
	{
		yield return new WaitForSeconds(2);
		bWorkingAni = false;
		MessageSetState(false);
		
		StopCoroutine("WaitingWatchingMessage");
	}
	
	public void CloseChattingDlg()
	{
		// The depths step down from -1 to -5. Emotic's -5 is the marker ChatValue checks before
		// hiding the emoticon area.
		ChattingPanel.depth = -1;
		ChatArea.depth      = -2;
		Scrollview.depth    = -3;
		EmoticScroll.depth  = -4;
		Emotic.depth        = -5;		
		
		if(bWorkingAni == false) Emotic.gameObject.SetActive(false);
	}
	
	void SendPacket(int reqID, string reqData)
	{    
		SocketPacket sendPacket = new SocketPacket();
		sendPacket.reqID   = reqID;
		sendPacket.reqData = reqData;
		
		_socket.SendData(sendPacket);
	}
}
