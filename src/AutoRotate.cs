/*
 * Spins this object about the world Z axis at m_speed degrees per second, replacing its rotation
 * each frame with the accumulated angle.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour 
{
	public float m_speed = 1.0f;

	private float m_angle;

	// -------------------------------------------------------------------------

	void Update() 
	{
		m_angle += m_speed * Time.deltaTime;
        transform.rotation = Quaternion.AngleAxis(m_angle, Vector3.forward);
	}
}
