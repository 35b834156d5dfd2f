/*
 * Floats name tags above the player and the opponent. SetTags fills both tags and stores the
 * transforms to follow, and SetWorldCamera gives the camera to copy. Each Update first copies that
 * camera's pose and field of view onto the local camera. It then sets each tag 0.7 units above its
 * target, facing along the camera-to-tag line. A null camera or target skips its step.
 */
using UnityEngine;

public class MultiplayerTags : MonoBehaviour {

	public MpPlayerTag m_playerTag;
	public MpPlayerTag m_opponentTag;
	public Camera m_localCamera;
	
	private Transform m_playerTransform;
	private Transform m_opponentTransform;
	
	private Camera m_worldCamera;
	
	public void SetTags( string playerName, Texture2D playerPicture, Transform playerTransform,
	                          string opponentName, Texture2D opponentPicture, Transform opponentTransform ){
		m_playerTag.PlayerName = playerName;
		m_playerTag.PlayerPicture = playerPicture;
		
		m_opponentTag.PlayerName = opponentName;
		m_opponentTag.PlayerPicture = opponentPicture;
		
		m_playerTransform = playerTransform;
		m_opponentTransform = opponentTransform;
	}
	
	public void SetWorldCamera( Camera worldCamera ){
		m_worldCamera = worldCamera;
	}

	void Update () {
		
		// The camera is copied before the tags are placed, so the facing below uses this frame's
		// pose.
		if( m_worldCamera != null ){
			m_localCamera.transform.position = m_worldCamera.transform.position;
			m_localCamera.transform.rotation = m_worldCamera.transform.rotation;
			m_localCamera.transform.localScale = m_worldCamera.transform.localScale;
			m_localCamera.fieldOfView = m_worldCamera.fieldOfView;
		}
		
		if( m_playerTransform != null ){
			m_playerTag.transform.position = V3Map.AddY( m_playerTransform.position, 0.7f );
			Vector3 toCamera = ( m_playerTag.transform.position - m_localCamera.transform.position ).normalized;
			m_playerTag.transform.rotation = Quaternion.LookRotation( toCamera );
		}
		
		if( m_opponentTransform != null ){
			m_opponentTag.transform.position = V3Map.AddY( m_opponentTransform.position, 0.7f );
			Vector3 toCamera = ( m_opponentTag.transform.position - m_localCamera.transform.position ).normalized;
			m_opponentTag.transform.rotation = Quaternion.LookRotation( toCamera );
		}
	}
}
