/*
 * Checks connectivity at startup using Unity's reachability report, then keeps probing a fixed
 * address with Unity's Ping while a LAN link (or carrier data, if allowed) is reported. Start
 * launches the SetPing coroutine, which creates a Ping on each wake only when none is pending.
 * Update polls that Ping every frame and clears it once it finishes or outlives waitingTime. Any
 * failure clears isConnet, which ends the coroutine loop, and loads the NetWorkBadPanel prefab
 * under the parent. Closing that panel through DestoryDlg sets isConnet again and restarts
 * probing.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class IntenetChecker: BaseGame
{
	//네트워크 회신문제점
	bool allowCarrierDataNetwork = false;
	public string pingAddress = "123.125.114.144";
	/// <summary>
	/// Seconds used both as the coroutine's period and as the ping deadline checked in Update.
	/// </summary>
	float waitingTime = 3.0f;


	Ping ping;
	float pingStartTime;
	bool isConnet = false;

	public void Start()
	{
		bool internetPossiblyAvailable;
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			internetPossiblyAvailable = true;
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			internetPossiblyAvailable = allowCarrierDataNetwork;
			break;
		default:
			internetPossiblyAvailable = false;
			break;
		}
		if (!internetPossiblyAvailable)
		{
			InternetIsNotAvailable();
			return;
		}

		isConnet = true;
		StartCoroutine ("SetPing");
	}

	IEnumerator SetPing()
	{
		WaitForSeconds ws = new WaitForSeconds (waitingTime);
		while (isConnet) {
			// A pending ping is left alone; Update nulls the field when the ping finishes or times
			// out, so this field holds at most one ping at a time.
			if (ping == null) {
				ping = new Ping (pingAddress);
				pingStartTime = Time.time;
			}
			yield return ws;
		}
		StopCoroutine ("SetPing");
	}

	public void Update()
	{
		if (ping != null)
		{
			bool stopCheck = true;
			if (ping.isDone)
			{
				// A negative round-trip time counts as failure even though the ping has finished.
				if (ping.time >= 0)
					InternetAvailable();
				else
					InternetIsNotAvailable();
			}
			//타임이 정해준 시간보다 작을때
			else if (Time.time - pingStartTime < waitingTime)
			{
				stopCheck = false;
			}
			else
			{
				InternetIsNotAvailable();
			}
			if (stopCheck)
				ping = null;
		}
	}
	void InternetIsNotAvailable()
	{
		Debug.Log("No Internet :(");
		isConnet = false;
		// transform.parent must exist, because the panel is parented to it and DestoryDlg later
		// looks it up there by its clone name.
		AddPrefabs ("NetWorkBadPanel", transform.parent.transform);
	}
	void InternetAvailable()
	{
		Debug.Log("Internet is available! ;)");
	}

	public override GameObject AddPrefabs (string prefabName, Transform pTransform = null)
	{
		GameObject go = Resources.Load ("Prefabs/" + prefabName) as GameObject;
		GameObject objUi = Instantiate (go);

		if (objUi.name == null)
			objUi.name = "bullet";
		if(pTransform != null)
			objUi.transform.parent = pTransform;
		objUi.transform.localScale = go.transform.localScale;
		objUi.transform.localPosition = go.transform.localPosition;
		objUi.SetActive (true);
		// No target is passed, so the panel's btnClose button is wired to this component's
		// DestoryDlg.
		SetUIButtonEvent (objUi, "btnClose", "DestoryDlg");
		
		return objUi;
	}
	public override void SetUIButtonEvent(GameObject curObject, string btnName, string methodName,
	                             MonoBehaviour targete = null, EventDelegate.Parameter[] paramList = null)
	{
		
		// Only the first child UIButton with exactly this name is used; if none is found, no
		// handler is added.
		UIButton button = curObject.GetComponentsInChildren<UIButton>().Where( x=>x.name == btnName).FirstOrDefault();
		
		if (button == null)
			return;
		EventDelegate ed = null;
		if(targete == null)
			ed = new EventDelegate (this, methodName);
		else
			ed = new EventDelegate (targete, methodName);

		// Each entry replaces the delegate's parameter at the same index, so paramList may not be
		// longer than the target method's parameter list.
		if (paramList != null) {
			for(int i = 0; i < paramList.Length; ++i)
				ed.parameters[i] = paramList[i];
		}
		EventDelegate.Add(button.onClick, ed);
	}
	
	public override void DestoryDlg()
	{
		// Relies on the "(Clone)" suffix Unity adds to an instantiated prefab's name.
		GameObject badPanel = transform.parent.Find ("NetWorkBadPanel(Clone)").gameObject;
		GameObject.Destroy (badPanel);
		// isConnet is set again before restarting; otherwise the coroutine's loop would exit at
		// once.
		isConnet = true;
		StartCoroutine ("SetPing");
	}
}
