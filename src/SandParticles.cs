/*
 * Keeps the sand particle object attached to the active camera and reparents it with a reset local
 * transform whenever the camera changes. Each LateUpdate it cancels the inherited world rotation
 * and pins the emitter's height.
 */
using UnityEngine;

public class SandParticles : MonoBehaviour
{
	public Transform m_emitter;
	private CamerasManager m_camerasManager;
	private float m_emitterYCoord = 0.2f;

	void Awake()
	{
		// Requires a CamerasManager in the scene when this wakes; otherwise subscribing throws.
		m_camerasManager = FindObjectOfType<CamerasManager>();
		m_camerasManager.CameraChanged += HandleCameraChanged;
	}

	void HandleCameraChanged(object sender, CamerasManager.CameraType data)
	{
		ChangeParent(m_camerasManager.ActiveCamera.transform);
	}

	void ChangeParent(Transform newParent)
	{
		transform.parent = newParent;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
	}

	void LateUpdate()
	{
		// Running in LateUpdate, after the camera has moved, overrides the rotation inherited from
		// the camera parent.
		transform.rotation = Quaternion.identity;

		Vector3 p = m_emitter.position;
		// Keeps the emitter's x and z but fixes its world y at m_emitterYCoord.
		m_emitter.position = new Vector3(p.x, m_emitterYCoord, p.z);
	}

}
