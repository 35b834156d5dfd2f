/*
 * Slingshot control. Holding the pointer and dragging left past 5% of the screen width arms the
 * shot, and further leftward drag pulls the animal back proportionally. Releasing fires it with
 * stretch and shot sounds. With no button held the animal rests, and nothing happens while paused.
 */
using UnityEngine;

public class PlayerRubberSteerController : MonoBehaviour
{
    /// <summary>
    /// Arming threshold in screen widths; it is negative because only leftward drag counts.
    /// </summary>
    static readonly float MininalNormalizedSwipeValue = -0.05f;

    static readonly float SwipeToAnimalMoveRatio = 8f;

    public RubberAnimalController m_animalController;

    public bool IsPaused { get; set; }

    private Vector3 m_mouseOrigin = Vector3.zero;

    private bool m_isMinimalSwipeReached;

    private void OnEnable()
    {
        m_mouseOrigin = Input.mousePosition;
    }

    private void Update()
    {
        if (IsPaused)
        {
            return;
        }
        if (Input.GetMouseButtonUp(0) && m_isMinimalSwipeReached)
        {
            AudioManager.Sounds.GumStretch.Stop();
            AudioManager.Sounds.GumShot.Play();
            m_animalController.OnRelease();
            m_isMinimalSwipeReached = false;
            return;
        } else if (Input.GetMouseButtonDown(0))
        {
            m_isMinimalSwipeReached = false;
            m_mouseOrigin = Input.mousePosition;
            return;
        } else if (Input.GetMouseButton(0))
        {
            float normalizedSwipe = NormalizedSwipeValue;
            // The origin moves to the point where the threshold is crossed, so the pull starts
            // from zero there instead of jumping.
            if (!m_isMinimalSwipeReached && normalizedSwipe < MininalNormalizedSwipeValue) {
                m_isMinimalSwipeReached = true;
                m_mouseOrigin = Input.mousePosition;
            }
            if (m_isMinimalSwipeReached)
            {
                // Rightward drag is clamped to 0; dragging 25% of the screen width to the left
                // gives -0.25 × 8 = -2.
                m_animalController.MoveTo(Mathf.Min(normalizedSwipe, 0f) * SwipeToAnimalMoveRatio);
            }
            return;
        } else
        {
            m_animalController.Rest();
            return;
        }                
    }

    /// <summary>
    /// Horizontal offset from m_mouseOrigin as a fraction of screen width: width 1000, origin x 600
    /// and pointer x 500 give -0.1.
    /// </summary>
    private float NormalizedSwipeValue
    {
        get { return -(m_mouseOrigin.x - Input.mousePosition.x) / Screen.width; }
    }
}
