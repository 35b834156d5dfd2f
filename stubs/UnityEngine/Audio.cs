// Stand-in for UnityEngine (engine not available here): AudioSource and AudioClip. Nothing is heard; a
// source keeps its settings and plays for the clip's length (a blank clip has length 0 and ends at once).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }

        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        private bool m_playing;
        private float m_time;

        public AudioSource()
        {
            volume = 1f;
            pitch = 1f;
        }

        private AudioClip m_clip;
        private bool m_clipSet;

        /// <summary>
        /// On scene content (built by the host, placeholders, their clones) a source never given a clip has a blank
        /// one, as the scene's source would have had its clip.
        /// </summary>
        public AudioClip clip
        {
            get
            {
                if (!m_clipSet && gameObject != null && gameObject.m_sceneContent)
                {
                    m_clip = new AudioClip(name, 0f);
                    m_clipSet = true;
                }
                return m_clip;
            }
            set
            {
                m_clip = value;
                m_clipSet = true;
            }
        }

        public float volume { get; set; }
        public float pitch { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }

        public bool isPlaying { get { return m_playing; } }

        public float time { get { return m_time; } set { m_time = value; } }

        /// <summary>Starts the clip at the current time (resumes after Pause, restarts when already playing).</summary>
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (m_playing)
            {
                m_time = 0f;
            }
            m_playing = true;
        }

        public void Stop()
        {
            m_playing = false;
            m_time = 0f;
        }

        public void Pause()
        {
            m_playing = false;
        }

        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        internal override void EngineUpdate()
        {
            if (!m_playing)
            {
                return;
            }
            float length = clip != null ? clip.length : 0f;
            m_time += Time.unscaledDeltaTime * pitch;
            if (m_time >= length)
            {
                if (!loop)
                {
                    Stop();
                }
                else if (length > 0f)
                {
                    m_time = Mathf.Repeat(m_time, length);
                }
            }
        }
    }
}
