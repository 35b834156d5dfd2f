/*
 * Records its GameObject's camera, position and rotation once in Awake, so other code can read
 * where the camera was placed.
 */
using UnityEngine;

public class SetupCamera : MonoBehaviour
{
    public float m_maxSpeed;

    // Cached camera
    private Camera m_camera;
    private Vector3 m_position;
    private Quaternion m_rotation;

    /// <summary>
    /// Read live from the camera, unlike Position and Rotation, which keep their Awake values even
    /// if the transform moves later. Usable only after Awake has run.
    /// </summary>
    public float Fov
    {
        get
        {
            return m_camera.fieldOfView;
        }
    }

    public Vector3 Position
    {
        get
        {
            return m_position;
        }
    }

    public Quaternion Rotation
    {
        get
        {
            return m_rotation;
        }
    }

    void Awake()
    {
        m_camera = GetComponent<Camera>();
        m_position = transform.position;
        m_rotation = transform.rotation;
    }
}
