/*
 * Sequences a diamond reward effect through material values that coroutines step each frame. The
 * steps are a blink sweep that raises AnimationInFinished, a fade-in of the base diamond, a white
 * glow pulse and a blue glow pulse. StartAnimateOut replays both pulses faster; once they end, it
 * spawns click particles, destroys the base diamond and raises AnimationOutFinished. Coroutines
 * are started and stopped by name.
 */
using System;
using UnityEngine;
using System.Collections;

public class DiamondAnimator : MonoBehaviour
{
	public GameObject m_baseDiamond;
	public GameObject m_blinkEffect;
	public GameObject m_glowEffect;
	public GameObject m_blueGlow;
	public GameObject m_rewardLabel;
	public ParticleSystem m_onDiamondClickParticles;
	public ParticleSystem m_onDiamondShowParticles;
	
	private float m_blinkStartAlpha = 0f;
		
	private bool m_isAnimationOut = false;
	
	private int m_diamondCount;
	public int diamondCount {
		get { return m_diamondCount; } 
		set { m_diamondCount = value; }
	}

	private float m_baseAlphaMultiplier = 5f;
	private float m_baseAlphaMaxValue = 1.0f;
	
	private float m_blinkOffsetMultiplier = 2f;
	private float m_blinkMaxValue = 2f;
	
	private float m_glowAlphaMultiplier = 4f;
	private float m_glowAlphaMaxValue = 0.6f;
	
	private float m_blueGlowAlphaIn = 3.5f;
	private float m_blueGlowAlphaOut = -0.3f;
	private float m_blueGlowMaxAlphaValue = 0.38f;
	
	public event EventHandler AnimationInFinished;
	public event EventHandler AnimationOutFinished;
	
	void OnEnable()
	{
		// Plays the "LevelUpDiamondIn" clip from the object's legacy Animation component on each
		// enable.
		animation.Play("LevelUpDiamondIn");
	}
	
	private void StartAnimateBlink()
	{
		m_blinkEffect.SetActive(true);
		StartCoroutine("AnimateBlink");
		
		// Read after the coroutine starts. The blink alpha then falls by this starting value per
		// second, so it reaches zero in about one second.
		m_blinkStartAlpha = m_blinkEffect.renderer.material.GetFloat("_Alpha");
	}
	IEnumerator AnimateBlink()
	{
		// The offset moves 2 units per second and is clamped at m_blinkMaxValue, so the loop ends.
		// The in-event fires when the sweep reaches that value, not when the alpha reaches zero.
		while(m_blinkEffect.renderer.material.GetTextureOffset("_MainTex").x < m_blinkMaxValue)
		{
			UpdateBlinkOffset(Time.deltaTime * m_blinkOffsetMultiplier);
			
			UpdateBlinkAlpha(-Time.deltaTime * m_blinkStartAlpha);
			
			yield return null;
		}
			
		if (AnimationInFinished != null)
		{
			AnimationInFinished(this);
		}
		
		yield return null;
	}
	
	private void UpdateBlinkAlpha(float addedValue)
	{
		float alphaValue = m_blinkEffect.renderer.material.GetFloat("_Alpha");
		
		alphaValue += addedValue;
		
		if (alphaValue < 0f)
		{
			alphaValue = 0f;
		}
		
		m_blinkEffect.renderer.material.SetFloat("_Alpha", alphaValue);		
	}
	
	private void UpdateBlinkOffset(float addedValue)
	{
		Vector2 offsetValue = m_blinkEffect.renderer.material.GetTextureOffset("_MainTex");
		
		offsetValue.x += addedValue;
		
		if (offsetValue.x > m_blinkMaxValue)
		{
			offsetValue.x = m_blinkMaxValue;
		}
		
		m_blinkEffect.renderer.material.SetTextureOffset("_MainTex", offsetValue);
	}
	
	IEnumerator AnimateDiamondFadeIn()
	{
		m_baseDiamond.SetActive(true);
		m_onDiamondShowParticles.gameObject.SetActive(true);

		// Alpha rises 5 per second, so from 0 it reaches 1 in 0.2 s. UpdateBaseAlpha clamps at the
		// max so the loop ends.
		while(m_baseDiamond.renderer.material.GetFloat("_Alpha") < m_baseAlphaMaxValue)
		{
			UpdateBaseAlpha(Time.deltaTime * m_baseAlphaMultiplier);
			
			yield return null;
		}
			
		yield return null;
	}
	
	private void UpdateBaseAlpha(float addedValue)
	{
		float alphaValue = m_baseDiamond.renderer.material.GetFloat("_Alpha");
		
		alphaValue += addedValue;
		
		if (alphaValue > m_baseAlphaMaxValue)
		{
			alphaValue = m_baseAlphaMaxValue;
		}
		
		m_baseDiamond.renderer.material.SetFloat("_Alpha", alphaValue);		
	}
	
