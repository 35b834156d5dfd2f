/*
 * Progress bar whose value is a UISprite fill amount, clamped to 0–1.
 */
using UnityEngine;

public class FillSpriteProgressBar : ProgressBar 
{
	public UISprite m_fill;
	
	public float normalizedValue 
	{
		get
		{
			return m_fill.fillAmount;
		}
		set
		{
			m_fill.fillAmount = Mathf.Clamp01(value);
		}
	}
}
