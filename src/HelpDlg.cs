using UnityEngine;

/// <summary>
/// Dialog with no behavior beyond what BaseGame provides.
/// </summary>
public class HelpDlg : BaseGame {

	// Use this for initialization
	void Start () {
	
	}

}
