/*
 * Fills the sprite with 1 − value, kept within 0.01–0.99, so a value of 0.3 fills 0.7.
 */
using UnityEngine;

public class DeliveryProgress : MonoBehaviour 
{
	public UISprite m_fill;
	
	public void SetProgress(float value)
	{
		m_fill.fillAmount = Mathf.Clamp(1.0f - value, 0.01f, 0.99f);
	}
}
