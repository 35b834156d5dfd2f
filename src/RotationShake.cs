/*
 * Wobbles the local rotation by slerping toward random tilts around the starting rotation, picking
 * a new target every 1/m_speed seconds. With m_duration set, the tilt angle follows m_rangeCurve
 * over that time; with zero, it stays at m_range.
 */
using UnityEngine;

public class RotationShake : MonoBehaviour
{
	public float m_range = 1.0f;
	public float m_speed = 1.0f;

	public float m_duration = 0.0f;
	public AnimationCurve m_rangeCurve;

	Quaternion m_next;
	Quaternion m_current;
	Quaternion m_base;

	float m_targetTime;
	float m_time;

	void Start()
	{
		m_base = transform.localRotation;
		m_current = m_base;
		CalcNextTarget();
	}

	void CalcNextTarget()
	{
		m_targetTime = 0.0f;
		m_next = m_base * Quaternion.AngleAxis(GetRange(), Random.onUnitSphere);
	}

	void Update()
	{
		m_targetTime += Time.deltaTime * m_speed;
		m_time += Time.deltaTime;
		// q is computed before the target switches, so the frame that reaches t ≥ 1 lands exactly
		// on the old target, since Slerp clamps t to [0, 1].
		Quaternion q = Quaternion.Slerp(m_current, m_next, m_targetTime);

		if (m_targetTime >= 1.0f)
		{
			m_current = m_next;
			CalcNextTarget();
		}

		transform.localRotation = q;
	}

	float GetRange()
	{
		// Example: m_duration 2 and m_time 1 scale m_range by the curve at 0.5; after 2 s the
		// clamp holds it at the curve's value at 1.
		return m_duration == 0.0f ? m_range : m_rangeCurve.Evaluate(Mathf.Clamp01(m_time / m_duration)) * m_range;
	}
}
