/*
 * Repeatedly rocks the object about Z. Start builds a one-shot TweenRotation from -10 to +10
 * degrees with a fixed curve. Each time the tween finishes, it waits m_pauseBetweenShakes seconds
 * and replays, until StopShaking clears the loop flag.
 */
using UnityEngine;
using System.Collections;

public class Shake : MonoBehaviour 
{
	private TweenRotation m_shakeTween;

	public float m_pauseBetweenShakes = 2f;
	public float m_shakeDuration = 1.0f;

	private bool m_shallLoop = true;

	void Start() 
	{
		Debug.Log("Shake start");
		// A fresh tween is added in Start, so calling StartShaking before Start would find
		// m_shakeTween null.
		m_shakeTween = gameObject.AddComponent<TweenRotation>();
		if(m_shakeTween == null)
		{
			Debug.Log("Object " + name + " required by Shake script has no TweenRotation component attached to it.");
			return;
		}
		
		m_shakeTween.duration = m_shakeDuration; // length of a single tween style (once)
		
		
		m_shakeTween.AddOnFinished(HandleShakeFinished);
		m_shakeTween.style = UITweener.Style.Once; // plays once
		
		// Clears the curve's existing keys before the shake keys are added.
		m_shakeTween.animationCurve.keys = new Keyframe[]{};
		
		m_shakeTween.from = new Vector3(0, 0, -10);
		m_shakeTween.to = new Vector3(0, 0, +10);
		
		// Curve values swing around 0.5, the midpoint between from and to. A value of 0.5015 gives
		// -10 + 20 × 0.5015 ≈ 0.03 degrees, so each shake starts and ends near rest.
		m_shakeTween.animationCurve.AddKey(new Keyframe(-0.0046402174f, 0.5014917f, 0f, 0f));
		m_shakeTween.animationCurve.AddKey(new Keyframe(0.17233461f, 0.98310894f, -0.049793484f, -0.049793484f));
		m_shakeTween.animationCurve.AddKey(new Keyframe(0.33973712f, 0.029774668f, 0f, 0f));
		m_shakeTween.animationCurve.AddKey(new Keyframe(0.5022905f, 0.89290583f, 0f, 0f));
		m_shakeTween.animationCurve.AddKey(new Keyframe(0.6582678f, 0.14377952f, 0f, 0f));
		m_shakeTween.animationCurve.AddKey(new Keyframe(0.7746443f, 0.5484148f, -0.0004618565f, -0.0004618565f));
		m_shakeTween.animationCurve.AddKey(new Keyframe(0.8894385f, 0.39836296f, -0.007506219f, -0.007506219f));
		m_shakeTween.animationCurve.AddKey(new Keyframe(0.9942436f, 0.49909028f, 0.5307153f, 0.5307153f));
	}

	public void StartShaking()
	{
		m_shallLoop = true;
		
		m_shakeTween.ResetToBeginning();
		m_shakeTween.Play();
	}
	
	public void StopShaking()
	{
		if(m_shakeTween == null)
		{
			return;
		}

		m_shallLoop = false;			
		// Stopping by name works because HandleShakeFinished starts the coroutine by name. A shake
		// already playing still runs to its end.
		StopCoroutine("WaitBetweenShakes");
	}

	private void HandleShakeFinished()
	{
		Debug.Log("Shake finished");
		StartCoroutine("WaitBetweenShakes");
	}
	
	IEnumerator WaitBetweenShakes()
	{
		yield return new WaitForSeconds(m_pauseBetweenShakes);

		// no need to stop animation
		if(!m_shallLoop)
		{
			// The flag is checked after the wait, so stopping during a pause still ends the loop.
			yield break;
		}

		m_shakeTween.ResetToBeginning();		
		m_shakeTween.Play();
	}
}
