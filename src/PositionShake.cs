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

	private Shaker m_shaker;

	private Vector3 m_base;

	private float m_time;

	private void Start()
	{
		this.m_base = this.transform.localPosition;
		this.m_shaker = new Shaker(this.GetRange(), this.m_speed);
	}

	private void Update()
	{
		this.m_time += Time.deltaTime;
		// The range is read when the next leg is chosen.
		this.m_shaker.ShakeRange = this.GetRange();
		this.m_shaker.ShakeSpeed = this.m_speed;
		this.transform.localPosition = this.m_base + this.m_shaker.GetShakeValue(Time.deltaTime);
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
