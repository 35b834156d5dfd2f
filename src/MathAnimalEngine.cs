/*
 * Models a racer's speed as a function of time on an arctangent curve and uses m_curvePosition as
 * the time coordinate. A race goes through states. StartWithBonus enters the rubber-acceleration
 * state, OnRubberAccelerationFinished moves to the start-bonus state, and OnStartingFinished sets
 * the exit speed, moves to the run state and raises StartFinished. StartWithBonus must be called
 * before GetCurrentSpeed or UpdateEngine, because those calls go to the active state. Boost is a
 * limited time budget that UpdateBoost uses up, and while it lasts it multiplies speed and
 * acceleration.
 */
using UnityEngine;
using System;
using P31;

/// <summary>
/// Animal engine, for which the speed depends on the time, with a state pattern.
/// </summary>
public class MathAnimalEngine : IAnimalEngine
{

	public MathAnimalEngine(EngineParameters engineParameters)
	{
		m_engineParameters = engineParameters;
		// Scales the speed limit and all boost values by NerfFactor in place. For example, VParam
		// 10 with NerfFactor 0.9 becomes 9.
		m_engineParameters.VParam *= m_engineParameters.NerfFactor;
		m_engineParameters.BoostTime *= m_engineParameters.NerfFactor;
		m_engineParameters.BoostSpeedBonus *= m_engineParameters.NerfFactor;
		m_engineParameters.BoostAccBonus *= m_engineParameters.NerfFactor;

		m_boostTimeLeft = m_engineParameters.BoostTime;

		m_maxSpeed = 0.0f;
		Reset();
	}
	
	public float			m_startSpeedAtStart;
	public float			m_endSpeedAtStart;
	public float			m_distanceAtStart;
	public float			m_startAcceleration;
	public float			m_currentSpeedAtStart;
	public float			m_rubberPullDistance;

	public EngineParameters m_engineParameters;

	private float			m_maxSpeed;
	private AnimalEngineBaseState		m_activeState;
	
	// Changing engine position over time (dynamic spriting)
	public float			m_curvePosition;
	/// <summary>
	/// Rate of change of m_curvePosition, set by SetCurrentSpeedSmoothly as the time gap divided by
	/// the duration.
	/// </summary>
	public float			m_changingCurvePositionSpeed;		// positive == get faster
	public float			m_changingCurvePositionTime;		// positive = time left to finish changing
	public float CurvePosition { get { return m_curvePosition; } }
	public bool IsChangingCurvePosition { get { return m_changingCurvePositionTime > 0f; } }

	#region IAnimalEngine implementation

	public override event EventHandler<float> BoostTimeLeftChanged;
	public override event EventHandler BoostStarted;
	public override event EventHandler BoostFinished;

	public override event EventHandler StartFinished;

	private static readonly float MinAccelerationValue = 0.00001f;

	#endregion

	#region Boost
	private bool m_isUsingBoost;
	private float m_boostTimeLeft;

	public override bool CanUseBoost { get { return m_boostTimeLeft > 0; } }
	public override float BoostTime { get { return m_engineParameters.BoostTime; } }
	public override float BoostTimeLeft { get { return m_boostTimeLeft; } }

	/// <summary>
	/// Boost counts as active only while it is switched on and time remains. Once the time runs
	/// out, both speed bonuses fall back to 1.
	/// </summary>
	public override bool IsBoostActive { get { return m_isUsingBoost && m_boostTimeLeft > 0; } }
	public override bool IsStartBonusActive { get { return m_activeState is AnimalEngineStartState; } }

	public override void UseBoost()
	{
		// Ignored while boost is already on or when the budget is spent.
		if (m_isUsingBoost || !CanUseBoost) return;
		
		m_isUsingBoost = true;
		
		if (BoostStarted != null) BoostStarted(this);
	}

	public override void StopBoost()
	{
		if (!IsBoostActive)
			return;

		m_isUsingBoost = false;
		// Stopping forfeits the remaining budget, so CanUseBoost is false afterwards.
		m_boostTimeLeft = 0;
		if (BoostFinished != null) BoostFinished(this);
	}

	public float TotalSpeedBonus { get {
		float bonus = IsBoostActive ? m_engineParameters.BoostSpeedBonus : 1;
		return bonus;
	} }
	public float TotalAccBonus { get {
		float bonus = IsBoostActive ? m_engineParameters.BoostAccBonus : 1;
		return bonus;
	} }

	#endregion

	public void Reset()
	{
		m_curvePosition = 0.0f;
		m_maxSpeed = 0.0f;
		m_isUsingBoost = false;
		m_boostTimeLeft = m_engineParameters.BoostTime;
	}
	
	public override float GetCurrentSpeed(bool ignoreBoost = false)
	{
		return m_activeState.GetCurrentSpeed(ignoreBoost);
	}
	
	public override float GetMaxSpeed()
	{
		if(m_maxSpeed == 0.0f)
		{
			// lazy calculation
			float maxTime = GetTimeToMaxSpeed();
			m_maxSpeed = GetSpeedAtTime(maxTime);
		}
		// We don't really want to reach the max speed. It is normalized with 0.95
		return m_engineParameters.VParam * 0.95f;
	}

	public override void SetCurrentSpeed(float speed)
	{
		// The speed is capped at 0.95·VParam before inversion, because GetTimeAtSpeed grows
		// without bound near VParam.
		m_curvePosition = GetTimeAtSpeed(Mathf.Min(speed, GetMaxSpeed()));
	}
	
