using UnityEngine;

/// <summary>
/// Pulls a position toward a target: the speed is m_speed scaled by the curve at the remaining
/// distance, and a step never passes the target.
/// </summary>
public class Spring
{
    private float m_speed;

    private AnimationCurve m_speedCurve;

    public Spring(float speed, AnimationCurve speedCurve)
    {
        m_speed = speed;
        m_speedCurve = speedCurve;
    }

    public Vector3 CalculatePosition(Vector3 current, Vector3 target, float deltaTime)
    {
        Vector3 offset = target - current;
        float distance = offset.magnitude;
        float step = m_speed * m_speedCurve.Evaluate(distance) * deltaTime;
        if (step >= distance)
        {
            return target;
        }
        return current + offset.normalized * step;
    }
}
