/*
 * Scales the AudioSource on the same object by the global sound volume while keeping the authored
 * volume as a base; for example, base 0.8 at SoundVolume 0.5 plays at 0.4.
 */
using UnityEngine;

public class SoundVolumeListener : MonoBehaviour 
{
	AudioSource m_audioSource;

	float m_baseVolume;

	void Awake()
	{
		m_audioSource = GetComponent<AudioSource>();
		m_baseVolume = m_audioSource.volume;

		// If no AudioManager exists at Awake, the authored volume stays and later changes are not
		// followed.
		if (AudioManager.Instance != null)
		{
			m_audioSource.volume = AudioManager.Instance.SoundVolume * m_baseVolume;

			AudioManager.Instance.SoundVolumeChanged += HandleSoundVolumeChanged;
		}
	}

	void OnDestroy()
	{
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.SoundVolumeChanged -= HandleSoundVolumeChanged;
		}
	}

	void HandleSoundVolumeChanged (object sender)
	{
		m_audioSource.volume = AudioManager.Instance.SoundVolume * m_baseVolume;
	}
}
