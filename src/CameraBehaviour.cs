using UnityEngine;

public class CameraBehaviour : MonoBehaviour 
{
	#region Private members
	// The player that the camera will be focused on.
	private GameObject m_player;
	// The opponent that the camera will be focused on.
	private GameObject m_opponent;
	// The base target for the camera to focus on.
	private Vector3 m_baseTargetShift;
	// The base position of the camera.
	private Vector3 m_basePosition;
	// The base rotation of the camera.
	private Quaternion m_baseRotation;
	#endregion
	
	#region Unity methods
	public CameraBehaviour () {}
	
	void Awake ()
	{
		m_baseRotation = transform.rotation;
		m_basePosition = transform.position;
	}
	
	void Start()
	{
	}
	
	void Update () 
	{
		if (m_player != null && m_opponent != null)
		{
			Vector3 nextCameraTargetPosition = m_player.transform.position;
			nextCameraTargetPosition -= m_baseTargetShift + GetShakeNoise();
			
			transform.position = nextCameraTargetPosition;
			
			float dz = m_opponent.transform.position.z - m_player.transform.position.z;
			float dzRot = dz * 100f;
			
			// Clamp the rotation to be within the given range.
			dzRot = Mathf.Clamp(dzRot, -60f, 60.0f);
			
			transform.rotation = m_baseRotation;
			transform.RotateAround(m_player.transform.position, Vector3.up, dzRot);
		}
	}
	#endregion
	
	#region Public methods
	public void SetPlayerObject(GameObject player)
	{
		m_player = player;
		m_baseTargetShift = m_player.transform.position - transform.position;
	}
	
	public void SetOpponentObject(GameObject opponent)
	{
		m_opponent = opponent;
	}
	
	public void ResetPosition()
	{
		transform.position = m_basePosition;
		transform.rotation = m_baseRotation;
	}
	#endregion
	
	#region Private methods
	private Vector3 GetShakeNoise()
	{
		return Vector3.zero;
	}
	#endregion
}