	void StartAnimateGlow()
	{
		SetDiamondActive(true);
		
		m_blinkEffect.SetActive(false);
			
		StartCoroutine("AnimateGlow");
	}
	
	void StartAnimateBlueGlow()
	{
		SetDiamondActive(false);
		
		StartCoroutine("AnimateBlueGlow");
	}
	
	/// <summary>
	/// true shows the effects and label and starts the fade-in; false hides them and stops it.
	/// </summary>
	private void SetDiamondActive(bool value)
	{
		m_blinkEffect.SetActive(value);
		m_blueGlow.SetActive(value);
		m_glowEffect.SetActive(value);
		
		if (value)
		{
			StartCoroutine("AnimateDiamondFadeIn");
		}
		else
		{
			StopCoroutine("AnimateDiamondFadeIn");
		}
		
		m_rewardLabel.SetActive(value);
	}
	
	IEnumerator AnimateGlow()
	{
		// At 4 per second the glow rises to 0.6 in 0.15 s and then falls back. In out mode,
		// StartAnimateOut preloads the max, so only the faster fall runs.
		while(m_glowEffect.renderer.material.GetFloat("_Alpha") < m_glowAlphaMaxValue)
		{
			UpdateGlowAlpha(Time.deltaTime * m_glowAlphaMultiplier);
			
			yield return null;
		}
	
		while (m_glowEffect.renderer.material.GetFloat("_Alpha") > 0)
		{
			UpdateGlowAlpha(-Time.deltaTime * m_glowAlphaMultiplier);
				
			yield return null;
		}
			
		// Only the out pass ends with particles and removal of the base diamond.
		if (m_isAnimationOut)
		{
			Instantiate(m_onDiamondClickParticles);
			
			Destroy(m_baseDiamond.gameObject);
			
			yield break;
		}
		
		yield return null;
	}
	
	IEnumerator AnimateBlueGlow()
	{
		// Rises at 3.5 per second to 0.38, then falls at 0.3 per second, about 1.27 s. Out mode
		// speeds the fall to 0.75 per second, about 0.5 s, and then raises AnimationOutFinished.
		while(m_blueGlow.renderer.material.GetColor("_TintColor").a < m_blueGlowMaxAlphaValue)
		{
			UpdateBlueGlowAlpha(Time.deltaTime * m_blueGlowAlphaIn);
			
			yield return null;
		}
		while(m_blueGlow.renderer.material.GetColor("_TintColor").a > 0.0f)
		{
			UpdateBlueGlowAlpha(Time.deltaTime * m_blueGlowAlphaOut);
			
			yield return null;
		}

		if (m_isAnimationOut)
		{
			FinishOutAnimation();
		}
		
		yield return null;
	}
	
	private void UpdateBlueGlowAlpha(float addedValue)
	{
		Color blueGlowColor = m_blueGlow.renderer.material.GetColor("_TintColor");
		
		blueGlowColor.a += addedValue;
		
		// Clamping both ways lets the rise and fall loops in AnimateBlueGlow finish.
		if (blueGlowColor.a > m_blueGlowMaxAlphaValue)
		{
			blueGlowColor.a = m_blueGlowMaxAlphaValue;
		}
		if (blueGlowColor.a < 0f)
		{
			blueGlowColor.a = 0f;
		}
		
		m_blueGlow.renderer.material.SetColor("_TintColor", blueGlowColor);		
	}
	
	private void UpdateGlowAlpha(float addedValue)
	{
		float alphaValue = m_glowEffect.renderer.material.GetFloat("_Alpha");
		
		alphaValue += addedValue;
		
		if (alphaValue > m_glowAlphaMaxValue)
		{
			alphaValue = m_glowAlphaMaxValue;
		}
		if (alphaValue < 0f)
		{
			alphaValue = 0f;
		} 
		
		m_glowEffect.renderer.material.SetFloat("_Alpha", alphaValue);		
	}
		
	private void StartAnimateOut()
	{
		m_isAnimationOut = true;
		
		// Rates are multiplied in place, so each further call speeds them up again.
		m_glowAlphaMultiplier = 1.5f * m_glowAlphaMultiplier;
		
		m_blueGlowAlphaOut = 2.5f * m_blueGlowAlphaOut;
		m_glowEffect.renderer.material.SetFloat("_Alpha", m_glowAlphaMaxValue);
		
		StartCoroutine("AnimateBlueGlow");
		StartCoroutine("AnimateGlow");
	}
	
	void FinishOutAnimation()
	{
		if (AnimationOutFinished != null)
		{
			AnimationOutFinished(this);
		}
	}
}
