/*
 * Score history dialog. ShowDlg sends a 122 request and shows the panel. OnGUI waits for the
 * LobTableReceived pref to read True, resets it, then builds a ScoreTable prefab child and links
 * it to the SlideBar scrollbar. Main's 122 handler stores LogTableInfo before setting that flag,
 * so the rows find their data when they are enabled. CloseScore destroys the table and disables
 * both the object and the component.
 */
using UnityEngine;
using poker.Core.Packet;

public class ScoreDlg : BaseGame
{
    GameObject TableObject;

    UIScrollBar tmpScrollBar;
    // Use this for initialization
    void Start()
    {
        tmpScrollBar = gameObject.transform.Find("SlideBar").gameObject.GetComponent<UIScrollBar>();
    }

	public override void ShowDlg(GameObject go = null)
	{
       
        // The request is sent before the panel is shown; until a reply arrives the panel has no
        // table.
        SendPacket(122, string.Empty);

          if(go != null)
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
        if (GetPrefs("LobTableReceived") == "True")
        {
            SetPrefs("LobTableReceived", "False");

            // An existing table is reused, so only the first reply after opening builds rows.
            if (TableObject == null)
            {
                TableObject = AddTablePrefab("ScoreTable", this.gameObject.transform);
            }
            if (TableObject != null && TableObject.GetComponent<UIScrollView>().verticalScrollBar == null)
            {
                tmpScrollBar.enabled = true;
                TableObject.GetComponent<UIScrollView>().verticalScrollBar = tmpScrollBar;
            }
        }
    }

    public GameObject AddTablePrefab(string prefabName, Transform pTransform = null)
    {
        GameObject go = (GameObject)Resources.Load("Prefabs/" + prefabName);
        GameObject bullet = Instantiate(go);

        if (bullet.name == null)
            bullet.name = "bullet";

        bullet.name = "ScoreTable";

        if (pTransform != null)
            bullet.transform.parent = pTransform;

        bullet.transform.localScale = new Vector3(1f, 1f, 1f);
        bullet.transform.localPosition = go.transform.localPosition;

        bullet.SetActive(true);

        return bullet;
    }

    public void CloseScore()
    {
        DestroyObject(TableObject);

        tmpScrollBar.value = 0f;
        tmpScrollBar.enabled = false;

        this.gameObject.SetActive(false);
        this.enabled = false;
    }

    void SendPacket(int reqID, string reqData)
    {
        SocketPacket sendPacket = new SocketPacket();
        sendPacket.reqID = reqID;
        sendPacket.reqData = reqData;

        _socket.SendData(sendPacket);
    }
}
