/*
 * Blows a padlock apart by playing the particle effect and turning each of the three parts into a
 * physics body pushed by its own direction impulse.
 */
using System.Collections.Generic;

using UnityEngine;

public class PadlockController : MonoBehaviour
{
	public Transform m_leftRingPart;
	public Transform m_rightRingPart;
	public Transform m_mainLockPart;
	
	private Transform[] m_lockParts;

	public ParticleSystem m_explodeParticles;

	private Vector3 m_leftRingForce = new Vector3(-1.0f, 1.0f, 0.0f); 

	private Dictionary<Transform, Vector3> m_lockForces;

	public float m_forceValue = 1.5f;

	public void ExplodePadlock()
	{
		m_explodeParticles.Play();

		foreach (Transform part in m_lockParts)
		{
			part.rigidbody.isKinematic = false;
			// The impulse is the part's direction times m_forceValue; with 1.5 the left ring gets
			// (-1.5, 1.5, -0.3).
			part.rigidbody.AddForce(m_forceValue * m_lockForces[part], ForceMode.Impulse);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.G))
		{
			ExplodePadlock();
		}
	}

	/// <summary>
	/// Builds the part list and direction table from the inspector fields, so all three must be
	/// assigned before Awake runs.
	/// </summary>
	void Awake()
	{
		m_lockParts = new Transform[] { m_leftRingPart, m_rightRingPart, m_mainLockPart };
		m_lockForces = new Dictionary<Transform, Vector3>()
		{
			{m_leftRingPart, new Vector3(-1.0f, 1.0f, -0.2f) },
			{m_rightRingPart, new Vector3(1.0f, 1.0f, -0.2f) },
			{m_mainLockPart, new Vector3(0.0f, -1.0f, -0.2f) }
		};
	}
}
