/*
 * Receives the native payment result code as text from Android or iOS and parses it. On code 0 it
 * adds the stored BuyJewellCount to UserItem, shows the total, and sends request 117 with the
 * stored password and BuyMoney. Any nonzero code changes nothing.
 */
using poker.Core.Packet;
using UnityEngine;

public class PayReturn : BaseGame {

    public UILabel ItemCount;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void CallBackFromAndroid(string errCode) {
        // int.Parse throws if the native side passes text that is not a whole number.
        int iErrCode = int.Parse(errCode);
        processAfterWeChatPay(iErrCode);
    }

    public void CallBackFromIos(string errCode) {
        int iErrCode = int.Parse(errCode);
        processAfterWeChatPay(iErrCode);
    }

    public void processAfterWeChatPay(int iErrCode) {
        if (iErrCode == 0) {
            string curBuyCount = GetPrefs("BuyJewellCount");
            string curHaveCount = GetPrefs("UserItem");
            // For example, buying 10 while holding 5 stores and shows 15.
            int result = int.Parse(curBuyCount) + int.Parse(curHaveCount);

            SetPrefs("UserItem", result.ToString());
            ItemCount.text = result.ToString();

            SocketPacket PaymentPacket = new SocketPacket();
            PaymentPacket.reqID = 117;
            PaymentPacket.reqUser = GetPrefs("password");
            PaymentPacket.reqData = GetPrefs("BuyMoney");

            _socket.SendData(PaymentPacket);
        }
    }
}
