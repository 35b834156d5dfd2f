/*
 * Sizes the fill to progress times the background width and shifts it by half the difference, so
 * 30 of 100 sits at -35.
 */
using UnityEngine;

public class MapPinProgress : MonoBehaviour
{
	public UISprite m_fill;
	public UISprite m_background;

	public void SetProgress( float progress )
	{
		m_fill.width = (int) (m_background.width * progress);
		int diff = m_fill.width - m_background.width;
		m_fill.transform.localPosition = new Vector3(diff/2, m_fill.transform.localPosition.y, m_fill.transform.localPosition.z);
	}
}
