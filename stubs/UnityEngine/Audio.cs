// Stand-in for the Unity engine (UnityEngine): audio. No sound is made; a source records what it
// played (played: every clip started by Play or PlayOneShot, in order) and plays for the clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public List<AudioClip> played = new List<AudioClip>();
        float m_StartTime = -1;

        public bool isPlaying { get { return m_StartTime >= 0 && clip != null && (loop || Time.unscaledTime - m_StartTime < clip.length); } }

        public void Play()
        {
            m_StartTime = Time.unscaledTime;
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { played.Add(clip); }

        public void Stop() { m_StartTime = -1; }
    }
}
