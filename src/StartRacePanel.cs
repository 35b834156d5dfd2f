/*
 * Switches the start-race area between a state showing the energy cost with glow effects and a
 * state showing an unavailable message with glow off.
 */
using UnityEngine;

public class StartRacePanel : MonoBehaviour
{
    public UILabel m_unavailLabel;
    public UILabel m_energyCostLabel;
    public GameObject m_available;
    public GameObject[] m_glowComponents;

    public void SetUnavailable(string message) {
        m_available.SetActive(false);
        m_unavailLabel.gameObject.SetActive(true);
        m_unavailLabel.text = message;
        foreach(GameObject go in m_glowComponents) {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// The cost label always gets the number, and the unavailable label is hidden.
    /// </summary>
    public void SetAvailable(int energyCost) {
        if(m_available != null) {
            m_available.SetActive(true);
        }
        m_energyCostLabel.text = energyCost.ToString();
        m_unavailLabel.gameObject.SetActive(false);
        foreach(GameObject go in m_glowComponents) {
            go.SetActive(true);
        }
    }
}
