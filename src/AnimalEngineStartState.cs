/*
 * Opening phase that moves the start speed from its initial value to the end speed over the start
 * distance, then signals the engine.
 */
using System.Linq;
using UnityEngine;

public class AnimalEngineStartState : AnimalEngineBaseState
{
    public AnimalEngineStartState( MathAnimalEngine engine ) : base( engine )
    {
    }

    public override void Update( float deltaTime )
    {
        m_engine.m_currentSpeedAtStart += m_engine.m_startAcceleration * deltaTime;
        // Floored at the end speed: end 5, speed 5.2, acceleration -10 and step 0.05 give 4.7,
        // raised to 5, which finishes the phase.
        m_engine.m_currentSpeedAtStart = Mathf.Max(m_engine.m_endSpeedAtStart, m_engine.m_currentSpeedAtStart);

        if(m_engine.m_currentSpeedAtStart <= m_engine.m_endSpeedAtStart)
            m_engine.OnStartingFinished();
    }

    public override float GetCurrentSpeed( bool ignoreBoost )
    {        
        return m_engine.m_currentSpeedAtStart;
    }

    public override void Enter()
    {
        // Acceleration comes from start speed, end speed and start distance; the current speed is
        // not reset here.
        m_engine.m_startAcceleration = Utils.CalcAcceleration(m_engine.m_startSpeedAtStart, m_engine.m_endSpeedAtStart, m_engine.m_distanceAtStart);
    }
}
