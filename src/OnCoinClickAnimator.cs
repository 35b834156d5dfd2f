/*
 * Fades the glow's _Alpha shader value from 0 up to 1 and back to 0 once, at 5 units per second
 * each way, so the flash lasts about 0.4 seconds; the last value written in each phase can
 * overshoot slightly.
 */
using System.Collections;
using UnityEngine;

public class OnCoinClickAnimator : MonoBehaviour
{
	public GameObject m_glow;

	private float m_glowAlpha;
	private float m_glowAlphaInMultiplier = 5.0f;
	private float m_glowAlphaOutMultiplier = -5.0f;

	// Use this for initialization
	private void Start()
	{
		StartCoroutine("AnimateGlow");
	}

	private IEnumerator AnimateGlow()
	{
		m_glowAlpha = 0;
		while(m_glowAlpha < 1.0f)
		{
			m_glowAlpha += m_glowAlphaInMultiplier * Time.deltaTime;
			m_glow.renderer.material.SetFloat("_Alpha", m_glowAlpha);
			yield return null;
		}

		while(m_glowAlpha > 0.0f)
		{
			m_glowAlpha += m_glowAlphaOutMultiplier * Time.deltaTime;
			m_glow.renderer.material.SetFloat("_Alpha", m_glowAlpha);
			yield return null;
		}
	}
}
