/*
 * Swings a lid open around z. ApplyForce sets an opening speed, and a gravity of 1000 per second
 * squared pulls the lid back while it is open. The angle stays within 0 to 35 degrees, and
 * LidReachedDestination is raised on every frame the lid sits at 35.
 */
using System;
using UnityEngine;

public class BoxLidPhysics : MonoBehaviour {
    public event EventHandler LidReachedDestination;

    private const float GRAVITY = 1000f;

    private float m_velocity;
    private float m_zRotation;
    private float m_maxRotation = 35;

    public void ApplyForce(float force) {
        m_velocity = force;
    }

    private void Update() {
        UpdateVelocity();
        UpdateRotation();

        if (m_zRotation == m_maxRotation && LidReachedDestination != null) {
            LidReachedDestination(this);
        }
    }
    
    private void UpdateVelocity() {
        if (m_zRotation > 0) {
            m_velocity -= GRAVITY * Time.deltaTime;
        } else if (m_velocity < 0) {
            m_velocity = 0;
        }
    }

    private void UpdateRotation() {
        m_zRotation = m_zRotation + m_velocity * Time.deltaTime;
        m_zRotation = Mathf.Clamp(m_zRotation, 0, m_maxRotation);
        transform.localRotation = Quaternion.Euler(0, 0, -m_zRotation);
    }
}
