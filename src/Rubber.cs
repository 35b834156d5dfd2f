/*
 * Animates a slingshot band. While the target stays within m_stretchDistance ahead of this
 * transform in z, the chamber follows it, and both band points are aimed at and stretched to the
 * chamber handles. Once the target passes that limit, following stops for good and a coroutine
 * swings the chamber back and forth around the start position with damping until it settles. Every
 * move adds a Shaker offset.
 */
using UnityEngine;
using System.Collections;

public class Rubber : MonoBehaviour
{
	public Transform m_leftPoint;
	public Transform m_rightPoint;

	Transform m_target;
	Vector3 m_start;
	Vector3 m_current;

	public Transform m_chamber;

	public Transform m_chamberLeftHandle;
	public Transform m_chamberRightHandle;

	public float m_shakeRange = 0.1f;
	public float m_shakeSpeed = 3.0f;

	private Shaker m_shaker;

	public float m_stretchDistance;

	bool stopped_following = false;

	public void SetTarget(Transform target)
	{
		// The start position sits 0.25 above the target at the moment of this call; the spring
		// later oscillates about its z.
		m_start = target.position + new Vector3(0, 0.25f, 0);
		m_target = target;
	}

	void Start()
	{
		m_shaker = new Shaker(m_shakeRange, m_shakeSpeed);

		m_current.y = m_chamber.position.y;
	}

	void Update()
	{
		if (IsFollowing()) {
			MoveTo(m_target.position + new Vector3(0, 0.25f, -0.4f));
		}
	}

	public bool IsFollowing()
	{
		// Update calls this every frame. The first call that finds the limit exceeded sets
		// stopped_following, so SpringAround starts only once.
		if( ! stopped_following && m_target != null) {
			if( m_target.position.z < transform.position.z + m_stretchDistance ) {
				return true;
			}
			else
			{
				stopped_following = true;
				m_current = m_target.position;
				m_current.y = m_chamber.position.y;
				StartCoroutine(SpringAround());
				return false;
			}
		}
		return false;
	}

	IEnumerator SpringAround()
	{
		Vector3 velocity = new Vector3(0.0f, 0.0f, -10.0f);
		// Initial acceleration is proportional to how far the release point is from the start,
		// times 20.
		float acc = (m_start.z-m_current.z) * 20.0f;
		bool moving_back = true;

		// The loop ends once |velocity.z| falls below 0.01, leaving the chamber where it is.
		while( Mathf.Abs(velocity.z) >= 0.01f )
		{
			// On each crossing of the start z, velocity is divided by 1.75 and acceleration flips
			// sign and shrinks by 1.15, so −10 becomes about −5.7 after the first crossing.
			if ( (moving_back && m_current.z < m_start.z) || (!moving_back && m_current.z > m_start.z) )
			{
				velocity = velocity / 1.75f;
				acc = -acc / 1.15f;
				moving_back = !moving_back;
			}

			velocity.z += acc * Time.deltaTime; 
			m_current += velocity * Time.deltaTime;
			MoveTo(m_current);

			yield return null;
		}

	}

	void MoveTo(Vector3 target)
	{
		m_chamber.position = target;
		m_chamber.localPosition += m_shaker.GetShakeValue(Time.deltaTime);
		
		FollowTarget( m_leftPoint, m_chamberLeftHandle.position);
		FollowTarget( m_rightPoint, m_chamberRightHandle.position);
	}

	void FollowTarget(Transform point, Vector3 endPoint)
	{
		Vector3 r = point.position - endPoint;
		point.forward = r.normalized;
		// Requires a child named ScaleNode; its z scale equals the distance to the handle, so the
		// band stretches to reach it.
		Transform child = point.FindChild("ScaleNode");
		child.localScale = new Vector3(1.0f, 1.0f, r.magnitude * 1.0f);
	}
}
