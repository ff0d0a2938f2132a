/*
 * Settings dialog for sound and logout. Each sound setting has a checked and an unchecked sprite,
 * and Start enables the one matching the "effectmusic" or "backmusic" pref. Tapping the visible
 * sprite stores the opposite value and swaps the pair, and the background-music toggles also start
 * or stop the AudioSource on BackgroundPanel. Logout flags WeChatLogOut, sends request 97, clears
 * the nickname, revokes WeChat authorisation and returns to Login.
 */
using poker.Core.Packet;
using UnityEngine;
using UnityEngine.SceneManagement;
using cn.sharesdk.unity3d;

public class SoundSetupDlg : BaseGame {
    /// <summary>
    /// Only one sprite of each pair is meant to be enabled, and the visible one is the button the
    /// player taps next.
    /// </summary>
    UISprite sprEffectMusicChecked,
          sprEffectMusicUnChecked,
          sprBackMusicChecked,
          sprBackMusicUnChecked;

    void StartBackMusic(string snd) {
        GameObject.Find(snd).GetComponent<AudioSource>().Play();
    }

    void StopBackMusic(string snd) {
        GameObject.Find(snd).GetComponent<AudioSource>().Stop();
    }

	void Start() {
        sprEffectMusicChecked = gameObject.transform.Find("EffectMusic").gameObject.GetComponent<UISprite>();
        sprEffectMusicUnChecked = gameObject.transform.Find("EffectMusicUnchecked").gameObject.GetComponent<UISprite>();

        sprBackMusicChecked = gameObject.transform.Find("BackMusic").gameObject.GetComponent<UISprite>();
        sprBackMusicUnChecked = gameObject.transform.Find("BackMusicUnchecked").gameObject.GetComponent<UISprite>();

        //EffectMusic
        if (GetPrefs("effectmusic") == "on") {
            sprEffectMusicChecked.enabled = true;
            sprEffectMusicUnChecked.enabled = false;
        } else if (GetPrefs("effectmusic") == "off") {
            sprEffectMusicChecked.enabled = false;
            sprEffectMusicUnChecked.enabled = true;
        }

        //BackMusic
        if (GetPrefs("backmusic") == "on") {
            sprBackMusicChecked.enabled = true;
            sprBackMusicUnChecked.enabled = false;
        } else if (GetPrefs("backmusic") == "off") {
            sprBackMusicChecked.enabled = false;
            sprBackMusicUnChecked.enabled = true;
        }
	}

    #region DlgLoginButtonTouch
    public void LogOutButtonTapped() {
        // Login's version check (reply 90) reads "True" here and skips the automatic WeChat login.
        SetPrefs("WeChatLogOut", "True");

        UIPanel tmpPanel = gameObject.GetComponent<UIPanel>();
        // The dialog is hidden before the request is sent.
        tmpPanel.gameObject.SetActive(false);

        SocketPacket packet = new SocketPacket();
        packet.reqID = 97;
        _socket.SendData(packet);

        SetPrefs("NickName", "None");

        //Wechat Login Out
        ssdk.CancelAuthorize(cn.sharesdk.unity3d.PlatformType.WeChat);

        // Loading Login runs its Start again, which calls CallReConnect and rewires the ShareSDK
        // handlers.
        SceneManager.LoadScene("Login");
    }
    #endregion

    #region SoundTouch
    public void TouchEffectMusicChecked() {
        SetPrefs("effectmusic", "off");
        // Tapping the checked sprite means switching the effect off. Effect toggles only store the
        // pref.
        sprEffectMusicChecked.enabled = false;
        sprEffectMusicUnChecked.enabled = true;
    }

    public void TouchEffectMusicUnChecked() {
        SetPrefs("effectmusic", "on");
        sprEffectMusicChecked.enabled = true;
        sprEffectMusicUnChecked.enabled = false;
    }

    public void TouchBackMusicChecked() {
        SetPrefs("backmusic", "off");
        sprBackMusicChecked.enabled = false;
        sprBackMusicUnChecked.enabled = true;

        // Needs an active BackgroundPanel object with an AudioSource in the scene, or this throws.
        StopBackMusic("BackgroundPanel");

    }

    public void TouchBackMusicUnChecked() {
        SetPrefs("backmusic", "on");
        sprBackMusicChecked.enabled = true;
        sprBackMusicUnChecked.enabled = false;

        StartBackMusic("BackgroundPanel");
    }
    #endregion
}
