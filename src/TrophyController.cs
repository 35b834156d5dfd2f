/*
 * Trophy screen that shows the tier icon half a second after being enabled. After m_timeoutSeconds
 * or any key press, it starts a fade-in whose callback fades back out, deactivates this object and
 * raises OnAnimationFinished.
 */
using System;
using UnityEngine;
using System.Collections;

public class TrophyController : MonoBehaviour 
{
    public event EventHandler OnAnimationFinished;
    
    public CupTierIcon m_tierIcon;
    public float m_timeoutSeconds = 20.0f;

    private float m_timer;
    private bool m_fadeStarted;

    private void OnEnable()
    {
        if (m_tierIcon == null)
        {
            Debug.LogError("Can't find Tier Icon changer in children");
        }

        m_timer = 0f;
        m_fadeStarted = false;
        StartCoroutine(EnableTierIcon(0.5f));
    }

    private void OnDisable()
    {
        // Hides the icon, so on the next enable it appears only after the delay.
        m_tierIcon.gameObject.SetActive(false);
    }

    private IEnumerator EnableTierIcon(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        m_tierIcon.gameObject.SetActive(true);
        // The tier is one-based: index 0 shows tier 1.
        m_tierIcon.Tier = RaceInputData.m_tierIndex + 1;
    }

    private void Update()
    {
        m_timer += Time.deltaTime;

        if (!m_fadeStarted)
        {
            if (m_timer >= m_timeoutSeconds || Input.anyKeyDown)
            {
                // The flag stops the fade from starting again on later frames or key presses.
                m_fadeStarted = true;
                Fade.Instance().FadeIn(FinishTrophy, null, null, 3.0f);
            }
        }
    }
    
    private void FinishTrophy(object data)
    {
        Fade.Instance().FadeOut(null, null, null, 1.0f);
        gameObject.SetActive(false);

        if (OnAnimationFinished != null)
        {
            OnAnimationFinished(this);
        }
    }
}
