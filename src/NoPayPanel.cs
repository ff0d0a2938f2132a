/*
 * Hides this panel and shows confirmGettingPanel in its place when its button is pressed.
 */
using UnityEngine;

public class NoPayPanel : BaseGame {

    public GameObject confirmGettingPanel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void GettingItemButton() {
        confirmGettingPanel.SetActive(true);
        gameObject.SetActive(false);
    }
}
