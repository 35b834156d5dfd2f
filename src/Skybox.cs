/*
 * Turns this object slowly about the downward axis and keeps the skybox camera aligned with the
 * main camera's rotation.
 */
using UnityEngine;

public class Skybox : MonoBehaviour 
{
    public Camera m_skyboxCamera;
    public Camera m_mainCamera;
    public float m_rotateSpeed = 0.4f;
    private float m_skyAngle = 0;

    void Update()
    {
        // The angle is in degrees, so at 0.4 per second a full turn takes 900 s.
        m_skyAngle += Time.deltaTime * m_rotateSpeed;
        transform.rotation = Quaternion.AngleAxis(m_skyAngle, Vector3.down);
        if (m_mainCamera != null) 
        {
            m_skyboxCamera.transform.rotation = m_mainCamera.transform.rotation;
        }
    }
}
