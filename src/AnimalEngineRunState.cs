/*
 * Main running phase: each frame it advances the engine's position on its speed curve, and it
 * reads speed from that curve scaled by the boost bonus.
 */
using System.Linq;
using UnityEngine;

public class AnimalEngineRunState : AnimalEngineBaseState
{
    public AnimalEngineRunState( MathAnimalEngine engine ) : base( engine )
    {
    }

    public override void Update( float deltaTime )
    {
        // Boost is updated before the curve moves, so this frame's bonuses reflect any boost that
        // just ended.
        if( m_engine.IsBoostActive )
            m_engine.UpdateBoost( deltaTime );

        // Curve position grows at the rate given by the acceleration bonus, not by distance
        // travelled.
        m_engine.m_curvePosition += m_engine.TotalAccBonus * deltaTime;

        if(m_engine.IsChangingCurvePosition)
        {
            m_engine.m_changingCurvePositionTime = Mathf.Max(0, m_engine.m_changingCurvePositionTime - deltaTime);
            // While a shift is active its timer counts down and the position moves at the set
            // speed; both are floored at zero.
            m_engine.m_curvePosition = Mathf.Max(0, m_engine.m_curvePosition + m_engine.m_changingCurvePositionSpeed * deltaTime);
        }
    }

    public override float GetCurrentSpeed( bool ignoreBoost )
    {
        float speed = m_engine.GetSpeedAtTime( m_engine.m_curvePosition );

        // Curve speed 8 with speed bonus 1.25 gives 10; with ignoreBoost the bare 8 is returned.
        return speed * (ignoreBoost ? 1f : m_engine.TotalSpeedBonus);
    }
}
