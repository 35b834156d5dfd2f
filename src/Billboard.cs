/*
 * Turns this object to face the first active camera each LateUpdate. Candidates are collected once
 * in Awake. All cameras under the CamerasManager, inactive ones included, come first. They are
 * followed by enabled cameras whose culling mask shares a bit with cullingMask. Cameras created
 * later are never considered.
 */
using System.Collections.Generic;
using UnityEngine;

public class Billboard : MonoBehaviour
{
	private List<Camera> m_cameras;

	public int cullingMask = 1;

	// -------------------------------------------------------------------------

    private void Awake()
	{
		m_cameras = new List<Camera>();
		Camera[] cameras = new Camera[Camera.allCamerasCount];
		Camera.GetAllCameras(cameras);

        CamerasManager cameraManager = FindObjectOfType<CamerasManager>();
        if (cameraManager != null)
        {
            foreach (Camera camera in cameraManager.GetComponentsInChildren<Camera>(true))
            {
                m_cameras.Add(camera);
            }
        }

        // Additional cameras from built-in layer(s)
        foreach (Camera camera in cameras)
        {
            if ((camera.cullingMask & this.cullingMask) > 0)
            {
                m_cameras.Add(camera);
            }
        }
	}

	private void LateUpdate()
	{
		Camera camera = GetCurrentCamera();
		if (camera != null)
		{
			transform.LookAt(camera.transform);
		}
		else
		{
			Debug.LogError("BillboardError: no camera to look at");
		}
	}

	private Camera GetCurrentCamera()
	{
		foreach (Camera camera in m_cameras) 
		{
			// activeSelf checks only the camera's own object, not its parents.
			if (camera.gameObject.activeSelf)
			{
				return camera;
			}
		}

		return null;
	}
}
