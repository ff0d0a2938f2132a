/*
 * Fills the avatars on the result screen from the stored RoomAllData snapshot when the dialog
 * starts. Panels follow the table screen's mapping: the local player in GameResultPanels[0] and
 * the others in playerList order from index 1. A player with a figureurl gets a download into the
 * Icon texture that starts only once. A player without one gets a built-in face sprite, chosen for
 * the local player by the CurPlayerImageNumber pref stored earlier by the table screen.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

using poker.Core.Packet;


public class GameResultDlg : BaseGame
{
    //PeopleHead
    public GameObject[] GameResultPanels;

	void Start ()
	{
        DisplayIcon();
	}
	
	void Update()
	{
    }


    void DisplayIcon() //UserIcon
    {

        string jsonRoomAllData = string.Empty;
        RoundInfo tmpRoundInfo = null;

        string strNickName = GetPrefs("NickName");
        jsonRoomAllData = GetPrefs("RoomAllData");
        tmpRoundInfo = JsonUnity.JsonUnityDecode<RoundInfo>(jsonRoomAllData);

        UITexture UserTexture;

        int tmpCounter = 0;
        // Every listed player is drawn here whether or not they are in the room; there is no
        // black-icon case as on the table screen.
        for (int i = 0; i < tmpRoundInfo.playtable.playerList.Count; i++)
        {
            //自己的玩家信息都放在playerPanel[0]
            string tmpNickname = tmpRoundInfo.playtable.playerList[i].nickName;
            if (tmpNickname == strNickName)
            {
                UserTexture = GameResultPanels[0].transform.Find("Icon").gameObject.GetComponent<UITexture>();
            }
            else
            {
                //自己以外的玩家信息都放在playerPanel[1]以下
                tmpCounter++;
                UserTexture = GameResultPanels[tmpCounter].transform.Find("Icon").gameObject.GetComponent<UITexture>();
            }

            string photonUrl = tmpRoundInfo.playtable.playerList[i].figureurl; //微信头像路径
            // figureRndNum and the saved face number must be valid indexes into this sprite array,
            // or the assignments below throw.
            Sprite[] tmpFaceImage = Resources.LoadAll<Sprite>("Res/New/GamePlay/USER_FACE_IMAGE");

            if (tmpNickname == strNickName)
            {
                GameObject tmpLogoIconObject = GameResultPanels[0].transform.Find("logo_sprite").gameObject;
                if (!string.IsNullOrEmpty(photonUrl))
                {
                    tmpLogoIconObject.SetActive(false);
                    if (UserTexture.isActiveAndEnabled)
                    {
                        Download2DSprite tmpSprite = UserTexture.transform.GetComponent<Download2DSprite>();
                        // The download starts only while url is empty, so a url already set is
                        // never replaced.
                        if (tmpSprite.url == string.Empty)
                        {
                            tmpSprite.url = photonUrl;
                            tmpSprite.StartDownload();
                        }

                    }

                }
                else
                {
                    tmpLogoIconObject.SetActive(true);
                    // Requires CurPlayerImageNumber to have been saved as an integer; int.Parse
                    // throws otherwise.
                    int tmpImageNumber = int.Parse(GetPrefs("CurPlayerImageNumber"));
                    tmpLogoIconObject.GetComponent<UI2DSprite>().sprite2D = tmpFaceImage[tmpImageNumber];
                }

            }
            else
            {
                // Other players' panels advance with tmpCounter, so the order here matches the
                // order the Icon texture was chosen in above.
                GameObject tmpLogoIconObject = GameResultPanels[tmpCounter].transform.Find("logo_sprite").gameObject;
                if (!string.IsNullOrEmpty(photonUrl))
                {
                    tmpLogoIconObject.SetActive(false);
                    if (UserTexture.isActiveAndEnabled)
                    {
                        Download2DSprite tmpSprite = UserTexture.transform.GetComponent<Download2DSprite>();
                        if (tmpSprite.url == string.Empty)
                        {
                            tmpSprite.url = photonUrl;
                            tmpSprite.StartDownload();
                        }

                    }

                }
                else
                {
                    tmpLogoIconObject.SetActive(true);
                    tmpLogoIconObject.GetComponent<UI2DSprite>().sprite2D = tmpFaceImage[tmpRoundInfo.playtable.playerList[i].figureRndNum];

                }
               
            }

        }
    }
}
