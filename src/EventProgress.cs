/*
 * Sets the progress label either from the "map-progress" format with completed and total counts,
 * e.g. 2 and 5, or directly to a given message.
 */
using UnityEngine;

public class EventProgress : MonoBehaviour
{
	public UILabel m_progressLabel;

	public void SetProgress(int value, int maxValue)
	{
		m_progressLabel.text = string.Format(GlobalStrings.Instance.DictOfStrings["map-progress"][0], value, maxValue);
	}

	public void SetProgress(string message)
	{
		m_progressLabel.text = message;
	}
}
