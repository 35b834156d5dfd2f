/*
 * Drives a two-layer stat bar. SetPermValue commits a baseline. SetTempValue previews a new value
 * and shows the gain as a whole-number label. Call Initialize first, because both methods map
 * values through GetProgress using the stored range.
 */
using UnityEngine;

public class AnimalStatPanel : MonoBehaviour 
{
	public UpgradeStatsProgress m_progressBar;
	
	public UILabel m_bonusLabel;
	
	private float m_minValue;
	private float m_currentValue;
	private float m_maxValue;
	
	private float m_bonusMultiplier = 1f;
	
	public void Initialize(float minValue, float maxValue)
	{
		m_minValue = minValue;
		m_maxValue = maxValue;
	}
	
	/// <summary>
	/// The multiplier is kept for later calls. The overloads without it keep whatever multiplier
	/// was set before, which is 1 by default.
	/// </summary>
	public void Initialize(float minValue, float maxValue, float bonusMultiplier)
	{
		m_bonusMultiplier = bonusMultiplier;
		Initialize(minValue,maxValue);
	}
	
	public void Initialize(GarageView.MinMaxElement value)
	{
		m_minValue = value.min;
		m_maxValue = value.max;
	}
	
	public void Initialize(GarageView.MinMaxElement value, float bonusMultiplier)
	{
		m_bonusMultiplier = bonusMultiplier;
		Initialize(value);
	}
		
	public void SetTempValue(float newValue)
	{
		if(newValue - m_currentValue < 0)
		{
			Debug.LogError("Unintentional downgrade!");	
		}
		
		float progress = GetProgress(newValue);
		
		m_progressBar.SetTemporaryProgress(progress);
		
		if(newValue - m_currentValue != 0)
		{
			// Example: with range 10–20, current 15, new 20 and multiplier 1, the label is 100 ×
			// (1.0 − 0.55) = 45.
			m_bonusLabel.text = Mathf.Round(m_bonusMultiplier * 100 * (progress - GetProgress(m_currentValue))).ToString();
		}
		else
		{
			m_bonusLabel.text = string.Empty;	
		}
	}
	
	public void SetPermValue(float newValue)
	{
		m_currentValue = newValue;
		
		float progress = GetProgress(m_currentValue);
		
		m_progressBar.SetPermanentProgress(progress);
		
		m_bonusLabel.text = string.Empty;
	}
	
	private float GetProgress(float x)
	{
		float a = 0.1f;
			
		// linear function
		float w = (1 - a)/(m_maxValue - m_minValue);

		// Maps min to 0.1 and max to 1.0, so the bar is never empty, and min must differ from max.
		// For range 10–20, the value 15 gives 0.09 × 5 + 0.1 = 0.55.
		return w * (x - m_minValue) + a;
	}
}
