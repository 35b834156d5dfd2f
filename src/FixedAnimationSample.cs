/*
 * Exposes an animation clip and a 0 to 1 time in the inspector; Update does nothing.
 */
using System;
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(Animation))]
public class FixedAnimationSample : MonoBehaviour
{
    [Range(0f, 1f)]
    public float animationTime;

    public AnimationClip animationClip;

    public void Update()
    {
    }
}
