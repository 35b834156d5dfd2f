/*
 * Keeps the snow in front of whichever camera is active. On each CameraChanged event the object
 * moves under the new camera, 3 units ahead, and the four emitters are set just outside the frame
 * edges.
 */
using UnityEngine;

public class RaceSnowParticles : MonoBehaviour
{
    public CamerasManager m_camerasManager;
    public ParticleSystem[] m_particles;

    int m_particlesZCoord = 3;

    public RaceSnowParticles() { }

    void Awake()
    {
        // The handler is hooked up in Awake, so m_camerasManager must be assigned, and nothing is
        // placed until the first camera change.
        m_camerasManager.CameraChanged += HandleCameraChanged;
    }

    void HandleCameraChanged (object sender, CamerasManager.CameraType data)
    {
        // The enum value is used directly as an index into the manager's camera array.
        Camera newCamera = m_camerasManager.m_cameras[(int)data];
        transform.parent = newCamera.transform;
        transform.localPosition = new Vector3(0, 0, m_particlesZCoord);
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;

        PositionParticlesToNewCamera(newCamera);
    }

    void PositionParticlesToNewCamera(Camera newCamera)
    {
        // Position particles over top over screen
        m_particles[0].transform.localPosition = new Vector3(0.0f, GetCoordByFov(newCamera.fieldOfView), 0.0f);

        // Position particles over right over screen
        m_particles[1].transform.localPosition = new Vector3(GetCoordByFov(newCamera.fieldOfView), 0.0f, 0.0f);

        // Position particles over bottom over screen
        m_particles[2].transform.localPosition = new Vector3(0.0f, -GetCoordByFov(newCamera.fieldOfView), 0.0f);

        // Position particles over left over screen
        m_particles[3].transform.localPosition = new Vector3(-GetCoordByFov(newCamera.fieldOfView), 0.0f, 0.0f);
    }

    private float GetCoordByFov(float fov)
    {
        // This is the full visible height at distance 3, twice the distance from centre to edge; a
        // 60 degree field of view gives 6 × 0.577 ≈ 3.46.
        return m_particlesZCoord * 2 * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
    }
}
