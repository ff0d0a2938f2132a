/*
 * A keypad for a six-digit password. Each instance is one button, and its numIndex makes it a
 * digit key (0 to 9), OK (10) or Remove (11). All keys share the static curPassLen, which counts
 * the filled slots, and they write into sibling labels named Password1 to Password6. OK joins the
 * six labels, clears them, and then either stores the result under "password" and sends it as
 * request 119, or shows a failure panel two levels up.
 */
using poker.Core.Packet;
using UnityEngine;

public class DialNum : BaseGame {
	public int numIndex;
    /// <summary>
    /// Being static, this counter is shared by every key instance and keeps its value between
    /// scenes until ClearPassword sets it back to 0.
    /// </summary>
    static int curPassLen = 0;

    UIButton btn;
    UILabel lblPassword;
    UIPanel tmpPanel;

    /// <summary>
    /// This is filled only by an OK press with six slots filled. It is emptied again at the end of
    /// the same touch.
    /// </summary>
    string sPassword = string.Empty;

	void Start() {
        btn = gameObject.GetComponent<UIButton>();

		// The handler is bound by its method name, so renaming TouchNumber silently breaks the
		// click.
		btn.onClick.Add (new EventDelegate(this,"TouchNumber"));
    }

    public void TouchNumber() {
        int difNum = -1;
        string difButton = string.Empty;

        // Digit keys advance curPassLen before any label is written, so the counter already names
        // the slot to fill. The first digit makes it 1 and is written into Password1.
        switch (numIndex) {
            case 1:
                difNum = 1;
                curPassLen++;
                break;
            case 2:
                difNum = 2;
                curPassLen++;
                break;
            case 3:
                difNum = 3;
                curPassLen++;
                break;
            case 4:
                difNum = 4;
                curPassLen++;
                break;
            case 5:
                difNum = 5;
                curPassLen++;
                break;
            case 6:
                difNum = 6;
                curPassLen++;
                break;
            case 7:
                difNum = 7;
                curPassLen++;
                break;
            case 8:
                difNum = 8;
                curPassLen++;
                break;
            case 9:
                difNum = 9;
                curPassLen++;
                break;
            case 0:
                difNum = 0;
                curPassLen++;
                break;
            case 10:
                difButton = "OK";
                break;
            case 11:
                difButton = "Remove";
                break;
        }

        // A seventh digit pushes the count to 7, so this branch is skipped and nothing is shown.
        // The next branch puts the count back to 6, which means extra digits are dropped.
        if (difNum != -1 && curPassLen != 7) {
            string LabelTag = string.Format("Password{0}", curPassLen);
            lblPassword = gameObject.transform.parent.Find(LabelTag).gameObject.GetComponent<UILabel>();
            lblPassword.text = difNum.ToString();
        } else if (curPassLen == 7) {
            curPassLen = 6;
        } else if (difButton == "OK") {
            // OK with fewer than six digits does nothing and keeps what was typed.
            if (curPassLen == 6) {
                for (int i = 1; i < 7; i++) {
                    string LabelTag = string.Format("Password{0}", i);
                    lblPassword = gameObject.transform.parent.Find(LabelTag).gameObject.GetComponent<UILabel>();
                    sPassword += lblPassword.text.ToString();
                }

                // Clearing right after reading leaves the slots empty whichever outcome follows
                // below.
                ClearPassword();
            }
        } else if (difButton == "Remove") {
            // Remove empties the slot the counter points at, then decrements, so it deletes the
            // last digit. At zero it does nothing.
            if (curPassLen != 0) {
                string LabelTag = string.Format("Password{0}", curPassLen);
                lblPassword = gameObject.transform.parent.Find(LabelTag).gameObject.GetComponent<UILabel>();
                lblPassword.text = string.Empty;
                curPassLen--;
            }
        }

        // Only a confirmed OK reaches this block. Six labels of one digit each give length 6. Any
        // other length shows the failure panel.
        if (sPassword != string.Empty) {
            if (sPassword.Length == 6) {
                SetPrefs("password", sPassword);
                SendPacket(119, sPassword);
            } else {
                tmpPanel = gameObject.transform.parent.parent.Find("ShoppingPassFalsePanel").gameObject.GetComponent<UIPanel>();
                tmpPanel.gameObject.SetActive(true);
            }
            // Reset because the OK loop appends with +=, and leftover text would corrupt the next
            // entry.
            sPassword = string.Empty;
        }
    }

    void ClearPassword() {
        for (int i = 1; i < 7; i++) {
            string LabelTag = string.Format("Password{0}", i);
            lblPassword = gameObject.transform.parent.Find(LabelTag).gameObject.GetComponent<UILabel>();
            lblPassword.text = string.Empty;
        }
        curPassLen = 0;
    }

    void SendPacket(int reqID, string reqData) {
        // Wraps the request id and payload in a SocketPacket and sends it over the inherited
        // _socket.
        SocketPacket statisInfo = new SocketPacket();
        statisInfo.reqID = reqID;
        statisInfo.reqData = reqData;

        _socket.SendData(statisInfo);
    }

}
