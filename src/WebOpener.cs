/*
 * Static helpers that pass fixed privacy, terms and support addresses to Application.OpenURL,
 * which hands them to the device's browser or mail app.
 */
using UnityEngine;

public class WebOpener : MonoBehaviour
{
	private static readonly string PolicyUrl = "http://publisher.example/privacy-policy/";
	private static readonly string TermsUrl = "http://publisher.example/terms-of-use/";
	private static readonly string FaqUrl = "mailto:support@publisher.example.";
	
	public static void OpenPrivacyPolicyWebPage()
	{
		Application.OpenURL(PolicyUrl);
	}
	
	public static void OpenTermsOfUseWebPage()
	{
		Application.OpenURL(TermsUrl);
	}
	
	public static void OpenSupportWebPage()
	{
		Application.OpenURL(FaqUrl);
	}
}
