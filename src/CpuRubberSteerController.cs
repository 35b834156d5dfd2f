/*
 * During the race countdown, pulls the rubber animal back: below 3 seconds left, m_distance drops
 * 3 units per second and is passed to MoveTo; at zero or below, OnRelease is called once and
 * movement stops.
 */
using UnityEngine;


public class CpuRubberSteerController : MonoBehaviour
{
    public RacingGameController m_racingGameController;
    public RubberAnimalController m_rubberAnimalController;

    private float m_distance;
    private float m_timeElapsed;
    private bool m_released = false;

    void Start ()
    {
        m_distance = 0;
        m_timeElapsed = 0;
    }

    void Update ()
    {
        m_timeElapsed += Time.deltaTime;

        if (m_racingGameController.CountdownTime <= 0.0f && !m_released)
        {
            m_rubberAnimalController.OnRelease ();
            m_released = true;
        }
        else if (m_racingGameController.CountdownTime < 3.0f && !m_released)
        {
            m_distance -= 3.0f * Time.deltaTime;
            m_rubberAnimalController.MoveTo (m_distance);
        }
    }
}
