/*
 * Drives the menu's two sound toggles, effect sound and background music. Each setting is kept in
 * prefs as "on" or "off" and shown by a pair of checked/unchecked sprites. Background music also
 * mutes or unmutes the AudioSource on objBackgroundPanel. Effect sound is only stored; other code
 * reads "effectmusic" when it plays.
 */
using UnityEngine;
using System.Net.Sockets;
using LitJson;
using UnityEngine.UI;
using poker.Core.Packet;
using DG.Tweening;

public class GameMenuDlg : BaseGame {

	/// <summary>
	/// These sprites are found by child name in Start, so the Touch handlers must not run before
	/// Start.
	/// </summary>
	private UISprite sprEffectMusicChecked;
	private UISprite sprEffectMusicUnChecked;
	private UISprite sprBackMusicChecked;
	private UISprite sprBackMusicUnChecked;

    public GameObject objBackgroundPanel;

	void StartBackMusic()
	{
		SetPrefs ("backmusic", "on");

		AudioSource backAudio = objBackgroundPanel.GetComponent<AudioSource>();
		backAudio.mute = false;
	}

	void StopBackMusic()
	{
		SetPrefs ("backmusic", "off");

		AudioSource backAudio = objBackgroundPanel.GetComponent<AudioSource>();
		backAudio.mute = true;
	}

	/// <summary>
	/// Only the pref is written here, which other code reads before it plays an effect sound.
	/// </summary>
	void StartEffectMusic()
	{
		SetPrefs ("effectmusic", "on");

	}

	void StopEffectMusic()
	{
		SetPrefs ("effectmusic", "off");

	}

	// Use this for initialization
	void Start () 
	{
		sprEffectMusicChecked = gameObject.transform.Find ("EffectMusicChecked").gameObject.GetComponent<UISprite>();
		sprEffectMusicUnChecked = gameObject.transform.Find ("EffectMusicUnchecked").gameObject.GetComponent<UISprite>();
		sprBackMusicChecked = gameObject.transform.Find ("BackMusicChecked").gameObject.GetComponent<UISprite>();
		sprBackMusicUnChecked = gameObject.transform.Find ("BackMusicUnchecked").gameObject.GetComponent<UISprite>();

		// If a pref is neither "on" nor "off", neither branch runs and both sprites keep the state
		// set in the scene.
		if (GetPrefs ("effectmusic") == "on")
		{
			sprEffectMusicChecked.enabled = true;
			sprEffectMusicUnChecked.enabled = false;
		}
		else if (GetPrefs ("effectmusic") == "off")
		{
			sprEffectMusicChecked.enabled = false;
			sprEffectMusicUnChecked.enabled = true;
		}
		
		if (GetPrefs ("backmusic") == "on")
		{
			sprBackMusicChecked.enabled = true;
			sprBackMusicUnChecked.enabled = false;
		}
		else if (GetPrefs ("backmusic") == "off")
		{
			sprBackMusicChecked.enabled = false;
			sprBackMusicUnChecked.enabled = true;
		}
	}

	public void TouchEffectMusicChecked()
	{
		SetPrefs ("effectmusic", "off");
		sprEffectMusicChecked.enabled = false;
		sprEffectMusicUnChecked.enabled = true;

		// StopEffectMusic writes the same "off" pref again, so the order of the two writes doesn't
		// matter.
		StopEffectMusic ();
	}

	public void TouchEffectMusicUnChecked()
	{
		SetPrefs ("effectmusic", "on");
		sprEffectMusicChecked.enabled = true;
		sprEffectMusicUnChecked.enabled = false;

		StartEffectMusic();
	}

	public void TouchBackMusicChecked()
	{
		SetPrefs ("backmusic", "off");
		sprBackMusicChecked.enabled = false;
		sprBackMusicUnChecked.enabled = true;

		// Muting happens through StopBackMusic, which also writes the pref again before muting
		// objBackgroundPanel's AudioSource.
		StopBackMusic ();
	}

	public void TouchBackMusicUnChecked()
	{
		SetPrefs ("backmusic", "on");
		sprBackMusicChecked.enabled = true;
		sprBackMusicUnChecked.enabled = false;

		StartBackMusic();
	}
}
