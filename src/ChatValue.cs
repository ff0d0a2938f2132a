/*
 * Sends a preset chat phrase or an emoticon chosen from a picker item, then shows it on the local
 * player's panel for a fixed time. OnEmotic and OnChat both check and set the shared bWorkingAni
 * flag, so only one display runs at a time. A coroutine clears that flag and hides the display
 * after 2 seconds for an emoticon or 5 seconds for a message. The content goes out over _socket as
 * a chatting request before it is shown. Player1Panel is reached five parent levels up, so the
 * code depends on that hierarchy depth.
 */
using UnityEngine;
using System.Collections;
using poker.Core;
using poker.Core.Packet;

public class ChatValue : BaseGame {
	private UILabel myMessageLabel;
	private UISprite PlayerEmotic;
	private AudioSource audioSource;
	/// <summary>
	/// Set only when the message matches a phrase in Common.SpeakSentances. Otherwise it keeps the
	/// value from an earlier call.
	/// </summary>
	private string soundPath;

	// Use this for initialization
	void Start () 
	{
	}
	
	public void OnEmotic()
	{
		if(bWorkingAni == false){
            bWorkingAni = true;
            
			UISprite ChattingContent = gameObject.GetComponent<UISprite>();			
			// The first four characters of the sprite name are skipped. For a name ending in "3",
			// idx is 2, the local sprite becomes "EE2" and the packet text is "Emotic::3".
			int idx        = int.Parse(ChattingContent.name.Substring(4)) - 1;
			string txtMessage   = "Emotic::" + ChattingContent.name.Substring(4);
			
			SendPacket ((int)reqCommands.rq_ChattingmsgReq, txtMessage);
			
			UIPanel MyInfoPanel = gameObject.transform.parent.parent.parent.parent.parent.Find ("Player1Panel").gameObject.GetComponent<UIPanel>();
			PlayerEmotic = MyInfoPanel.transform.Find("EmoticSprite").gameObject.GetComponent<UISprite>();
			
			PlayerEmotic.spriteName = "EE" + idx;
			EmoticSetState(true);
			
			StartCoroutine("WaitingWatchingEmotic");
		}
	}
	
	public void OnChat()
	{
		if(bWorkingAni == false){
            bWorkingAni = true;
            
			UILabel ChattingContent  = gameObject.GetComponent<UILabel>();
			string msg               = ChattingContent.text;
			
			SendPacket ((int)reqCommands.rq_ChattingmsgReq, msg);
						
			UIPanel MyInfoPanel   = gameObject.transform.parent.parent.parent.parent.parent.Find ("Player1Panel").gameObject.GetComponent<UIPanel>();
			audioSource  = MyInfoPanel.transform.Find("lblMyMessage").gameObject.GetComponent<AudioSource>();
			int index = 0;
			// index is the 1-based position of each phrase. A match on the third phrase gives
			// "Res/sound/talk/chat_3". If phrases repeat, the last match wins.
			foreach(string sentence in Common.SpeakSentances){
				index++;
				if(sentence.Equals(msg)){
					soundPath = "Res/sound/talk/chat_"+index;
				}
			}
			// If no resource exists at the path, the as-cast leaves the clip null. The clip is
			// assigned here but not played.
			audioSource.clip  = Resources.Load(soundPath) as AudioClip;
			audioSource.pitch = 1.0f;
			myMessageLabel = MyInfoPanel.transform.Find("lblMyMessage").gameObject.GetComponent<UILabel>();
			myMessageLabel.text = msg;
			MessageSetState(true); 
			
			StartCoroutine("WaitingWatchingMessage");
		}
	}
	
	void MessageSetState(bool bState)
	{
		// The tweens are touched only when exactly two are present. Resetting them on show
		// restarts the animation from its beginning. In every case the label object is activated
		// or deactivated.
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
	
	void EmoticSetState(bool bState)
	{
		UITweener[] tweens = PlayerEmotic.GetComponents<UITweener>();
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
		
		PlayerEmotic.gameObject.SetActive(bState);
	}
	
	IEnumerator WaitingWatchingMessage()
	{
		yield return new WaitForSeconds(5);
		bWorkingAni = false;
		MessageSetState(false);
		
		StopCoroutine("WaitingWatchingMessage");
	}
	
	IEnumerator WaitingWatchingEmotic()
	{
		yield return new WaitForSeconds(2);
		bWorkingAni = false;
		
		// The emoticon area sits four levels up. Depth -5 is the value
		// ChattingDlg.CloseChattingDlg gives it, so a picker closed while the emoticon was showing
		// is hidden here once the display ends.
		UIPanel EmoticArea = gameObject.transform.parent.parent.parent.parent.Find ("EmoticonArea").GetComponent<UIPanel>();
		if(EmoticArea.depth == -5) EmoticArea.gameObject.SetActive(false);		
		
		EmoticSetState(false);
		StopCoroutine("WaitingWatchingEmotic");
	}

	/// <summary>
	/// Wraps a request id and a string into a SocketPacket and sends it on the shared _socket.
	/// </summary>
	void SendPacket(int reqID, string reqData)
	{    
		SocketPacket sendPacket = new SocketPacket();
		sendPacket.reqID   = reqID;
		sendPacket.reqData = reqData;
		
		_socket.SendData(sendPacket);
	}
}
