namespace Dordevel
{
    using UnityEngine;

    // Plays the clips under Resources/Sounds through AudioSources on one object kept across scenes.
    public static class SoundManager
    {
        static AudioSource source;

        // loop: the clip repeats on a source of its own; oneShot: it plays over whatever sounds,
        // otherwise it replaces the clip playing on the shared source.
        public static void Play(string name, bool loop = false, bool oneShot = false)
        {
            AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
            if (clip == null)
            {
                Debug.LogError("SoundManager: no sound " + name);
                return;
            }

            if (source == null)
            {
                var go = new GameObject("SoundManager");
                Object.DontDestroyOnLoad(go);
                source = go.AddComponent<AudioSource>();
            }

            if (loop)
            {
                AudioSource looped = source.gameObject.AddComponent<AudioSource>();
                looped.clip = clip;
                looped.loop = true;
                looped.Play();
            }
            else if (oneShot)
            {
                source.PlayOneShot(clip);
            }
            else
            {
                source.clip = clip;
                source.Play();
            }
        }
    }
}
