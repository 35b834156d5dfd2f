/*
 * Rubber-band phase that raises the engine's start speed toward its target over the rubber pull
 * distance, then tells the engine it is done.
 */
using System.Linq;
using UnityEngine;

public class AnimalEngineRubberAccelerateState : AnimalEngineBaseState
{
    public AnimalEngineRubberAccelerateState( MathAnimalEngine engine ) : base( engine )
    {
    }

    public override void Update( float deltaTime )
    {
        m_engine.m_currentSpeedAtStart += m_engine.m_startAcceleration * deltaTime;
        // Clamped to the target so the check below fires: target 10, speed 9.8, acceleration 20
        // and step 0.02 give 10.2, clamped to 10, which finishes the phase.
        m_engine.m_currentSpeedAtStart = Mathf.Min(m_engine.m_startSpeedAtStart, m_engine.m_currentSpeedAtStart);

        if(m_engine.m_currentSpeedAtStart >= m_engine.m_startSpeedAtStart)
            m_engine.OnRubberAccelerationFinished();
    }

    public override float GetCurrentSpeed( bool ignoreBoost )
    {        
        return m_engine.m_currentSpeedAtStart;
    }

    public override void Enter()
    {
        // Acceleration is derived from a speed of zero up to the start speed over the rubber pull
        // distance.
        m_engine.m_startAcceleration = Utils.CalcAcceleration(0, m_engine.m_startSpeedAtStart, m_engine.m_rubberPullDistance);
    }
}
