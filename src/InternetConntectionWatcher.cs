/*
 * Keeps HasInternet current by requesting checkInternetUrl: at Awake, every five minutes from
 * LateUpdate, and on demand through CheckInternetImmediately, which shows a loading popup and
 * passes the result to a callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Simple_Utility_Template;

public class InternetConntectionWatcher : Singleton_Template<InternetConntectionWatcher>
{
	bool m_HasInternet = false;
	public bool HasInternet{ get { return m_HasInternet; } }
  	bool m_HasCheckNetworkDone = false;
  	DateTime m_dtLastTimeCheckWifi;
	public string checkInternetUrl = "http://www.google.com";
	private void Awake(){
		StartCoroutine(CheckInternet());
	}

	void LateUpdate(){
		TimeSpan timeDiff = System.DateTime.UtcNow.Subtract(m_dtLastTimeCheckWifi);
		if (timeDiff.TotalSeconds > 5 * 60) { // 5 minute
			// StartCoroutine runs CheckInternet up to its first yield straight away, so the UtcNow
			// it writes replaces this DateTime.Now value.
			m_dtLastTimeCheckWifi = DateTime.Now;
			StartCoroutine(CheckInternet());
		}
	}

	IEnumerator CheckInternet(Action<bool> cb = null){

		if (cb != null)
			UIPopupToast.Instance.ShowLoadingPopup ();
		
		m_dtLastTimeCheckWifi = System.DateTime.UtcNow;

		// HasInternet reads false while a request is pending.
		m_HasInternet = false;
		// With no reachable network, no request is made and the result is false.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			WWW www = new WWW(checkInternetUrl);
			yield return www;
			// check for errors
			if (!string.IsNullOrEmpty(www.error)) {
				m_HasInternet = false;
			} else {
				m_HasInternet = true;
			}
			www.Dispose();
			m_HasCheckNetworkDone = true;
		}
		else
		{
			m_HasCheckNetworkDone = true;
			m_HasInternet = false;
		}

		if (cb != null) {
			UIPopupToast.Instance.HideLoadingPopup ();
			cb (m_HasInternet);
		}
	}

	public void CheckInternetImmediately(Action<bool> cb){
		StartCoroutine(CheckInternet(cb));
	}
}
