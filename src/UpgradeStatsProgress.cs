/*
 * Draws one stat strip as a permanent fill plus a bonus segment that previews a higher value, both
 * scaled from the background width.
 */
using UnityEngine;

public class UpgradeStatsProgress : MonoBehaviour
{
    public UISprite m_fill;
    public UISprite m_background;
    public UISprite m_bonus;

    public float m_currentProgress;

    public void SetPermanentProgress(float progress)
    {
        m_currentProgress = progress;
        m_bonus.gameObject.SetActive(false);
        // Progress is a 0-1 fraction of the background width: a width of 200 and a progress of 0.5
        // give a fill of 100.
        m_fill.width = (int)(m_background.width * progress);
    }

    public void SetTemporaryProgress(float progress)
    {
        m_bonus.gameObject.SetActive(true);
        // A preview equal to the permanent value hides the bonus. Otherwise, with a width of 200,
        // a fill of 100 and a preview of 0.7, the bonus width is 40 and it sits 120 past the
        // fill's position.
        if (m_currentProgress != progress)
        {
            m_bonus.width = (int)(m_background.width * progress) - m_fill.width;
            Vector3 bonusPosition = m_fill.transform.localPosition;
            bonusPosition.x += m_fill.width + m_bonus.width / 2;
            m_bonus.transform.localPosition = bonusPosition;
        }
        else
        {
            m_bonus.gameObject.SetActive(false);
        }
    }
}
