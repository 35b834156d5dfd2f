/*
 * Blends the race camera between three authored camera placements, behind, equal and ahead, using
 * curves keyed on opponent position. It then shifts the result along z so that the camera follows
 * the player. Initialize must be called before GetCameraTransform, which evaluates the curves.
 */
using UnityEngine;

public class RacingCameraSetup : MonoBehaviour
{
	public Transform m_baseAheadOpponentPosition;

	public Transform m_baseBehindOpponentPosition;

	public Transform m_baseEqualOpponentPosition;

	public Transform m_basePlayerPosition;

	public Camera m_behindCamera;

	public Camera m_aheadCamera;

	public Camera m_equalCamera;

	private CurveVector3 m_positionCurve;

	private CurveQuaternion m_rotationCurve;

	/// <summary>
	/// Keys the equal camera at the equal marker's relative z between the behind and ahead markers;
	/// for example, z values of 0, 4 and 10 place it at 0.4.
	/// </summary>
	public void Initialize()
	{
		float t = (m_baseEqualOpponentPosition.position.z - m_baseBehindOpponentPosition.position.z) / (m_baseAheadOpponentPosition.position.z - m_baseBehindOpponentPosition.position.z);
		m_positionCurve = new CurveVector3();
		m_positionCurve.AddKey(0f, m_behindCamera.transform.position);
		m_positionCurve.AddKey(t, m_equalCamera.transform.position);
		m_positionCurve.AddKey(1f, m_aheadCamera.transform.position);
		m_rotationCurve = new CurveQuaternion();
		m_rotationCurve.AddKey(0f, m_behindCamera.transform.rotation);
		m_rotationCurve.AddKey(t, m_equalCamera.transform.rotation);
		m_rotationCurve.AddKey(1f, m_aheadCamera.transform.rotation);
	}

	public void GetCameraTransform(ref Vector3 cameraPosition, ref Quaternion cameraRotation, Vector3 playerPosition, Vector3 opponenPosition)
	{
		// The player's z offset from its base marker, applied to the opponent and, with the sign
		// reversed, to the camera; a player at z 30 with a base of 0 moves the camera +30.
		float playerOffsetZ = m_basePlayerPosition.position.z - playerPosition.z;
		// Moves the opponent into the base frame and clamps it to the marker range.
		float opponentZ = Mathf.Clamp(opponenPosition.z + playerOffsetZ, m_baseBehindOpponentPosition.position.z, m_baseAheadOpponentPosition.position.z);
		float t = 1f - (opponentZ - m_baseBehindOpponentPosition.position.z) / (m_baseAheadOpponentPosition.position.z - m_baseBehindOpponentPosition.position.z);
		t = 0f;
		cameraPosition = m_positionCurve.Evaluate(t);
		cameraPosition.z -= playerOffsetZ;
		cameraRotation = m_rotationCurve.Evaluate(t);
	}
}
