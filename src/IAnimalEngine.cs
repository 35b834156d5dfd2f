/*
 * Holds the tuning values that drive a runner's engine, read either from an animal's stats or from
 * an opponent's settings, plus the abstract contract concrete engines implement. A nerf factor of
 * zero is always replaced by one, with an error logged. The contract covers per-frame updates,
 * speed queries and overrides, a bonus start and boost use, with events reporting boost progress,
 * boost start and end, and the end of the start phase.
 */
using System;
using UnityEngine;

public struct EngineParameters
{
    /// <summary>
    /// Sets only the nerf factor; chaining to this() zeroes every other value. Writing new
    /// EngineParameters() with no arguments runs the struct's implicit constructor instead, which
    /// leaves the nerf factor at zero.
    /// </summary>
    public EngineParameters( float nerfFactor = 1f )
        : this()
    {
        NerfFactor = nerfFactor;
    }

    /// <summary>
    /// Copies each value through the animal's stat lookup; start speed and gearbox stats are not
    /// read here.
    /// </summary>
    public EngineParameters( Animal animal )
        : this()
    {
        NerfFactor = animal.GetStatValue(EnginePropertyType.NerfFactor);
        if(NerfFactor == 0f)
        {
            Debug.LogError("Cannot set nerf factor to 0! Setting to 1.");
            NerfFactor = 1f;
        }
        AParam = animal.GetStatValue(EnginePropertyType.Acc);
        VParam = animal.GetStatValue(EnginePropertyType.Speed);
        BoostAccBonus = animal.GetStatValue(EnginePropertyType.BoostAccBonus);
        BoostSpeedBonus = animal.GetStatValue(EnginePropertyType.BoostSpeedBonus);
        BoostTime = animal.GetStatValue(EnginePropertyType.BoostTime);
    }

    /// <summary>
    /// Same values taken from the opponent's engine settings, with the same zero check on the nerf
    /// factor.
    /// </summary>
    public EngineParameters( GlobalSettingsData.Opponent opponent )
        : this()
    {
        NerfFactor = opponent.EngineParams.NerfFactor;
        if(NerfFactor == 0f)
        {
            Debug.LogError("Cannot set nerf factor to 0! Setting to 1.");
            NerfFactor = 1f;
        }
        AParam = opponent.EngineParams.AccParam;
        VParam = opponent.EngineParams.SpeedParam;
        BoostTime = opponent.EngineParams.BoostTime;
        BoostAccBonus = opponent.EngineParams.BoostAccBonus;
        BoostSpeedBonus = opponent.EngineParams.BoostSpeedBonus;
    }
    public float NerfFactor { get; set; }
    public float AParam { get; set; }
    public float VParam { get; set; }
    public float BoostTime { get; set; }
    public float BoostAccBonus { get; set; }
    public float BoostSpeedBonus { get; set; }
}

public abstract class IAnimalEngine
{
    public abstract event EventHandler<float> BoostTimeLeftChanged;
    public abstract event EventHandler BoostStarted;
    public abstract event EventHandler BoostFinished;
    public abstract event EventHandler StartFinished;

    public abstract void UpdateEngine(float deltaTime);

    public abstract float GetCurrentSpeed( bool ignoreBoost = false );

    public abstract float GetMaxSpeed();

    public abstract void SetCurrentSpeed(float speed);
  
    public abstract void StartWithBonus( float startSpeed, float endSpeed, float distance, float rubberPullDistance );

    public abstract void UseBoost();

    public abstract void StopBoost();

    public abstract bool CanUseBoost { get; }
  

    public abstract float BoostTime { get; }
  
    public abstract float BoostTimeLeft { get; }

    public abstract bool IsBoostActive { get; }

    public abstract bool IsStartBonusActive { get; }

    public abstract void DumpStats( float xShift );
}
