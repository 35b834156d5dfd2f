/*
 * The ladder's stage badge (finals, half-finals, quarter-finals). SetStage picks the badge of the
 * current stage; Animate pops it in once the ladder has scrolled into place. Other stages show none.
 */
using UnityEngine;

public class LadderFinalsWidget : MonoBehaviour
{
    public GameObject m_finals;
    public GameObject m_halfFinals;
    public GameObject m_quaters;

    private GameObject m_stageBadge;

    private void Awake()
    {
        m_finals.SetActive(false);
        m_halfFinals.SetActive(false);
        m_quaters.SetActive(false);
    }

    public void SetStage(LadderAnimalWidget.LadderStage stage)
    {
        switch (stage)
        {
            case LadderAnimalWidget.LadderStage.Finals:
                m_stageBadge = m_finals;
                break;
            case LadderAnimalWidget.LadderStage.HalfFinals:
                m_stageBadge = m_halfFinals;
                break;
            case LadderAnimalWidget.LadderStage.Quaters:
                m_stageBadge = m_quaters;
                break;
        }
    }

    /// <summary>
    /// The badge plays its own appear animation when activated, like the ladder's versus tag.
    /// </summary>
    public void Animate()
    {
        if (m_stageBadge != null)
        {
            m_stageBadge.SetActive(true);
        }
    }
}