	public void SetCurrentSpeedSmoothly(float speed, float changeDuration)
	{
		// changeDuration must be positive, because it divides the time gap.
		m_changingCurvePositionTime = changeDuration;
		float finalTime = GetTimeAtSpeed(Mathf.Min(speed, GetMaxSpeed()));
		float timeDifference = finalTime - m_curvePosition;
		m_changingCurvePositionSpeed = timeDifference / changeDuration;
	}
	public override void StartWithBonus(float startSpeed, float endSpeed, float distance, float rubberPullDistance)
	{
		m_startSpeedAtStart = startSpeed;
		m_endSpeedAtStart = endSpeed;
		m_distanceAtStart = distance;
		m_rubberPullDistance = rubberPullDistance;
		m_currentSpeedAtStart = 0;
		SetState(new AnimalEngineRubberAccelerateState(this));
	}

    public override void UpdateEngine(float deltaTime)
    {
    	m_activeState.Update(deltaTime);
    }
	#region Utility functions

	public float GetSpeedAtTime(float time)
	{
		float aParam = m_engineParameters.AParam;
		float vParam = m_engineParameters.VParam;
		// Speed is 0 at time 0 and rises toward VParam. With VParam 10 and AParam 1, t = 1 gives
		// 2·10·(π/4)/π = 5, half of VParam.
		return (2.0f * vParam * Mathf.Atan(time * aParam)) / Mathf.PI; // transformed for continuous acceleration with 0 at start;
	}
	
	public float GetAccelerationAtTime(float time)
	{
		float aParam = m_engineParameters.AParam;
		float vParam = m_engineParameters.VParam;
		// Derivative of GetSpeedAtTime. It peaks at time 0 and falls toward zero.
		return (2.0f * aParam * vParam) / (Mathf.PI * ((aParam * aParam * time * time) + 1.0f));
	}
	
	public float GetDistanceAtTime(float time)
	{
		float aParam = m_engineParameters.AParam;
		float vParam = m_engineParameters.VParam;
		// Integral of GetSpeedAtTime from 0, so distance at time 0 is 0.
		return (2.0f * vParam * (time * Mathf.Atan(aParam * time) - Mathf.Log((aParam * aParam * time * time) + 1.0f) / (2.0f * aParam))) / Mathf.PI;
	}

	public float GetTimeAtDistance(float distance)
	{
		// Coarse-to-fine search with steps of 10, 1, 0.1 and 0.01. Each pass restarts at the last
		// time whose distance was below the target. Example: if the target lies between t = 20 and
		// t = 30, pass one leaves 20, and pass two steps from 20 by 1. The result is the last time
		// below the target, at 0.01 precision. A target of 0 or less returns 0.
		float increment = 10;
		float calcTime = 0;
		float lastLowTime = calcTime;
		// try to get to the approx. time of that distance.
		int numberOfIterations = 4;
		float calcDistance = 0;
		for (int i = 0; i < numberOfIterations; i++)
		{
			do
			{
				calcDistance = GetDistanceAtTime(calcTime);
				if (distance == calcDistance)
				{
					return calcTime;
				}
				else if (calcDistance < distance)
				{
					lastLowTime = calcTime;
				}
				calcTime += increment;
			} while (calcDistance < distance);
			calcTime = lastLowTime;
			increment *= 0.1f;
		}
		return lastLowTime;
	}

	private float GetTimeToMaxSpeed()
	{
		float aParam = m_engineParameters.AParam;
		float vParam = m_engineParameters.VParam;
		// get actual time
		return Mathf.Sqrt(((2.0f * vParam) / (MinAccelerationValue * aParam * Mathf.PI)) - (1.0f/(aParam * aParam)));
	}

	public void UpdateBoost(float deltaTime)
	{
		// Clamps at zero. Reaching zero switches boost off and raises BoostFinished.
		m_boostTimeLeft = Mathf.Max(0, m_boostTimeLeft - deltaTime);
		if (BoostTimeLeftChanged != null) BoostTimeLeftChanged(this, m_boostTimeLeft);
		if (m_boostTimeLeft == 0)
		{
			m_isUsingBoost = false;
			if (BoostFinished != null) BoostFinished(this);
		}

	}

	private float GetTimeAtSpeed(float speed)
	{
		float aParam = m_engineParameters.AParam;
		float vParam = m_engineParameters.VParam;
		// Inverse of GetSpeedAtTime. With VParam 10 and AParam 1, speed 5 gives tan(π/4)/1 = 1.
		// The cap of 0.95·VParam gives about 12.7/AParam.
		float timeAtSpeed = Mathf.Tan(speed * Mathf.PI / (2.0f * vParam)) / aParam;
		return timeAtSpeed;
	}

	#endregion
	public override void DumpStats(float xShift) { }

	private void SetState(AnimalEngineBaseState state)
	{
		// Leave runs on the outgoing state before Enter runs on the new one. The first call has no
		// state to leave.
		if (m_activeState != null)
			m_activeState.Leave();

		m_activeState = state;
		m_activeState.Enter();
	}

	public void OnStartingFinished()
	{
		// Places the curve at the exit speed of the start phase before the run state takes over.
		SetCurrentSpeed(m_endSpeedAtStart);
		SetState(new AnimalEngineRunState(this));
		if (StartFinished != null) StartFinished(this);
	}

	public void OnRubberAccelerationFinished()
	{
		SetState(new AnimalEngineStartState(this));
	}

}
