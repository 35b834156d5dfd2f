/*
 * One sound effect made by AudioManager from its prefab: the clip at a Resources path is loaded
 * into the AudioSource on the same object only on the scenes in its SceneType mask, and dropped
 * on the others. Playing an unloaded sound does nothing.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    private AudioSource m_audioSource;
    private string m_pathInResources;
    private SceneType m_loadOnScenes;

    /// <summary>
    /// Runs inside Instantiate, before AudioManager calls Initialize.
    /// </summary>
    private void Awake()
    {
        m_audioSource = GetComponent<AudioSource>();
    }

    public void Initialize(string pathInResources, SceneType loadOnScenes, bool loop)
    {
        m_pathInResources = pathInResources;
        m_loadOnScenes = loadOnScenes;
        m_audioSource.loop = loop;
    }

    public bool IsAvailableOnScene(SceneType sceneType)
    {
        return (m_loadOnScenes & sceneType) != 0;
    }

    public void Load()
    {
        m_audioSource.clip = (AudioClip)Resources.Load(m_pathInResources);
    }

    public void Unload()
    {
        m_audioSource.Stop();
        m_audioSource.clip = null;
    }

    public void Play()
    {
        if (m_audioSource.clip != null)
        {
            m_audioSource.Play();
        }
    }

    public void Stop()
    {
        m_audioSource.Stop();
    }

    public bool isPlaying
    {
        get { return m_audioSource.isPlaying; }
    }
}
