/*
 * Models speed on an arctangent curve, speed(t) = 2v·atan(a·t)/π, which approaches v but never
 * reaches it. Acceleration and distance are its derivative and integral, and GetTimeAtSpeed
 * inverts it. Init divides the speed range up to GetMaxSpeed into equal gear bands, stores the
 * curve time of each boundary and selects gear 0. UpdateCurvePosition moves m_curvePosition toward
 * the current gear's boundary at one curve-second per second, GetCurrentSpeed reads the speed
 * there, and GearUp retargets the next boundary.
 */
using UnityEngine;

public class RacingMath
{
    /// <summary>
    /// Acceleration below which the curve counts as having reached its maximum speed;
    /// GetTimeToMaxSpeed solves for it.
    /// </summary>
    private static readonly float MinAccelerationValue = 0.5f;

    private float m_aParam;
    private float m_vParam;

    private float[] m_gearRatios;

	public float m_curvePosition;
	public float m_maxCurvePosition;

	public float m_curveChangeValue = 1.0f;

    public float m_destinationCurvePosition;

    public int m_currentGear;
    private int m_gearsCount;

    private float[] m_gearsPositions;

    public RacingMath(float accelerationParam, float speedParam)
    {
        m_aParam = accelerationParam;
        m_vParam = speedParam;
    }

    public float AccelerationParam
    {
        get
        {
            return m_aParam;
        }
    }

    public float SpeedParam
    {
        get
        {
            return m_vParam;
        }
    }

    public int GearsCount
    {
        get
        {
            return m_gearsCount;
        }
    }

    /// <summary>
    /// Derivative of GetSpeedAtTime, 2va/(π(a²t²+1)); for a=1 and v=10 it starts at about 6.37 at
    /// t=0 and falls toward zero.
    /// </summary>
    public float GetAccelerationAtTime(float time)
    {
        float a = 2 * m_vParam * m_aParam;
        float b = Mathf.PI * (m_aParam * m_aParam * time * time + 1);
        float acceleration = a / b;

        return acceleration;
    }

    public float GetSpeedAtTime(float time)
    {
        float speed = 2 * m_vParam * (Mathf.Atan(time * m_aParam) / Mathf.PI);

        return speed;
    }

    /// <summary>
    /// Inverse of GetSpeedAtTime; tan grows without bound as speed nears v, so this is meaningful
    /// only for speeds below v.
    /// </summary>
    public float GetTimeAtSpeed(float speed)
    {
        float time = Mathf.Tan(speed * Mathf.PI / (2 * m_vParam)) / m_aParam;

        return time;
    }

    /// <summary>
    /// Integral of speed from 0 to t, so the distance at t=0 is 0.
    /// </summary>
    public float GetDistanceAtTime(float time)
    {
        float a = time * Mathf.Atan(m_aParam * time) - Mathf.Log(m_aParam * m_aParam * time * time + 1) / (2 * m_aParam);
        float b = 2 * m_vParam;
        float distance = b * a / Mathf.PI;

        return distance;
    }

    /// <summary>
    /// Solves GetAccelerationAtTime(t) = 0.5 for t. With a=1 and v=10, t² = 20/(0.5π) − 1 ≈ 11.73,
    /// so t ≈ 3.42. If the starting acceleration 2va/π is already below 0.5, the square root's
    /// argument is negative and Mathf.Sqrt gives NaN.
    /// </summary>
    public float GetTimeToMaxSpeed()
    {
		float t = Mathf.Sqrt( 2.0f * m_vParam / ( MinAccelerationValue * m_aParam * Mathf.PI ) - 1.0f / ( m_aParam * m_aParam) );
		
		return t;
    }

    /// <summary>
    /// A fixed 5 units per second, independent of the curve parameters.
    /// </summary>
    public float GetSpeedDelta(float deltaTime)
    {
        return 5.0f * deltaTime;
    }

    /// <summary>
    /// For a=1 and v=10 this is 20·atan(3.42)/π ≈ 8.2, below the limit v.
    /// </summary>
    public float GetMaxSpeed()
    {
        float time = GetTimeToMaxSpeed();

        return GetSpeedAtTime(time);
    }

    /// <summary>
    /// Targets boundary gear+1, the top of the gear's speed band, and sets the direction sign
    /// toward it. It needs Init first, because m_gearsPositions is null until then, and gear+1 must
    /// not exceed gearsCount.
    /// </summary>
    private void SetGear(int gear)
    {
        m_currentGear = gear;
        m_destinationCurvePosition = m_gearsPositions[m_currentGear + 1];

        if (m_destinationCurvePosition >= m_curvePosition)
        {
            m_curveChangeValue = 1.0f;
        }
        else
        {
            m_curveChangeValue = -1.0f;
        }
    }

    /// <summary>
    /// Stops at gear gearsCount−1, whose target is the last boundary, the time of maximum speed.
    /// </summary>
    public void GearUp()
    {
        if (m_currentGear < m_gearsCount - 1)
        {
            SetGear(m_currentGear + 1);
        }
    }
    
    /// <summary>
    /// Has no body, so calling it leaves the gear and target unchanged.
    /// </summary>
    public void GearDown()
    {
    }

    /// <summary>
    /// Example: with 4 gears and a maximum speed of 8.2, speedStep is 2.05 and the boundaries are
    /// the times for speeds 0, 2.05, 4.1, 6.15 and 8.2; entry 0 is always time 0.
    /// </summary>
    private void CalcGearsPositions(int gearsCount)
    {
        m_gearsPositions = new float[gearsCount + 1];
        float maxSpeed = GetMaxSpeed();
        float speedStep = maxSpeed / gearsCount;
        for (int gearNum = 0; gearNum < gearsCount; ++gearNum)
        {
            m_gearsPositions[gearNum] = GetTimeAtSpeed(gearNum * speedStep);
        }
        // Computed from maxSpeed directly rather than from gearsCount·speedStep, so the last
        // boundary matches GetTimeToMaxSpeed apart from rounding.
        m_gearsPositions[gearsCount] = GetTimeAtSpeed(maxSpeed);
    }

    /// <summary>
    /// Moves at rate ±1 per second and snaps to the target when it passes it in the travel
    /// direction, so the position settles exactly on the boundary instead of oscillating.
    /// </summary>
    public void UpdateCurvePosition(float deltaTime)
    {
        m_curvePosition += m_curveChangeValue * deltaTime;

        if (m_curvePosition > m_destinationCurvePosition && m_curveChangeValue > 0.0f)
        {
            m_curvePosition = m_destinationCurvePosition;
        }
        else if (m_curvePosition < m_destinationCurvePosition && m_curveChangeValue < 0.0f)
        {
            m_curvePosition = m_destinationCurvePosition;
        }
    }

    /// <summary>
    /// Must run before GearUp. m_curvePosition starts at 0, so gear 0's target, boundary 1, lies
    /// ahead and the position rises.
    /// </summary>
    public void Init(int gearsCount)
    {
        m_gearsCount = gearsCount;
        CalcGearsPositions(gearsCount);
        SetGear(0);
    }

    /// <summary>
    /// m_curvePosition is a time on the speed curve, not elapsed race time, so speed follows gear
    /// targets rather than the clock.
    /// </summary>
    public float GetCurrentSpeed()
    {
        return GetSpeedAtTime(m_curvePosition);
    }
}
