/*
 * Subscribes an email address to a MailChimp list once per device through its REST API,
 * remembering success in PlayerPrefs so later calls do nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

public class MailChimp : MonoBehaviour
{
	private static readonly string ApiKey = "YOUR_MAILCHIMP_API_KEY";
	private static readonly string ListId = "YOUR_MAILCHIMP_LIST_ID";
	private static readonly string Url = "https://us7.api.mailchimp.com/3.0/lists/{0}/members";

	private static readonly string PlayerPrefsMailChimpIsRegisteredId = "mailchimp.is_registered";

	private static MailChimp m_instance;

	/// <summary>
	/// Creates the single instance lazily on a new object that is kept across scene loads.
	/// </summary>
	public static MailChimp Instance()
	{
		if (m_instance == null)
		{
			GameObject go = new GameObject("MailChimp", typeof(MailChimp));
			DontDestroyOnLoad(go);
			m_instance = go.GetComponent<MailChimp>();
		}

		return m_instance;
	}

	public void AddMailIfNeeded(string mail, Action<bool, string> callback)
	{
		// When already registered it returns without starting the request, so the callback is
		// never invoked.
		if (PlayerPrefs.HasKey(PlayerPrefsMailChimpIsRegisteredId) && PlayerPrefs.GetInt(PlayerPrefsMailChimpIsRegisteredId) == 1)
			return;

		StartCoroutine(SendRestCoroutine(mail, callback));
	}

	private IEnumerator SendRestCoroutine(string mail, Action<bool, string> callback)
	{
		string url = string.Format(Url, ListId);
		// Doubled braces produce literal JSON braces in the format string.
		string data = string.Format("{{\"email_address\":\"{0}\", \"status\":\"subscribed\"}}", mail.Replace("\\", "\\\\").Replace("\"", "\\\""));

		Dictionary<string,string> headers = new Dictionary<string,string>();
		headers["Content-Type"] = "text/json";
		headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("username:" + ApiKey));

		WWW www = new WWW(url, Encoding.ASCII.GetBytes(data), headers);
		yield return www;

		// Any error string counts as failure; only success sets the flag, so a failed attempt is
		// retried on the next call.
		bool success = string.IsNullOrEmpty(www.error);
		if (success)
		{
			PlayerPrefs.SetInt(PlayerPrefsMailChimpIsRegisteredId, 1);	// true
			PlayerPrefs.Save();
		}

		if (callback != null)
			callback(success, www.error);
	}
}
