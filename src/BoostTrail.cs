/*
 * Stretches a trail along Z behind a target while active. StartTrail resets length and tint.
 * Update follows the target and grows the length by half the Z distance moved. StopTrial fades the
 * tint alpha from 0.3 to 0 over 0.4 seconds, then deactivates; the trail keeps stretching during
 * the fade.
 */
using UnityEngine;

public class BoostTrail : MonoBehaviour
{
	public Transform m_targetObject;
	public Renderer m_renderer;

	private Material m_boostMaterial;
	private Vector3 m_prevTargetPosition;
	private float m_trailLength;
	private bool m_isActive;

	// -------------------------------------------------------------------------

	void Start()
	{
		m_boostMaterial = m_renderer.material;
	}

	void Update() 
	{
		if (!m_isActive)
		{
			return;
		}

		// Example: moving 4 units forward in Z adds 2 to the length; moving backwards shortens it.
		float distanceTravelled = m_targetObject.position.z - m_prevTargetPosition.z;
		m_prevTargetPosition = m_targetObject.position;
		m_trailLength += distanceTravelled * 0.5f;
		transform.position = m_targetObject.position;
		transform.localScale = new Vector3(1.0f, 1.0f, m_trailLength); 
	}

	// -------------------------------------------------------------------------

	public void StartTrail()
	{
		// Stopping by name works because the fade is started by name. This keeps an earlier
		// StopTrial from deactivating a freshly restarted trail.
		StopCoroutine("StoppingTrail");
		m_prevTargetPosition = m_targetObject.position;
		m_trailLength = 0.0f;
		m_boostMaterial.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, 0.3f));
		transform.localScale = new Vector3(1.0f, 1.0f, 0.0f); 
		m_isActive = true;
	}

	public void StopTrial()
	{
		StartCoroutine("StoppingTrail");
	}

	// -------------------------------------------------------------------------

	private System.Collections.IEnumerator StoppingTrail()
	{
		float stoppingTime = 0.4f;
		float time = 0.0f;
		while (time < stoppingTime)
		{ 
			Color color = Color.white;
			color.a = (1.0f - (time / stoppingTime)) * 0.3f;
			m_boostMaterial.SetColor("_TintColor", color);
			time += Time.deltaTime;
			yield return null;
		}
		OnTrailStopped();
	}

	private void OnTrailStopped()
	{
		m_isActive = false;
	}
}
