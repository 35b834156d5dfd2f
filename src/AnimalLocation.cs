/*
 * Swings its object's yaw back and forth on a sine wave, every frame.
 */
using UnityEngine;

// Description:
// This pivot class rotates the animal left and right using sin position.

public class AnimalLocation : MonoBehaviour
{
    // Animal will turn left and right, with this much angle
    private float m_rotationAngle;
    public float RotationAngle
    {
        get { return m_rotationAngle; }
        set { m_rotationAngle = value; }
    }

    public float m_rotationRange = 180;
    public float m_rotationSpeed = 1;

    void Update()
    {
        // The angle runs between minus and plus half of m_rotationRange, so 180 gives ±90 degrees.
        // One full swing takes 2π / m_rotationSpeed seconds, about 6.3 at speed 1.
        RotationAngle = Mathf.Sin(Time.time * m_rotationSpeed) * (m_rotationRange / 2);
        // Sets the world rotation about the world up axis, replacing any rotation set elsewhere.
        transform.rotation = Quaternion.AngleAxis(m_rotationAngle, Vector3.up);
    }
}
