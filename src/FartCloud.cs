/*
 * Emits one particle from each of its particle systems, optionally tinting each with a colour, and
 * slides the cloud along its local z axis at a speed given when it is played.
 */
using UnityEngine;

public class FartCloud : MonoBehaviour
{
    public ParticleSystem[] m_particles;

    /// <summary>
    /// Local z units per second, applied in Update. It stays 0, so the cloud does not move, until
    /// PlayParticles(float) sets it.
    /// </summary>
    private float m_velocity;

    public Color[] FartColor { get; set; }

    public void PlayParticles(float inheritedVelocity)
    {
        this.m_velocity = inheritedVelocity;
        this.PlayParticles();
    }

    public void PlayParticles()
    {
        // The colour index cycles 0, 1, 2 across the systems, so a fourth system reuses colour 0;
        // FartColor therefore needs up to three entries.
        int colorIndex = 0;
        foreach (ParticleSystem particleSystem in this.m_particles)
        {
            if (this.FartColor != null)
            {
                particleSystem.gameObject.renderer.material.SetColor("_TintColor", this.FartColor[colorIndex]);
            }
            particleSystem.Emit(1);
            colorIndex++;
            if (colorIndex >= 3)
            {
                colorIndex = 0;
            }
        }
    }

    public void StopParticles()
    {
        foreach (ParticleSystem particleSystem in this.m_particles)
        {
            particleSystem.Stop();
        }
    }

    private void Update()
    {
        Vector3 localPosition = base.transform.localPosition;
        localPosition.z += Time.deltaTime * this.m_velocity;
        base.transform.localPosition = localPosition;
    }
}
