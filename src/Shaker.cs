/*
 * Wanders randomly around zero, moving one leg at a time toward random points inside a sphere of
 * radius ShakeRange. GetShakeValue returns the offset from the rest position; a range change
 * applies from the next leg on.
 */
using UnityEngine;

public class Shaker
{
    private Vector3 m_next;

    private Vector3 m_current;

    private float m_targetTime;

    public Shaker(float range, float speed)
    {
        ShakeRange = range;
        ShakeSpeed = speed;
        CalcNextTarget();
    }

    public float ShakeRange { get; set; }

    public float ShakeSpeed { get; set; }

    public Vector3 GetShakeValue(float deltaTime)
    {
        // A leg lasts 1/ShakeSpeed seconds, so speed 4 gives 0.25 s per leg.
        m_targetTime += deltaTime * ShakeSpeed;
        // Lerp clamps t at 1, so the call that overshoots lands exactly on the target before a
        // new leg begins.
        Vector3 value = Vector3.Lerp(m_current, m_next, m_targetTime);
        if (m_targetTime >= 1f)
        {
            m_current = m_next;
            CalcNextTarget();
        }
        return value;
    }

    private void CalcNextTarget()
    {
        m_targetTime = 0f;
        m_next = Random.insideUnitSphere * ShakeRange;
    }
}
