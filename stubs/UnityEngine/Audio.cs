// Stand-in for UnityEngine's AudioClip and AudioSource: state is kept, nothing sounds.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        float m_Volume = 1f;

        public AudioClip clip { get; set; }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = value < 0f ? 0f : value > 1f ? 1f : value;
        }

        public bool loop { get; set; }

        public void Play() { }

        // A one-shot mixes over whatever plays and ends by itself; nothing of it is kept.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) Debug.LogError("PlayOneShot was called with a null AudioClip.");
        }
    }
}
