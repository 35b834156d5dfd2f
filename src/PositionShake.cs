/*
 * Makes the object wander randomly around its starting local position, moving one leg at a time
 * toward random points inside a sphere. The sphere's radius is m_range, optionally shaped over
 * m_duration seconds by m_rangeCurve.
 */
using System;
using UnityEngine;

public class PositionShake : MonoBehaviour
{
	public float m_range = 1f;

	public float m_speed = 1f;

	public float m_duration;

	public AnimationCurve m_rangeCurve;

	private Vector3 m_next;

	private Vector3 m_current;

	private Vector3 m_base;

	private float m_targetTime;

	private float m_time;

	private void Start()
	{
		this.m_base = this.transform.localPosition;
		this.m_current = this.m_base;
		this.CalcNextTarget();
	}

	private void CalcNextTarget()
	{
		this.m_targetTime = 0f;
		this.m_next = this.m_base + UnityEngine.Random.insideUnitSphere * this.GetRange();
	}

	private void Update()
	{
		// A leg lasts 1/m_speed seconds, so speed 4 gives 0.25 s per leg.
		this.m_targetTime += Time.deltaTime * this.m_speed;
		this.m_time += Time.deltaTime;
		// Lerp clamps t at 1, so the frame that overshoots lands exactly on the target before a
		// new leg begins.
		Vector3 vectorTarget = Vector3.Lerp(this.m_current, this.m_next, this.m_targetTime);
		if (this.m_targetTime >= 1f)
		{
			this.m_current = this.m_next;
			this.CalcNextTarget();
		}
		this.transform.localPosition = vectorTarget;
	}

	/// <summary>
	/// With duration 2 and 1 s elapsed, the range is curve(0.5) × m_range. After the duration has
	/// passed, the curve's end value holds.
	/// </summary>
	private float GetRange()
	{
		if (this.m_duration == 0f)
		{
			return this.m_range;
		}
		return this.m_rangeCurve.Evaluate(Mathf.Clamp01(this.m_time / this.m_duration)) * this.m_range;
	}
}
