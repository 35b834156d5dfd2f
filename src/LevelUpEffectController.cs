/*
 * Relays three parameterless callbacks as notifications: fill start raises FadeInGlow, fill finish
 * raises EffectFinished, and the glow-out callback raises FadeOutGlow.
 */
using UnityEngine;

public class LevelUpEffectController : MonoBehaviour
{
    /// <summary>
    /// This is a plain delegate property, not an event, so assigning it replaces any earlier
    /// listener.
    /// </summary>
    public EventHandler EffectFinished { get; set; }
    public event EventHandler FadeOutGlow;
    public event EventHandler FadeInGlow;

    void AnimationEvent_FadeoOutGlow()
    {
        if ( FadeOutGlow != null ) FadeOutGlow( this );
    }

    void OnProgressFillFinished()
    {
        if ( EffectFinished != null ) EffectFinished( this );
    }

    void OnProgressFillStart()
    {
        if ( FadeInGlow != null ) FadeInGlow( this );
    }
}
