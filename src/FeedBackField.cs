/*
 * Fills a feedback list with rows each time this object is enabled. Each row is a prefab loaded
 * from Resources and parented here. Each row is given fixed title, content and status text, and
 * its FeedBackDetail button is wired to call GotoFeedBackDetail. That handler destroys this list
 * object, hides MyFeedBackPanel and shows FeedBackDetailPanel, both found two levels up.
 */
using UnityEngine;
using poker.Core.Packet;

public class FeedBackField : MonoBehaviour {

    UIPanel FeedBackDetailPanel;
    UIPanel FeedBackListPanel;

    // Use this for initialization
    void Start () {
	
	}
	
	void OnEnable () {

        // The row count is fixed at eight, and rows from an earlier enable are not cleared here,
        // so they remain until this object is destroyed.
        for (int i = 0; i < 8; i++)
        {
            AddPrefabsForReport("MyFeedBackSprite", i, this.gameObject.transform);
        }
    }

    public GameObject AddPrefabsForReport(string prefabName, int rowIndex, Transform pTransform = null)
    {
        GameObject go = (GameObject)Resources.Load("Prefabs/" + prefabName);
        GameObject bullet = Instantiate(go);

        if (bullet.name == null)
            bullet.name = "bullet";

        if (pTransform != null)
            bullet.transform.parent = pTransform;

        // Setting transform.parent keeps the world transform, so scale and local position are
        // reset to the prefab's values after reparenting.
        bullet.transform.localScale = new Vector3(1f, 1f, 1f);
        bullet.transform.localPosition = go.transform.localPosition;

        DisplayValues(bullet, rowIndex);
        bullet.SetActive(true);
        
        GameObject FeedBackDetailButton = bullet.transform.Find("FeedBackDetail").gameObject;
        SetFeedBackButtonEvent(FeedBackDetailButton, "GotoFeedBackDetail", null, null);

        return bullet;
    }

    /// <summary>
    /// Adds an NGUI onClick delegate that calls methodName on targete, or on this component when
    /// targete is null, and skips objects without a UIButton. paramList entries overwrite the
    /// delegate's parameters by index, so paramList must not be longer than the target method's
    /// parameter list.
    /// </summary>
    public void SetFeedBackButtonEvent(GameObject curObject, string methodName, MonoBehaviour targete = null, EventDelegate.Parameter[] paramList = null)
    {
        UIButton curButton = curObject.GetComponent<UIButton>();
        if (curButton == null)
            return;
        EventDelegate eventMethod;
        if (targete == null)
            eventMethod = new EventDelegate(this, methodName);
        else
            eventMethod = new EventDelegate(targete, methodName);

        if (paramList != null)
        {
            for (int i = 0; i < paramList.Length; i++)
            {
                eventMethod.parameters[i] = paramList[i];
            }
        }
        EventDelegate.Add(curButton.onClick, eventMethod);
    }


    void DisplayValues(GameObject bullet, int rowIndex)
    {
        UILabel Title = bullet.transform.Find("Title").gameObject.GetComponent<UILabel>();
        UILabel Content = bullet.transform.Find("Content").gameObject.GetComponent<UILabel>();
        UILabel Status = bullet.transform.Find("Status").gameObject.GetComponent<UILabel>();
        
        Title.text = "我的提问";
        Content.text = "回复内容";

        Status.text = "未状态";  //메시지가 없으면 default값이 보금
    }

    void GotoFeedBackDetail()
    {
        // Destroy takes effect at the end of the frame, so transform.parent is still usable in the
        // lookups below.
        Destroy(this.gameObject);

        FeedBackListPanel = transform.parent.parent.Find("MyFeedBackPanel").gameObject.GetComponent<UIPanel>();
        FeedBackListPanel.gameObject.SetActive(false);

        FeedBackDetailPanel = transform.parent.parent.Find("FeedBackDetailPanel").gameObject.GetComponent<UIPanel>();
        FeedBackDetailPanel.gameObject.SetActive(true);
    }

}
