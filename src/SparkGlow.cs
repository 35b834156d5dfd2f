/*
 * Pulses the object while it is enabled. Each cycle picks a random uniform scale between 1 and 4,
 * then raises the material's _Alpha to 0.5 and drops it to 0 at 12 per second, about 0.04 s each
 * way.
 */
using UnityEngine;
using System.Collections;

public class SparkGlow : MonoBehaviour 
{
	private float m_blinkSpeed = 12f;	
	private float m_minScale = 1f;
	private float m_maxScale = 4f;
	
	/// <summary>
	/// Kept across disable, so a restart continues from where the last pulse stopped; the value can
	/// pass 0.5 or 0 by one frame's step.
	/// </summary>
	private float m_alpha = 0f;
	
	void OnDisable()
	{
		StopCoroutine("Blink");
	}
	
	void OnEnable()
	{
		StartCoroutine("Blink");
	}
	
	IEnumerator Blink()
	{
		while (true)
		{
			SetScale();
			
			while (m_alpha < 0.5f)
			{
				m_alpha += m_blinkSpeed * Time.deltaTime;
				renderer.material.SetFloat("_Alpha", m_alpha);				
				yield return null;
			}
			
			while (m_alpha > 0f)
			{
				m_alpha -= m_blinkSpeed * Time.deltaTime;
				renderer.material.SetFloat("_Alpha", m_alpha);				
				yield return null;
			}
		}
	}
	
	void SetScale()
	{
		transform.localScale = Vector3.one * UnityEngine.Random.Range(m_minScale, m_maxScale);
	}
}
