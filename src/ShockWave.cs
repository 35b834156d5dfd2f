/*
 * Runs a full-screen post effect: every rendered frame is blitted through the material, Blow
 * animates the material's width and range from two curves, and Stop zeroes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShockWave : MonoBehaviour 
{
	public Material m_blowEffectMaterial;
	float m_animTime = 0f;
	
	public AnimationCurve m_widthAnim;
	public AnimationCurve m_rangeAnim;
	
	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit (src, dest, m_blowEffectMaterial);
	}
	
	public void Blow()
	{
		m_animTime = 0;
		// Stopping first makes a repeated Blow restart from zero instead of running two coroutines
		// that both advance m_animTime.
		StopCoroutine("BlowCoroutine");
		StartCoroutine("BlowCoroutine");
	}
	
	public void Stop()
	{
		m_animTime = 0;
		StopCoroutine("BlowCoroutine");
		m_blowEffectMaterial.SetFloat ("_Width", 0);
		m_blowEffectMaterial.SetFloat ("_Range", 0);
	}
	
	IEnumerator BlowCoroutine()
	{
		while (m_animTime <= 1f) 
		{
			m_blowEffectMaterial.SetFloat ("_Width", m_widthAnim.Evaluate(m_animTime));
			m_blowEffectMaterial.SetFloat ("_Range", m_rangeAnim.Evaluate(m_animTime));
			// Adding half of deltaTime each frame means the 0 to 1 curve time takes about two
			// seconds.
			m_animTime += Time.deltaTime * 0.5f;
			
			yield return null;
		}
	}
}
