using UnityEngine;

using poker.Core.Packet;
using Poker.Core.Poker;

/// <summary>
/// Popup shown when there are too few gems to create a room.
/// </summary>
public class CanNotCreate : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
	/// Closes the can not create dlg.
	/// </summary>
	public void CloseCanNotCreateDlg()
	{
		gameObject.SetActive(false);
	}
}
