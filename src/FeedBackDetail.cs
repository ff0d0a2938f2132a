/*
 * Detail panel: Start caches the sibling MyFeedBackPanel, and BackToFeedBackList shows that list
 * again and hides this panel.
 */
using UnityEngine;

public class FeedBackDetail : BaseGame {

    UIPanel myFeedBackPanel;

	// Use this for initialization
	void Start () {


        myFeedBackPanel = transform.parent.Find("MyFeedBackPanel").gameObject.GetComponent<UIPanel>();
    }

    public void BackToFeedBackList()
    {
        myFeedBackPanel.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
