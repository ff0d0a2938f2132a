/*
 * Builds one ScoreSprite row per played table when enabled, using the LogTableInfo JSON from prefs
 * decoded as PlayLogTableInfo. Each row shows a 1-based index, the table ID, the start time and up
 * to four player names and scores; label slots beyond the player count are hidden. OnEnable fills
 * logTableInfos and DisplayValues reads it, so rows can only be added after an enable.
 */
using UnityEngine;
using poker.Core.Packet;
using System.Collections.Generic;

public class ScoreField : BaseGame {

    PlayLogTableInfo logTableInfos;
    // Use this for initialization
    void Start () {
	
	}
	
	void OnEnable () {

        // Expects the JSON stored by the 122 reply. The number of rows equals
        // playlogtableList.Count, so an empty list adds none.
        string jsonLogTableInfo = GetPrefs("LogTableInfo");

        logTableInfos = JsonUnity.JsonUnityDecode<PlayLogTableInfo>(jsonLogTableInfo);
        for (int i = 0; i < logTableInfos.playlogtableList.Count; i++)
        {
            AddPrefabsForReport("ScoreSprite", i, this.gameObject.transform);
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

        // Reparenting keeps the world transform, so scale and local position are reset to the
        // prefab's values.
        bullet.transform.localScale = new Vector3(1f, 1f, 1f);
        bullet.transform.localPosition = go.transform.localPosition;

        DisplayValues(bullet, rowIndex);
        bullet.SetActive(true);

        return bullet;
    }

    void DisplayValues(GameObject bullet, int rowIndex)
    {
        List<UILabel> NameLabelList = new List<UILabel>();
        List<UILabel> ScoreLabelList = new List<UILabel>();

        // Each row prefab must have children named RoomIndex, RoomNumber, DateTime, Name1 to Name4
        // and Score1 to Score4, because a failed Find throws on .gameObject.
        UILabel temp_room_index = bullet.transform.Find("RoomIndex").gameObject.GetComponent<UILabel>();
        UILabel temp_room_number = bullet.transform.Find("RoomNumber").gameObject.GetComponent<UILabel>();
        UILabel temp_room_date = bullet.transform.Find("DateTime").gameObject.GetComponent<UILabel>();

        UILabel temp_name_1 = bullet.transform.Find("Name1").gameObject.GetComponent<UILabel>();
        UILabel temp_name_2 = bullet.transform.Find("Name2").gameObject.GetComponent<UILabel>();
        UILabel temp_name_3 = bullet.transform.Find("Name3").gameObject.GetComponent<UILabel>();
        UILabel temp_name_4 = bullet.transform.Find("Name4").gameObject.GetComponent<UILabel>();

        UILabel temp_score_1 = bullet.transform.Find("Score1").gameObject.GetComponent<UILabel>();
        UILabel temp_score_2 = bullet.transform.Find("Score2").gameObject.GetComponent<UILabel>();
        UILabel temp_score_3 = bullet.transform.Find("Score3").gameObject.GetComponent<UILabel>();
        UILabel temp_score_4 = bullet.transform.Find("Score4").gameObject.GetComponent<UILabel>();

        NameLabelList.Add(temp_name_1);
        NameLabelList.Add(temp_name_2);
        NameLabelList.Add(temp_name_3);
        NameLabelList.Add(temp_name_4);

        ScoreLabelList.Add(temp_score_1);
        ScoreLabelList.Add(temp_score_2);
        ScoreLabelList.Add(temp_score_3);
        ScoreLabelList.Add(temp_score_4);

        string tmpRoomNumber = logTableInfos.playlogtableList[rowIndex].tableID.ToString();
        System.DateTime tempDate = logTableInfos.playlogtableList[rowIndex].StartDate;

        // rowIndex starts at 0, so the first table is shown as 1.
        temp_room_index.text = (rowIndex + 1).ToString();
        temp_room_number.text = tmpRoomNumber + "号房间";
        temp_room_date.text = "对战时间 : " + tempDate.ToString();

        // Stops at the shorter of the player list and the four label slots, so a table with more
        // than four players shows only the first four.
        for (int i=0; i<logTableInfos.playlogtableList[rowIndex].playerList.Count && i < NameLabelList.Count; i++)
        {
            NameLabelList[i].text = logTableInfos.playlogtableList[rowIndex].playerList[i].playerNickName;
            ScoreLabelList[i].text = logTableInfos.playlogtableList[rowIndex].playerList[i].playerScore.ToString();
        } 

        // Hides the unused slots. For example, with 3 players only Name4 and Score4 at index 3 are
        // hidden; with 4 or more players the loop does nothing.
        for (int i= logTableInfos.playlogtableList[rowIndex].playerList.Count; i< 4; i++)
        {
            NameLabelList[i].gameObject.SetActive(false);
            ScoreLabelList[i].gameObject.SetActive(false);
        }


    }
}
