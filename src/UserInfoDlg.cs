/*
 * A profile dialog. Start fills the name, ID and IP labels from prefs, skipping any that read
 * "None", then decodes the saved user info. On phones it shows the WeChat head image from
 * headimgurl. When that is empty, it shows a random built-in face instead, chosen once and kept in
 * CurPlayerImageNumber.
 */
using poker.Core.Packet;
using UnityEngine;
using System;

public class UserInfoDlg : BaseGame {
    string strUserName;
    string strUserID;
    string strUserIP;

    UILabel lblUserName;
    UILabel lblUserID;
    UILabel lblUserIP;

    public UI2DSprite UserTempIcon;

    public UITexture UserWeChatIcon;

    public UILabel testlbl;

	void Start() {
        lblUserName = gameObject.transform.Find("UserName").gameObject.GetComponent<UILabel>();
        lblUserID = gameObject.transform.Find("UserID").gameObject.GetComponent<UILabel>();
        lblUserIP = gameObject.transform.Find("UserIP").gameObject.GetComponent<UILabel>();

        strUserName = GetPrefs("NickName");
        strUserID = GetPrefs("UserID");
        strUserIP = GetPrefs("MyIP");

        // "None" is the pref marker for a missing value, so such labels keep their authored text.
        if (strUserName != "None") {
            lblUserName.text = strUserName;
        }

        if (strUserID != "None") {
            lblUserID.text = strUserID;
        }

        if (strUserIP != "None") {
            lblUserIP.text = strUserIP;
        }

        WechatInfo wInfo = JsonUnity.JsonUnityDecode<WechatInfo>(LoadUserInfo());

        // Editors and desktop builds skip the avatar logic and keep the authored icons.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            if (!string.IsNullOrEmpty(wInfo.headimgurl.ToString())) {

                SetPrefs("MyAccountImageUrl", wInfo.headimgurl.ToString());

                UserTempIcon.gameObject.SetActive(false);
                Download2DSprite _2dspr = UserWeChatIcon.transform.GetComponent<Download2DSprite>();
                // The download starts only while url is still empty, so reopening the dialog
                // doesn't fetch the image again.
                if (_2dspr.url == string.Empty) {
                    _2dspr.url = wInfo.headimgurl.ToString();
                    _2dspr.StartDownload();
                }
            } else {
                SetPrefs("MyAccountImageUrl", "None");

                if (GetPrefs("CurPlayerImageNumber") == "None") {
                    // Random.Range with int bounds excludes the maximum, giving 0 to 198. The
                    // number is stored so the same face returns each time.
                    SetPrefs("CurPlayerImageNumber", UnityEngine.Random.Range(0, 199).ToString());
                }

                UserTempIcon.gameObject.SetActive(true);

                Sprite[] userSprites = Resources.LoadAll<Sprite>("Res/New/GamePlay/USER_FACE_IMAGE");
                // The folder must hold more sprites than the stored index, so up to 199, or the
                // lookup throws.
                UserTempIcon.GetComponent<UI2DSprite>().sprite2D = userSprites[int.Parse(GetPrefs("CurPlayerImageNumber"))];
            }
        }
    }
}
