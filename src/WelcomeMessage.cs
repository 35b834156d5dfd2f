/*
 * Shows a player picture and message by fading the banner in, and fades it out after twenty
 * seconds unless HideMessage does so sooner.
 */
using UnityEngine;
using System.Collections;

public class WelcomeMessage : MonoBehaviour 
{
	public UITexture m_playerPicture;
	public UILabel m_messageLabel;
	public TweenAlpha m_tweenAlpha;

	private Coroutine m_waitRoutine;

	public void ShowMessage(Texture2D picture, string msg)
	{
		m_playerPicture.mainTexture = picture;
		m_messageLabel.text = msg;
		FadeMessageIn();
	}

	public void HideMessage()
	{
		m_tweenAlpha.Play(false);
	}

	private void FadeMessageIn()
	{
		m_tweenAlpha.Play(true);
		if (m_waitRoutine != null)
		{
			StopCoroutine(m_waitRoutine);
		}
		m_waitRoutine = StartCoroutine(WaitForMessage());
	}

	/// <summary>
	/// Each ShowMessage starts its own timer, and any earlier timer is stopped.
	/// </summary>
	private IEnumerator WaitForMessage()
	{
		yield return new WaitForSeconds(20.0f);
		m_tweenAlpha.Play(false);
	}
}
