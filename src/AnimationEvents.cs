using UnityEngine;

/// <summary>
/// Animations could call a method directly from model in though in this case there will be no visual
/// component that will receive those events and display it
/// AnimationEvents is such visual representation
/// </summary>
public class AnimationEvents : MonoBehaviour
{
    /// <summary>
    /// Event that will be called once some animation starts.
    /// Useful for animation chaining
    /// </summary>
    public event EventHandler AnimationStarted;

    /// <summary>
    /// Event that will be called once some animation finishes.
    /// Useful for animation chaining
    /// </summary>
    public event EventHandler AnimationFinished;
      
    // #########################################################################
    // PRIVATE METHODS
    // #########################################################################
    /// <summary>
    /// This method will be called by animation and would invoke AnimationStarted event
    /// </summary>
    private void AnimationEvent_OnAnimationStarted()
    {
        if (AnimationStarted != null)
        {
            AnimationStarted(this);
        }
    }

    /// <summary>
    /// This method will be called by animation and would invoke AnimationFinished event
    /// </summary>
    private void AnimationEvent_OnAnimationFinished()
    {
        if (AnimationFinished != null)
        {
            AnimationFinished(this);
        }
    }
}
