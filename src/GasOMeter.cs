/*
 * Drains a UISprite fill to zero over a given time while active. Each frame subtracts
 * deltaTime/animationTime, so a full fill given 2 seconds empties in about 2 seconds, starting
 * from the current amount.
 */
using UnityEngine;
using System.Collections;

public class GasOMeter : MonoBehaviour
{
	public UISprite m_fill;

	private float m_animationTime;
	
	public void StartAnimation(float animationTime)
	{
		gameObject.SetActive(true);
		m_animationTime = animationTime;
		StartCoroutine("AnimateFill");
	}

	public void StopAnimation()
	{
		gameObject.SetActive(false);
		StopCoroutine("AnimateFill");
	}
	private IEnumerator AnimateFill()
	{
		while(m_fill.fillAmount > 0.0f)
		{
			m_fill.fillAmount -= Time.deltaTime / m_animationTime;
			yield return null;
		}
	}
}
