/*
 * Fetches JSON from a URL with a 10-second timeout and decodes it into an AppInfo. Any request or
 * decoding exception is swallowed, and the default-constructed AppInfo is returned in its place.
 */
using System;
using System.Net;
using System.IO;
using UnityEngine;
using poker.Core.Packet;

 public class AutoPatch
{
	public AutoPatch()
	{
		
	}
	
	public AppInfo GetJsonResponse(string url)
	{
		AppInfo appInfo = new AppInfo();
		try
		{
			HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);
			webrequest.Method = "GET";
			webrequest.Accept = "application/json";
			webrequest.Timeout = 10000;
			webrequest.ContentType = "application/json; charset=utf-8";
			HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();
			
			using (var stream = new StreamReader(webresponse.GetResponseStream()))
			{
				string anwser = stream.ReadToEnd();
				appInfo = JsonUnity.JsonUnityDecode<AppInfo>(anwser);
			}
		}
		catch(Exception ex) {
			string errorInfo = ex.ToString();
		}
		return appInfo;
	}	
}
