/*
 * Base effect that switches two particle systems and both score shake components together. Awake
 * stops all of them, so nothing plays until Play is called.
 */
using UnityEngine;

public class WinEffect : MonoBehaviour
{
	public ParticleSystem m_particle1;

	public ParticleSystem m_particle2;

	public PositionShake m_scorePositionShake;

	public RotationShake m_scoreRotationShake;

	public virtual void Stop()
	{
		m_particle1.Stop();
		m_particle2.Stop();
		m_scorePositionShake.enabled = false;
		m_scoreRotationShake.enabled = false;
	}

	public virtual void Play()
	{
		m_particle1.Play();
		m_particle2.Play();
		m_scorePositionShake.enabled = true;
		m_scoreRotationShake.enabled = true;
	}

	private void Awake()
	{
		Stop();
	}
}
