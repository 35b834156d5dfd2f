/*
 * Flies a decorative flower along a curve sampled from elapsed time: x grows linearly, y bobs on a
 * sine wave around the start height, and z follows a line in x. Initialize takes the start point
 * from the current transform, so place the flower before calling it. Update resamples the curve
 * every frame and raises ReachedDestination once x passes the target.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class LittleFlyingFlower : MonoBehaviour
{
	public event EventHandler ReachedDestination;

	private Vector3 m_position;
	private Vector3 m_startPosition;
	private float m_timeElapsed;

	private float m_yOffset;
	private float m_xDestination;
	private bool m_reachedDestination;

	private PositionCurves m_timeToPosition;

	private delegate float FloatToFloat(float t);

	private struct PositionCurves
	{
		public FloatToFloat X;
		public FloatToFloat Y;
		public FloatToFloat Z;

		public Vector3 GetPosition(float time)
		{
			float posX = X(time);
			float posY = Y(time);
			float posZ = Z(posX);
			return new Vector3(posX, posY, posZ);
		}
	}

	private FlowerSpawner.MinMax m_yAmplitude = new FlowerSpawner.MinMax(0.05f, 0.1f);
	private Vector3 m_velocity = new Vector3(0.2f, 0.9f, 0.1f);
	private FlowerSpawner.MinMax m_xVelocityRange = new FlowerSpawner.MinMax(0.1f, 0.2f);

	public void Initialize(float yOffset, float targetXCoord, bool prewarm)
	{
		m_yOffset = yOffset;
		m_xDestination = targetXCoord;
		m_reachedDestination = false;
		// Prewarm starts the clock up to 8 seconds in, so the flower first appears partway along
		// its path, up to 1.6 units ahead in x at the top speed.
		m_timeElapsed = prewarm ? UnityEngine.Random.Range(0, 8f) : 0;
		SetUpPosition();
		SetUpPositionCurves();
		StartAnimation();
	}

	private void SetUpPosition()
	{
		m_position = transform.position;
		m_startPosition = m_position;
	}

	private void SetUpPositionCurves()
	{
		m_timeToPosition = new PositionCurves();

		// target line for x axis derived from formula = ax + b
		float xVelocity = UnityEngine.Random.Range(m_xVelocityRange.min, m_xVelocityRange.max);
		m_timeToPosition.X = (t) => xVelocity * t + m_startPosition.x;

		// time curve for y axis derived from formula = sin(vx + k)
		float amplitude = UnityEngine.Random.Range(m_yAmplitude.min, m_yAmplitude.max);
		m_timeToPosition.Y = (t) => amplitude * Mathf.Sin(m_velocity.y * t + m_yOffset) + m_startPosition.y;

		// end z coordinate is random between z-coord range and excluded z-coord range
		float endZ = m_startPosition.z < FlowerSpawner.m_excludedZRange.min ? UnityEngine.Random.Range(FlowerSpawner.m_zCoordRange.min, FlowerSpawner.m_excludedZRange.min)
			: UnityEngine.Random.Range(FlowerSpawner.m_excludedZRange.max + 0.2f, FlowerSpawner.m_zCoordRange.max);

		// derived z-axi formula = ax + b
		float zVelocity = (m_startPosition.z - endZ) / (2 * m_startPosition.x);
		// Z is evaluated on x, not time, and end z stays on the start's side of the excluded band;
		// the line runs through (start x, start z) and (minus start x, end z), e.g. start x -2,
		// start z 1, end z 3 gives slope (1-3)/(-4) = 0.5 and b 2, so z is 1 at x -2 and 3 at x 2.
		float b = (m_startPosition.z + endZ) / 2;
		m_timeToPosition.Z = (t) => zVelocity * t + b;
	}

	private void StartAnimation()
	{
		animation.Play();
		// Starting the rotate clip at a random time keeps neighbouring flowers from spinning in
		// step.
		animation["FlowerRotate"].time = UnityEngine.Random.Range(0, animation.GetClip("FlowerRotate").length);
	}

	private void DrawCurve()
	{
		// visual check if it's working properly - can be used when fighting with min-max range values
		Debug.DrawLine(m_timeToPosition.GetPosition(0), m_timeToPosition.GetPosition(15), UnityEngine.Color.red, 60);
	}

	private void Update()
	{
		m_timeElapsed += UnityEngine.Time.deltaTime;
		UpdatePosition();
		CheckIfDestinationReached();
	}

	private void CheckIfDestinationReached()
	{
		// The flag is set only when a handler exists, so a crossing with no subscriber leaves it
		// false and the event fires on a later frame once one subscribes.
		if (!m_reachedDestination && m_position.x >= m_xDestination && ReachedDestination != null)
		{
			m_reachedDestination = true;
			ReachedDestination(this);
		}
	}

	private void UpdatePosition()
	{
		m_position = m_timeToPosition.GetPosition(m_timeElapsed);
		transform.position = m_position;
	}
}
