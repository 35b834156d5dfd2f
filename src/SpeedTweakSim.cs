/*
 * Moves the object forward along z at m_speed and sends it back to the origin once past 190. Each
 * frame it also maps the speed linearly onto the playback rate of the Run animation.
 */
using UnityEngine;

public class SpeedTweakSim : MonoBehaviour
{
	public float m_speed = 0.0f;
	public float m_minSpeed = 5.0f;
	public float m_minAnimSpeed = 0.5f;
	public float m_maxSpeed = 25.0f;
	public float m_maxAnimSpeed = 3.0f;

	// Update is called once per frame
	void Update ()
	{
	    if (transform.position.z > 190.0f)
	    {
			transform.position = Vector3.zero;
		}
	    transform.position = new Vector3(0, 0, transform.position.z + m_speed * Time.deltaTime);
		
		// Speed is clamped to the min and max range first. Speed 15 gives lerp 0.5 and rate 1.75,
		// and the default speed 0 clamps to 5, giving rate 0.5.
		float lerp = (Mathf.Clamp(m_speed, m_minSpeed, m_maxSpeed) - m_minSpeed) / (m_maxSpeed - m_minSpeed);
		animation["Run"].speed = Mathf.Lerp(m_minAnimSpeed, m_maxAnimSpeed, lerp);
	}
}
