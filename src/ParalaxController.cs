/*
 * Moves each parallax layer along z so that, as the gameplay camera travels from trackStart to
 * trackEnd, it passes from the layer's Start marker to its End marker. A separate parallax camera
 * is also kept at the gameplay camera's pose. SetCurrentCamera and SetTrackData must both be
 * called before anything moves.
 */
using UnityEngine;

public class ParalaxController : MonoBehaviour {
	
	public Camera m_parallaxCamera;
	public GameObject[] m_parallaxObjects;
	private ParallaxObjectData[] m_parallaxesData;

	public struct ParallaxObjectData
	{
		public float m_basePosition;
		public float m_size;
		public float m_start;
		public float m_end;
	}
	
	private Camera m_camera;
	private float m_trackStart;
	private float m_trackEnd;

	// Use this for initialization
	void Start ()
	{
		m_parallaxesData = new ParallaxObjectData[m_parallaxObjects.Length];

		for (int i=0; i<m_parallaxObjects.Length; i++)
		{
			m_parallaxesData[i] = GetParallaxData(m_parallaxObjects[i]);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Does nothing until SetCurrentCamera has supplied a camera.
		if(m_camera == null)
		{
			return;
		}

		m_parallaxCamera.transform.position = m_camera.transform.position;
		m_parallaxCamera.transform.rotation = m_camera.transform.rotation;

		// 0 at trackStart and 1 at trackEnd; equal start and end values divide by zero.
		float currentAnimalPos = (m_camera.transform.position.z - m_trackStart) / (m_trackEnd - m_trackStart);

		for (int i=0; i<m_parallaxesData.Length; ++i)
		{
			Vector3 pos = m_parallaxObjects[i].transform.position;
			// This puts the layer's Start marker at cameraZ - size * progress. With start 10, end
			// 60, a track from 0 to 100 and the camera at 50, progress is 0.5, and a layer based
			// at 0 moves to 0 + 50 - 10 - 25 = 15.
			pos.z = m_parallaxesData[i].m_basePosition + 
					m_camera.transform.position.z - 
					m_parallaxesData[i].m_start - 
					m_parallaxesData[i].m_size * currentAnimalPos;
			m_parallaxObjects[i].transform.position = pos;
		}
	}

	private ParallaxObjectData GetParallaxData(GameObject go)
	{
		// Each layer needs direct children named Start and End; a missing one throws
		// NullReferenceException.
		GameObject start = go.transform.FindChild("Start").gameObject;
		GameObject end = go.transform.FindChild("End").gameObject;
		ParallaxObjectData pod = new ParallaxObjectData();

		pod.m_basePosition = go.transform.position.z;
		pod.m_start = start.transform.position.z; 
		pod.m_end = end.transform.position.z; 
		pod.m_size = pod.m_end - pod.m_start;

		return pod;
	}

	public void SetCurrentCamera(Camera camera)
	{
		m_camera = camera;
	}

	public void SetTrackData(float trackStart, float trackEnd)
	{
		m_trackStart = trackStart;
		m_trackEnd = trackEnd;
	}

	public static Bounds RecursiveMeshBB(GameObject go)
	{
		// Only active MeshRenderers are included; with none, an empty Bounds at the origin is
		// returned.
		MeshRenderer[] renderers = go.GetComponentsInChildren<MeshRenderer>();
		
		if(renderers.Length > 0)
		{
			Bounds res = renderers[0].bounds;
			
			for(int i = 1; i < renderers.Length; i++)
			{
				res.Encapsulate(renderers[i].bounds);
			}
			
			return res;
		}
		return new Bounds();
	}
}
