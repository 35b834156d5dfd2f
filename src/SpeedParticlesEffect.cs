/*
 * Keeps a particle system 8 units ahead of the animal on the ground plane, 0.5 high and facing
 * back toward it, so the particles stream past as speed lines.
 */
using UnityEngine;

public class SpeedParticlesEffect : MonoBehaviour 
{
    public Transform CameraTransform { get; set; }
    public Transform AnimalViewTransform { get; set; }

    public float Speed
    {
        set
        {
            m_particles.startSpeed = value;
            // Lifetime times speed stays at 10, so particles cover about 10 units; for example,
            // speed 5 gives 2 s, and any speed under 1 uses 10 s.
            m_particles.startLifetime = 10.0f / Mathf.Max(1f, value);
        }
    }

    private ParticleSystem m_particles;

    void Awake()
    {      
        m_particles = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        // Only the camera reference is checked, so AnimalViewTransform must be set together with
        // it.
        if (CameraTransform == null) return;

        Vector3 AnimalPosition = AnimalViewTransform.position;
        AnimalPosition.y = 0;

        Vector3 animalForward = AnimalViewTransform.forward;
        animalForward.y = 0;
        animalForward.Normalize();

        Vector3 particlesPosition = transform.position;

        particlesPosition = AnimalPosition + animalForward * 8f;
        particlesPosition.y = 0.5f;

        transform.position = particlesPosition;
        transform.forward = -animalForward;   
    }
}
