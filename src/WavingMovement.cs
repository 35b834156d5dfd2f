using UnityEngine;

/// <summary>
/// A camera bob: a sine wave whose phase advances by Speed radians a second. WaveHeight swings
/// within ±heightRange; WaveRollAngle (radians) swings within ±angleRange at half the rate.
/// </summary>
public class WavingMovement
{
    private float m_heightRange;

    private float m_angleRange;

    private float m_phase;

    public WavingMovement(float heightRange, float angleRange)
    {
        m_heightRange = heightRange;
        m_angleRange = angleRange;
    }

    public float Speed { get; set; }

    public float WaveHeight { get; private set; }

    public float WaveRollAngle { get; private set; }

    public void Update(float deltaTime)
    {
        m_phase += Speed * deltaTime;
        WaveHeight = Mathf.Sin(m_phase) * m_heightRange;
        WaveRollAngle = Mathf.Sin(m_phase * 0.5f) * m_angleRange;
    }
}
