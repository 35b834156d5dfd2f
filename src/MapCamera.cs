/*
 * Drives the camera by scrubbing one animation clip, with each tier at a fixed normalized time,
 * and raises PositionChanged whenever the transform moves. GoToTier plays the clip toward a tier's
 * time at triple speed. NotifyTierReached then snaps exactly onto that time and marks the camera
 * as resting, which Peek requires before it samples a pan offset.
 */
using System;
using UnityEngine;

public class MapCamera : MonoBehaviour
{
    public event EventHandler PositionChanged;
    
    private AnimationState m_animState;
    private int m_currentTierIndex;
    private float[] m_normalizedTierTimes;

    private Vector3 m_prevCamPosition;
    private Quaternion m_prevCamRotation;
    private bool m_onTier;

    void Awake()
    {
        m_animState = animation["MapCameraAnimation"];
        m_onTier = true;
        m_normalizedTierTimes = new float[4];
        m_normalizedTierTimes[0] = 0.0f;
        m_normalizedTierTimes[1] = 0.5f;
        m_normalizedTierTimes[2] = 1.0f;
        m_currentTierIndex = 0;

        m_animState.normalizedTime = 0.0f;
        // With the state disabled, Play leaves the camera at time 0 until GoToTier enables it.
        m_animState.enabled = false;
        animation.Play("MapCameraAnimation");

        m_prevCamPosition = transform.position;
        m_prevCamRotation = transform.rotation;
    }
    
    void Update()
    {
        if (transform.position != m_prevCamPosition || transform.rotation != m_prevCamRotation)
        {
            m_prevCamPosition = transform.position;
            m_prevCamRotation = transform.rotation;
            if (PositionChanged != null) PositionChanged(this);
        }
    }

    public void GoToTier( int index )
    {
        if (m_animState.normalizedTime == m_normalizedTierTimes[index])
            return;
            
        m_currentTierIndex = index;
        
        // The speed sign picks the direction: from 0 toward tier 1 (0.5) the clip plays forward,
        // and from 1.0 back toward 0.5 it plays in reverse.
        if (m_animState.normalizedTime < m_normalizedTierTimes[index])
            m_animState.speed = 3.0f;
        else
            m_animState.speed = -3.0f;

        m_onTier = false;
        animation.Play("MapCameraAnimation");
        m_animState.enabled = true;
    }
    
    public void NotifyTierReached(int tierIndex)
    {
        // Arrivals at a tier that is no longer the target are ignored.
        if (m_currentTierIndex == tierIndex)
        {
            m_animState.normalizedTime = m_normalizedTierTimes[tierIndex];
            m_animState.enabled = true;
            animation.Sample();
            m_animState.enabled = false;

            m_onTier = true;
        }
    }
    
    public void Peek( float value )
    {
        if (!m_onTier)
			return;

        // The offset is relative to the resting tier: at tier 1 a value of 0.2 samples time 0.7,
        // and results are clamped to 0..1.
        m_animState.normalizedTime = Mathf.Clamp01(m_normalizedTierTimes[m_currentTierIndex] + value);
        m_animState.enabled = true;
        animation.Sample();
        m_animState.enabled = false;
    }
}
