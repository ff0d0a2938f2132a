/*
 * Runs a reconnect screen for up to 120 seconds after the connection drops. Start flags the shared
 * state as reconnecting, starts a one-second countdown shown in waitCountLabel, and reads the
 * network type. A move onto Wi-Fi from data or none, or no network at all, waits two seconds
 * before probing. CheckInternetConnection then fetches the start of a page from the server's HTTP
 * address each second; once the page looks like an HTML document, it asks the shared socket to
 * reconnect. Whichever finishes first, success or countdown, calls CloseReconnect, which records
 * the outcome in isInternetBroken and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.IO;
using UnityEngine.SceneManagement;

public class InternetReconnect: BaseGame 
{
	int waitTime;
	bool isConnet;
	int delayCount;
	bool isWifiNetwork;
	bool isDataNetwork;

	public UILabel waitCountLabel;

	void Start()
	{
		if (SceneManager.GetActiveScene ().name == "Login")
			bLoginScene = true;
		else
			bLoginScene = false;
		waitTime = 0;
		_isReconnecting = true;
		StartCoroutine ("ShowWaitCount");
		CheckNetworkReachability ();
	}

	IEnumerator ShowWaitCount()
	{
		WaitForSeconds ws = new WaitForSeconds (1f);
		// waitTime counts from 1 to 120, so the label shows 119 down to 0 and the loop ends after
		// the 120th tick, about two minutes.
		while (120 - waitTime > 0) {
			waitTime++;
			waitCountLabel.text = (120 - waitTime).ToString();
			yield return ws;
		}

		CloseReconnect ();
	}

	void CheckNetworkReachability()
	{

		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			isWifiNetwork = true;
			isDataNetwork = false;
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			isWifiNetwork = false;
			isDataNetwork = true;
			break;
		default:
			isWifiNetwork = false;
			isDataNetwork = false;
			break;
		}

		if (isDataNetwork) {
			networkType = "DataNetwork";
			StartCoroutine("CheckInternetConnection");
		} else if(isWifiNetwork) {
			//이전 데이타 묷 Wift 붙임
			if(networkType == "DataNetwork" || networkType == "None")
			{
				networkType = "WifiNetwork";
				StartCoroutine ("DelayConnect");
			}
			else{
				networkType = "WifiNetwork";
				StartCoroutine("CheckInternetConnection");
			}

		}else {
			networkType = "None";
			StartCoroutine ("DelayConnect");
		}
	}

	IEnumerator DelayConnect()
	{
		WaitForSeconds ws = new WaitForSeconds (1f);
		// delayCount goes from 0 to 2, giving two one-second waits; it is reset afterwards so
		// another run starts again from zero.
		while (delayCount < 2) {
			delayCount++;
			yield return ws;
		}
		delayCount = 0;
		StopCoroutine ("DelayConnect");
		StartCoroutine ("CheckInternetConnection");
	}

	IEnumerator CheckInternetConnection()
	{
		WaitForSeconds ws = new WaitForSeconds (1f);
		while (!isConnet) {
			string HtmlText = string.Empty;
			// In Livein mode the page check uses a fixed address; otherwise it uses the configured
			// server IP.
			if(_socket.Livein)
				HtmlText = GetHtmlFromUri ("http://203.0.113.10");
			else
				HtmlText = GetHtmlFromUri ("http://" + _socket.ServerIP);

			// Empty text means the request threw or returned a non-2xx status. Text without the
			// HTML doctype marker also counts as offline. Only after both checks pass is a socket
			// connect tried, and only its success ends the loop.
			if (HtmlText == string.Empty) {
				isConnet = false;
			} else if (!HtmlText.Contains ("<!DOCTYPE html PUBLIC")) {
				isConnet = false;
			} else if (_socket.ConnectServer()) {
				isConnet = true;
			}

			yield return ws;
		}
		CloseReconnect ();
	}

	/// <summary>
	/// Reached from either coroutine: isConnet is true when CheckInternetConnection succeeded and
	/// false when the countdown ran out.
	/// </summary>
	void CloseReconnect()
	{
		//네트워크가 아직 붙지 않고 120초가 지나면 Lobby 또는 게임 Exit 해야함.
		if (isConnet)
			isInternetBroken = false;
		else
			isInternetBroken = true;
		_isReconnecting = false;
		StopCoroutine ("ShowWaitCount");
		StopCoroutine ("CheckInternetConnection");
		Destroy (gameObject);
	}
	/// <summary>
	/// Makes a single Read into an 80-character buffer and appends the whole buffer, so a 2xx reply
	/// always yields 80 characters; any exception or other status yields empty text.
	/// </summary>
	public string GetHtmlFromUri(string resource)
	{
		string html = string.Empty;
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create( resource );
		// The request runs on the main thread, so a silent server may hold it no longer than a connect.
		req.Timeout = _socket.timeoutMSec;
		try {  
			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse()) {
				// Example: 200 and 298 pass, while 299 fails because the upper bound is exclusive.
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if( isSuccess ) {
					using (StreamReader reader = new StreamReader( resp.GetResponseStream() )) {

						char[] cs = new char[80];

						reader.Read( cs, 0, cs.Length);

						foreach(char ch in cs)
						{
							html +=ch;
						}
					}
				}
			}
		} catch(System.Exception ex) {
			string logstr = ex.ToString();
			return string.Empty;
		}
		return html;
	}
}
