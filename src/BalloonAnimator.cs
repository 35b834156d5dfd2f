/*
 * Start records each balloon's initial height and a random phase. Then each frame sets every
 * balloon's Y to that height plus a sine of the shared elapsed time, leaving X and Z untouched.
 * The arrays are indexed in parallel with m_balloons, so that array must not grow after Start.
 */
using UnityEngine;

/// <summary>
/// Animates balloons making them float slightly up and down.
/// </summary>
public class BalloonAnimator : MonoBehaviour
{
    // -------------------------------------------------------------------------
	// Unity inspector properties.
    // -------------------------------------------------------------------------
    public Transform[] m_balloons; // Balloons to animate.
    // -------------------------------------------------------------------------

    private float[] m_offsets; // Offsets of up-down movements. Random number.
    private float[] m_startingYCoords; // Starting Y coordinates of the balloons.
    private float m_timeElapsed; // Time elapsed since start.

    // -------------------------------------------------------------------------

    private void Start()
    {
        m_offsets = new float[m_balloons.Length];
        m_startingYCoords = new float[m_balloons.Length];
        for (int i = 0; i < m_balloons.Length; i ++)
        {
            // Because the offset is added to time before scaling by 0.25, this 0 to 2π range
            // shifts the phase by only 0 to π/2.
            m_offsets[i] = Random.Range(0.0f, 2.0f * Mathf.PI);
            m_startingYCoords[i] = m_balloons[i].position.y;
        }
    }

    private void Update()
    {
        UpdateTime();
        for (int i = 0; i < m_balloons.Length; i ++)
        {
            UpdatePosition(i);
        }
    }

    // -------------------------------------------------------------------------

    private void UpdateTime()
    {
        m_timeElapsed += Time.deltaTime;
    }

    private void UpdatePosition(int balloonIndex)
    {
        Vector3 pos = m_balloons[balloonIndex].transform.position;
        pos.y = m_startingYCoords[balloonIndex] + GetY(m_timeElapsed, m_offsets[balloonIndex]);
        m_balloons[balloonIndex].transform.position = pos;
    }

    private float GetY(float time, float offset)
    {
        // The amplitude is 2 units and the period is 2π/0.25, about 25 seconds.
        return 2.0f * Mathf.Sin(0.25f * (time + offset));
    }
}
