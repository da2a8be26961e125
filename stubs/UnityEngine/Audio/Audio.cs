// Stand-in for Unity's audio: AudioClip, AudioSource (keeps play state on unscaled time, traces sounds), AudioListener.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Blank placeholder (Resources asks for a sound that is not here): one second long.
        internal AudioClip() { }
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        float m_startTime;
        float m_pausedAt = -1f;
        bool m_playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get
            {
                if (!m_playing) return 0f;
                float t = (m_pausedAt >= 0f ? m_pausedAt : Time.unscaledTime) - m_startTime;
                return loop && clip != null && clip.length > 0f ? t % clip.length : t;
            }
        }

        public bool isPlaying =>
            m_playing && m_pausedAt < 0f && (loop || clip == null || Time.unscaledTime - m_startTime < clip.length);

        public void Play()
        {
            if (clip == null) return;
            m_playing = true;
            m_pausedAt = -1f;
            m_startTime = Time.unscaledTime;
            Engine.Trace("sound: " + clip.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) Engine.Trace("sound: " + clip.name);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            // Only traces the name, unlike Unity, which makes a temporary object at the position
            // and plays the clip there.
            if (clip != null) Engine.Trace("sound: " + clip.name);
        }

        public void Stop() { m_playing = false; m_pausedAt = -1f; }

        public void Pause() { if (m_playing && m_pausedAt < 0f) m_pausedAt = Time.unscaledTime; }

        public void UnPause()
        {
            if (m_pausedAt < 0f) return;
            m_startTime += Time.unscaledTime - m_pausedAt;
            m_pausedAt = -1f;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        /// <summary>
        /// This flag is only stored here; unlike Unity, setting it pauses no AudioSource.
        /// </summary>
        public static bool pause { get; set; }
    }
}
