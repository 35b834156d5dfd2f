using UnityEngine;

public class MoveAroundSphere : MonoBehaviour
{
	[Range(0, 1)]
	public float m_offset; //in percent of the period - so the animal can not be syncronized with the others

	private float m_timeElapsed;
	private float m_radius = 0.3f;
	private float m_period = 2.0f;

	void Start () {
		m_timeElapsed += m_period * m_offset;
	}

	void Update () 
	{
		UpdateTime ();
		UpdatePosition ();
	}

	private void UpdatePosition()
	{
		Vector2 latAndLong = GetLatitudeAndLongitude (m_timeElapsed);
		transform.localPosition = CartesianToSpherical (m_radius, latAndLong.x, latAndLong.y);
	}

	private void UpdateTime()
	{
		m_timeElapsed += Time.deltaTime;
		if(m_timeElapsed > 2.0f * m_period)
			m_timeElapsed = 0;
	}

	private Vector3 CartesianToSpherical(float radius, float latitude, float longitude)
	{
		float phi = Mathf.PI / 2.0f - latitude;
		return new Vector3 (Mathf.Sin(phi) * Mathf.Cos(longitude), Mathf.Sin(phi) * Mathf.Sin(longitude), Mathf.Cos(phi)) * radius;
	}

	private Vector2 GetLatitudeAndLongitude(float t)
	{
		const float FULL_RANGE_RAD = 2.0f * Mathf.PI;

		//t is from 0 to 2 - go to circle phi=(0:360) theta=(0:360)
		if(t <= m_period) 
			return new Vector2(FULL_RANGE_RAD * t * (1.0f / m_period), 2.0f * FULL_RANGE_RAD * t * (1.0f / m_period));
		
		//t is from 2 to 4 - go back circle phi=(360:0) theta=(360:0)
		return new Vector2(FULL_RANGE_RAD * (1.0f / m_period) * (m_period - t), 2.0f * FULL_RANGE_RAD * (1.0f / m_period) * (m_period - t));
	}
}
