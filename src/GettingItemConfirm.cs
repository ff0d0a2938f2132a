/*
 * Confirms a free grant. It adds 20 to the stored "UserItem" count, shows the new total on
 * UserItemLabel and hides its own object.
 */
using UnityEngine;

public class GettingItemConfirm : BaseGame {

    public UILabel UserItemLabel;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ConfirmButton() {
        // int.Parse throws unless the stored text is a whole number.
        int curJewllCount = int.Parse(GetPrefs("UserItem"));
        curJewllCount += 20;
        SetPrefs("UserItem", curJewllCount.ToString());

        UserItemLabel.text = curJewllCount.ToString();

        gameObject.SetActive(false);
    }
}
