/*
 * Pings a click counter once per device on first run and logs the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HitURL : MonoBehaviour {
	private void Start() {
		if (!PlayerPrefs.HasKey ("UniqueUser")) {
			string URLGetHit = "http://counter.example/counterapp/api/api/clickcount/app30";
			WWW www = new WWW (URLGetHit);
			StartCoroutine (WaitForRequest (www));
			// Set before the reply arrives, so a failed request is never retried later.
			PlayerPrefs.SetInt ("UniqueUser", 1);
		}
	}
	private IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		if(www.error == null)
		{

			Debug.Log("WWW Ok!: " + www.text);
		} else {
			Debug.Log("WWW Error: "+ www.error);
		}
	}
}
