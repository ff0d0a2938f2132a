/*
 * Shows the player's feedback list. ShowDlg activates the panel. OnGUI builds a FeedBackTable
 * prefab child whenever none exists and attaches this panel's SlideBar as its vertical scrollbar.
 * The close methods destroy the table and hide the panel. Because OnGUI rebuilds the table
 * whenever TableObject is null, clearing it lets the next opening create a fresh one.
 */
using UnityEngine;
using poker.Core.Packet;

public class MyFeedBack : BaseGame
{
    UIPanel ReportMainPanel;
    GameObject TableObject;

    UIScrollBar tmpScrollBar;
    // Use this for initialization
    void Start()
    {
        tmpScrollBar = gameObject.transform.Find("SlideBar").gameObject.GetComponent<UIScrollBar>();
    }

    public override void ShowDlg(GameObject go = null)
    {
        // With a target object, only that object is activated; otherwise this component and its
        // own object are enabled.
        if (go != null)
        {
            go.SetActive(true);
        }
        else
        {
            enabled = true;
            gameObject.SetActive(true);
        }
    }


    void OnGUI()
    {
            if (TableObject == null)
            {
                TableObject = AddTablePrefab("FeedBackTable", this.gameObject.transform);
            }
            if (TableObject != null && TableObject.GetComponent<UIScrollView>().verticalScrollBar == null)
            {
                tmpScrollBar.enabled = true;
                TableObject.GetComponent<UIScrollView>().verticalScrollBar = tmpScrollBar;
            }
    }

    public GameObject AddTablePrefab(string prefabName, Transform pTransform = null)
    {
        GameObject go = (GameObject)Resources.Load("Prefabs/" + prefabName);
        GameObject bullet = Instantiate(go);

        if (bullet.name == null)
            bullet.name = "bullet";

        // This overwrites the name set just above, so the instance is always called FeedBackTable.
        bullet.name = "FeedBackTable";

        if (pTransform != null)
            bullet.transform.parent = pTransform;

        bullet.transform.localScale = new Vector3(1f, 1f, 1f);
        bullet.transform.localPosition = go.transform.localPosition;

        bullet.SetActive(true);

        return bullet;
    }

    public void BackToReportMain()
    {
        Destroy(TableObject);

        ReportMainPanel = transform.parent.Find("ReportProblemPanel").gameObject.GetComponent<UIPanel>();
        ReportMainPanel.gameObject.SetActive(true);

        gameObject.SetActive(false);
    }

    public void CloseMyFeedBackList()
    {
        DestroyObject(TableObject);
        TableObject = null;
        tmpScrollBar.value = 0f;
        tmpScrollBar.enabled = false;
        this.gameObject.SetActive(false);
    }
}
