/*
 * The burst shown on an animal when it is upgraded: plays every particle system under it.
 */
using UnityEngine;

public class UpgradeEffect : MonoBehaviour
{
    public void StartEffect()
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.Play();
        }
    }
}
