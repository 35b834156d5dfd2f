/*
 * Shows an upper-cased event name and sizes its background to the label plus 12 on each side, e.g.
 * a label 100 wide gives 124.
 */
using UnityEngine;

public class EventName : MonoBehaviour
{
	public UILabel m_label;
	public UISprite m_background;

	private int m_padding = 12;

	public void SetEventName(string value)
	{
		m_label.text = value.ToUpper();
		m_background.SetDimensions(m_label.width + 2 * m_padding, m_background.height);
	}
}
