/*
 * Turns pull input into a slingshot pull on an animal, and Initialize must run first. MoveTo
 * scales the target z by m_gumSensitivity and clamps it at −m_gumStrength. It then moves the
 * animal back and speeds up its animation with depth, and plays the warm-up sound and raises
 * RubberStartPulling only once each. OnRelease plays the start sound and raises RubberReleased.
 */
using System;
using UnityEngine;

public class RubberAnimalController : MonoBehaviour
{
	public event EventHandler RubberStartPulling;
	public event EventHandler RubberReleased;

	public float m_gumStrength;
	public float m_gumSensitivity;
	public Rubber m_rubber;

	private Vector3 m_startingPosition;
	private AnimalView m_animal;

	private float m_pullValue;

	private bool m_warmupSoundPlayed;
    private bool m_pullStarted;

	public float PullValue
	{
		get
		{
			return m_pullValue;
		}
	}

	void Start()
	{
		m_warmupSoundPlayed = false;
	}

	void Update()
	{
	}

	public void Initialize(AnimalView animalView)
	{
		m_animal = animalView;
		m_rubber.SetTarget(m_animal.transform);
		m_startingPosition = m_animal.transform.position;
	}

	public void MoveTo(float targetZ)
	{
		targetZ = m_gumSensitivity * targetZ;
        
		// Only targets behind the starting z move the animal; other values are just recorded in
		// m_pullValue.
		if (targetZ < m_startingPosition.z)
		{
            if (targetZ != 0.0f && m_pullStarted == false)
            {
                m_pullStarted = true;
                OnRubberStartPulling();
            }

			if (targetZ < -m_gumStrength)
			{
				targetZ = -m_gumStrength;
			}

			Vector3 newPosition = new Vector3(m_animal.transform.position.x, m_animal.transform.position.y, targetZ);
			m_animal.transform.localPosition = newPosition;

			// Example: with m_gumStrength 2 and targetZ −1 the speed is 1 + 0.5·1.5 = 1.75, rising
			// to 2.5 at the clamp.
			m_animal.SetStartSlowAnimationSpeed(1.0f + Mathf.Abs(targetZ) / m_gumStrength * 1.5f);

			if (!m_warmupSoundPlayed)
			{
				m_warmupSoundPlayed = true;
				m_animal.PlaySound(AnimalView.AnimalSoundType.WarmUp, false);
			}
		}

		// Holds the clamped value while pulling, but the scaled and unclamped value otherwise.
		m_pullValue = targetZ;
	}

	public void Rest()
	{
	}

	public void OnRelease()
	{
		// The start sound plays only when RubberReleased has a subscriber.
		if (RubberReleased != null)
		{
			m_animal.PlaySound(AnimalView.AnimalSoundType.Start, false);
			RubberReleased(this);
		}
	}

	protected void OnRubberStartPulling()
	{
		if (RubberStartPulling != null)
		{
			RubberStartPulling(this);
		}
	}
}
