/*
 * Turns this object every frame to face the assigned target.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
	public GameObject m_target;

	void Update()
	{
		transform.LookAt(m_target.transform);
	}
}
