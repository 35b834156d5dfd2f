/*
 * Switches between selected and unselected visuals, and hides the whole button when unavailable.
 */
using UnityEngine;

public class DifficultyButton : MonoBehaviour
{
	public GameObject m_selected;
	public GameObject m_unselected;

	public void SetSelected(bool value)
	{
		m_selected.SetActive(value);
		m_unselected.SetActive(!value);
	}

	public void SetAvailable(bool value)
	{
		gameObject.SetActive(value);
	}
}
