/*
 * Base for the engine's speed phases: each state reads and writes fields on the shared engine, and
 * these defaults do nothing and report zero speed.
 */
using UnityEngine;

public class AnimalEngineBaseState
{
    protected MathAnimalEngine m_engine;    

    public AnimalEngineBaseState(MathAnimalEngine engine)
    {
        m_engine = engine;
    }

    public virtual void Update( float deltaTime )
    {        
    }

    public virtual float GetCurrentSpeed( bool ignoreBoost )
    {
        return 0;
    }

    public virtual void Enter()
    {
    }

    public virtual void Leave()
    {
    }
}
