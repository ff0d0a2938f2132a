/*
 * Closing this dialog reopens the sibling ShopPanel and hides the dialog itself.
 */
using UnityEngine;

public class PasswordCorrectDlg : BaseGame {

	// Use this for initialization
	void Start () {
	}

    public void TouchClose() {
        UIPanel tmpPanel = gameObject.transform.parent.Find("ShopPanel").gameObject.GetComponent<UIPanel>();
        tmpPanel.gameObject.SetActive(true);

        gameObject.SetActive(false);
    }
}
