/*
 * Records the object's starting world position and rotation in Awake and exposes them read-only;
 * later movement does not change them.
 */
using UnityEngine;

public class LookAtOpponentCam : MonoBehaviour
{
	public float m_distance;
	private Vector3 m_position;
	private Quaternion m_rotation;

	public Vector3 Position { get { return m_position; } }
	public Quaternion Rotation { get { return m_rotation; } }

	void Awake()
	{
		m_position = transform.position;
		m_rotation = transform.rotation;
	}
}
