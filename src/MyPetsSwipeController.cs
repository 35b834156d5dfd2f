/*
 * Switches between three pet pages by scrubbing a single animation clip, with the pages at
 * normalized times 0, 0.5 and 1. During a pan, the clip is sampled directly to peek toward the
 * next page. At the end of the pan, a move of more than a tenth of the screen width changes the
 * page, and a shorter one returns to the current page. A page change plays the clip forward or
 * backward at double speed. NotifyTierReached, called with the target page, snaps the clip to that
 * page's time and stops it.
 */
using UnityEngine;

public class MyPetsSwipeController : MonoBehaviour
{
    public GestureRecognizer m_gestureRecognizer;
    
    public MyPetsButtonGrid[] m_buttonGrids;

    private AnimationState m_animState;
    private int m_currentTierIndex = 0;
    /// <summary>
    /// Normalized clip time of each page: page 0 at the start and page 2 at the end.
    /// </summary>
    private float[] m_normalizedTierTimes;
    /// <summary>
    /// True while the clip rests on a page; peeking is ignored during a page change.
    /// </summary>
    private bool m_onTier;
    private Transform m_oldButtons;
    private Transform m_newButtons;
    private Vector3 m_panStartPosition;
    /// <summary>
    /// -1 means no limit, since page indexes run 0..2.
    /// </summary>
    private int m_maxScreen = -1;

    void Awake()
    {
        // The Animation component must hold a clip named MyPetsSwipeAnim.
        m_animState = this.animation["MyPetsSwipeAnim"];

        m_normalizedTierTimes = new float[] { 0f, 0.5f, 1f };
        m_currentTierIndex = 0;
        m_onTier = true;

        m_currentTierIndex = 0;
        m_animState.normalizedTime = 0;
        m_animState.enabled = false;
        this.animation.Play("MyPetsSwipeAnim");

        m_gestureRecognizer.PanGestureStarted += HandlePanGestureStarted;
        m_gestureRecognizer.PanGestureChanged += HandlePanGestureChanged;
        m_gestureRecognizer.PanGestureEnded += HandlePanGestureEnded;
    }

    public void SetMaxScreen(int value)
    {
        m_maxScreen = value;
    }
    
    public MyPetsButtonGrid GetButtonGrid(int index)
    {
        return m_buttonGrids[index];
    }
    
    /// <summary>
    /// modifier is added without clamping; the result must be 0..2, or the time lookup in GoToTier
    /// throws.
    /// </summary>
    public void ChangeTier(int modifier)
    {
        m_currentTierIndex += modifier;
        this.GoToTier(m_currentTierIndex);
    }
    
    public void SetNewButtons(Transform buttons)
    {
        m_newButtons = buttons;
        m_newButtons.localPosition = new Vector3(-300, 0, 0);
    }

    /// <summary>
    /// Does nothing if the clip already sits on the page, which needs an exact float match as set
    /// by NotifyTierReached. Otherwise it plays toward the page at speed 2 or -2, so a sweep from
    /// page 0 to 2 takes half the clip length.
    /// </summary>
    private void GoToTier(int index)
    {
        if(m_animState.normalizedTime == m_normalizedTierTimes[index])
        {
            return;
        }

        m_currentTierIndex = index;

        if (m_animState.normalizedTime < m_normalizedTierTimes[index])
        {
            m_animState.speed = 2f;
        }
        else
        {
            m_animState.speed = -2;
        }
        
        m_onTier = false;
        this.animation.Play("MyPetsSwipeAnim");
        m_animState.enabled = true;
    }
    
    /// <summary>
    /// An arrival at a page other than the target is ignored, e.g. passing page 1 on the way from 0
    /// to 2. Sampling with the state enabled applies that exact pose, and disabling the state
    /// afterwards keeps the clip still.
    /// </summary>
    private void NotifyTierReached(int tierIndex)
    {
        if (m_currentTierIndex == tierIndex)
        {
            m_animState.normalizedTime = m_normalizedTierTimes[tierIndex];
            m_animState.enabled = true;
            this.animation.Sample();
            m_animState.enabled = false;
            m_onTier = true;
        }
    }
    
    /// <summary>
    /// Offsets the current page's time by value and clamps the result to 0..1. E.g. a leftward pan
    /// of half the screen width gives 0.8 * 0.5 = 0.4, so page 0 shows time 0.4. Ignored during a
    /// page change and while on the page equal to m_maxScreen.
    /// </summary>
    private void Peek(float value)
    {
        if (!m_onTier || m_currentTierIndex == m_maxScreen)
        {
            return;
        }
        
        m_animState.normalizedTime = Mathf.Clamp01(m_normalizedTierTimes[m_currentTierIndex] + value);
        m_animState.enabled = true;
        this.animation.Sample();
        m_animState.enabled = false;
    }

    private void HandlePanGestureStarted(Vector3 position)
    {
        m_panStartPosition = position;
    }
    
    private void HandlePanGestureChanged(Vector3 position, float changeDeltaValue, float changeTotalValue)
    {
        float deltaX = m_panStartPosition.x - position.x;
        this.Peek(0.8f * (deltaX / Screen.width));
    }
    
    /// <summary>
    /// A short pan re-targets the current page, which plays a peeked clip back to its page. A long
    /// leftward pan advances up to page 2 unless the current page is m_maxScreen, and a long
    /// rightward pan goes back down to page 0.
    /// </summary>
    private void HandlePanGestureEnded(Vector3 position)
    {
        float panDistance = Mathf.Abs(m_panStartPosition.x - position.x);
        if((panDistance / Screen.width) > 0.1f)
        {
			if(position.x < m_panStartPosition.x && m_currentTierIndex <= 1 && m_currentTierIndex != m_maxScreen)
			{
                this.GoToTier(m_currentTierIndex += 1);
			}
			else if(position.x >= m_panStartPosition.x && m_currentTierIndex >= 1)
			{
                this.GoToTier(m_currentTierIndex -= 1);
			}
        }
        else
        {
            this.GoToTier(m_currentTierIndex);
        }
    }
}
