using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Push-to-talk. Pressing starts recording, and releasing uploads the recording for the current
/// table.
/// </summary>
public class MicRec : BaseGame
{
    public GameObject m_PauseButton;
    public GameObject volumnObject;

    AudioSource audioSource;

    string inputDevice = string.Empty;
    int audioPos = 0;

    const string localFileName = "voice";

    VoiceChatClient voiceSocket;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_PauseButton).onPress = ButtonPress;
        // Needs at least one microphone. The first device is always used.
        inputDevice = Microphone.devices[0].ToString();
        audioPos = 0;
    }

    private void ButtonPress(GameObject sender, bool state)
    {
        if (state)
        {
            StartMicrophone();
            // No clip means the microphone did not start, so no volume is shown.
            volumnObject.SetActive(audioSource.clip != null);
        }
        else 
        {
            StopMicrophone();
            volumnObject.SetActive(false);
        }
    }
	
	public void StartMicrophone()
	{
        try
        {
            // A non-looping 100-second buffer at 44100 Hz, so speech past 100 seconds is not kept.
            audioSource.clip = Microphone.Start(inputDevice, false, 100, 44100);
            // Waits until the microphone delivers its first sample so playback does not start on
            // an empty clip, but no longer than one second, so a silent or failing device does not
            // freeze the game.
            DateTime waitEnd = DateTime.Now.AddSeconds(1);
            while (Microphone.GetPosition(inputDevice) <= 0 && DateTime.Now < waitEnd) { }
            audioSource.Play();
        }
        catch (Exception)
        { }
        
	}

    public void StopMicrophone()
    {
        try
        {
            StartCoroutine("SendAudio");
        }
        catch (Exception)
        { }
    }

    private IEnumerator SendAudio()
    {
        // Recording runs one more second after release so the end of the speech is kept.
        yield return new WaitForSeconds(1.0f);
        audioSource.Stop();
        // The position is read before End because it marks how many samples were recorded.
        // WavUtility writes only up to it.
        audioPos = Microphone.GetPosition(inputDevice);
        Microphone.End(inputDevice);
        // Nothing was recorded if the microphone did not start, so nothing is saved or sent.
        if (audioSource.clip == null)
            yield break;
        string fileFullName = string.Format("{0}/{1}.wav", Application.persistentDataPath, localFileName);

        if (File.Exists(fileFullName))
            File.Delete(fileFullName);

        WavUtility.FromAudioClip(audioSource.clip, fileFullName, audioPos, true); 

        // RoomNumber must be numeric. int.Parse throws otherwise, including on the "None" default.
        int tabelID = int.Parse(GetPrefs("RoomNumber"));

        string serverip = PlayerPrefs.GetString("ServerIP",string.Empty);
        voiceSocket = new VoiceChatClient(serverip);
        
        voiceSocket.ConnectServer();
        voiceSocket.SendVoice(tabelID, fileFullName);
        audioSource.clip = null;
        StopCoroutine("SendAudio");
    }
}
