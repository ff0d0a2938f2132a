/*
 * Builds WeChat share content. ShareGood shares a title, text, link and image straight to a WeChat
 * chat. SharePengyou opens the share editor for WeChat Moments with text, link and image.
 */
using UnityEngine;
using cn.sharesdk.unity3d;

public class ShareDlg : BaseGame {

	// Use this for initialization
	void Start () {
	}

    public void ShareGood() {
        ShareContent content = new ShareContent();
        content.SetTitle("闽南十三水");
        content.SetText("闽南十三水游戏");
        content.SetUrl("http://www.cardgame.example");
        content.SetImageUrl("http://www.cardgame.example/13card/img/icon.jpg");
        content.SetShareType(4);

        // Both methods rely on the inherited ssdk being set before they run.
        ssdk.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, content);
    }

    public void SharePengyou() {
        ShareContent content = new ShareContent();
        content.SetText("闽南十三水");
        content.SetUrl("http://www.cardgame.example");
        content.SetImageUrl("http://www.cardgame.example/13card/img/13card.jpg");
        content.SetShareType(2);

        ssdk.ShowShareContentEditor(PlatformType.WeChatMoments, content);
    }
}
