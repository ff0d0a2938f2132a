/*
 * Acts as the gate to the shop. With a stored password other than "None" it hides itself and opens
 * ShopPanel, otherwise it stays shown. GotoWeChatPay takes the price and item count from its child
 * labels and calls the Android activity's WXPay method.
 */
using System;
using UnityEngine;


public class ShoppingDlg : BaseGame {

	void Start () {
	}

    public void ShowDlgWithCurState() {
        if (GetPrefs("password") != "None") {
            gameObject.SetActive(false);
            UIPanel tmpPanel = gameObject.transform.parent.Find("ShopPanel").gameObject.GetComponent<UIPanel>();
            tmpPanel.gameObject.SetActive(true);
        } else {
            gameObject.SetActive(true);
        }
    }

    public void GotoWeChatPay() {
        UILabel[] labels = GetComponentsInChildren<UILabel>();
        // The child order returned by GetComponentsInChildren decides which label is the price and
        // which is the count.
        string myMoney = labels[0].text;
        string myItemCount = labels[1].text;
        // The prefs are saved only after the native call returns. If it throws, BuyMoney becomes
        // "0" and BuyJewellCount keeps its old value.
        try {
            WeChatPayAndroid(myMoney);
            SetPrefs("BuyMoney", myMoney);
            SetPrefs("BuyJewellCount", myItemCount);
        } catch(Exception) {
            SetPrefs("BuyMoney", "0");
        }
        
    }

    void WeChatPayAndroid(string money) {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // Calls a method named WXPay on the current Unity activity, so it works only on Android.
        jo.Call("WXPay", money);
    }

    void WeChatPayIos(string money) {
        
    }
}
