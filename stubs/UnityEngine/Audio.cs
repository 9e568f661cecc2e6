// Stand-in for the Unity engine: AudioSource (nothing is heard; it keeps the time of what it plays).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private float m_Pitch = 1f;
        private bool m_Loop;
        private bool m_Playing;
        private bool m_Paused;
        private float m_Time;
        private float m_Delay;
        private List<float> m_OneShots = new List<float>();

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        // True from Play until Stop, or until a clip that does not loop (or a one-shot) has run out.
        public bool isPlaying
        {
            get { return (m_Playing && !m_Paused) || m_OneShots.Count > 0; }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            // A disabled source is ignored here in silence, while Unity logs a warning.
            if (!isActiveAndEnabled || m_Clip == null)
            {
                return;
            }
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
            m_Delay = delay;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (isActiveAndEnabled && clip != null)
            {
                m_OneShots.Add(clip.m_Length);
            }
        }

        public void Pause()
        {
            m_Paused = m_Playing;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_OneShots.Clear();
        }

        private void Update()
        {
            // Playback follows the scaled Time.deltaTime, so it halts at a time scale of zero,
            // while Unity's audio runs on its own clock whatever the time scale; a negative pitch,
            // which Unity plays backwards, advances forward here.
            float step = Time.deltaTime * Mathf.Abs(m_Pitch);
            for (int i = m_OneShots.Count - 1; i >= 0; i--)
            {
                m_OneShots[i] -= step;
                if (m_OneShots[i] <= 0f)
                {
                    m_OneShots.RemoveAt(i);
                }
            }
            if (!m_Playing || m_Paused)
            {
                return;
            }
            if (m_Delay > 0f)
            {
                m_Delay -= Time.deltaTime;
                return;
            }
            m_Time += step;
            if (m_Clip == null || m_Time >= m_Clip.m_Length)
            {
                if (m_Loop && m_Clip != null)
                {
                    m_Time %= m_Clip.m_Length;
                }
                else
                {
                    m_Playing = false;
                    m_Time = 0f;
                }
            }
        }

        // A disabled source stops, as Unity's.
        private void OnDisable()
        {
            Stop();
        }

        internal override void OnCloned()
        {
            m_OneShots = new List<float>();
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }
    }
}
