/*
 * Restarts a burst from the child RocksParticles system, whose start speed and size are set
 * through write-only properties before playing.
 */
using UnityEngine;

public class FenceCollisionEffect : MonoBehaviour
{
    private ParticleSystem m_particles;

    private float m_baseParticlesScale;

    public float ParticlesSpeed
    {
        set
        {
            // Start speed is double the given value; for example, 4 gives 8.
            this.m_particles.startSpeed = value * 2f;
        }
    }

    public float ParticlesSize
    {
        set
        {
            // Scales the start size captured in Awake, so repeated sets do not compound.
            this.m_particles.startSize = this.m_baseParticlesScale * value;
        }
    }

    private void Awake()
    {
        this.m_particles = base.transform.FindChild("RocksParticles").gameObject.particleSystem;
        this.m_baseParticlesScale = this.m_particles.startSize;
    }

    public void Play()
    {
        // Stopping and clearing first restarts the burst even if the previous one is still
        // playing.
        this.m_particles.Stop();
        this.m_particles.Clear();
        this.m_particles.Play();
    }

    private void Update()
    {
    }
}
