using UnityEngine;

namespace PriviRio.Common
{
    /// <summary>
    /// One music source and one sound source. Inst uses the AudioPlayer in the scene, or creates
    /// one that survives scene loads.
    /// </summary>
    public class AudioPlayer : MonoBehaviour
    {
        private static AudioPlayer _inst;

        public static AudioPlayer Inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = FindObjectOfType<AudioPlayer>();
                    if (_inst == null)
                    {
                        GameObject go = new GameObject("AudioPlayer");
                        DontDestroyOnLoad(go);
                        _inst = go.AddComponent<AudioPlayer>();
                    }

                    // Sources not assigned in the scene are added here.
                    if (_inst.m_Music == null)
                        _inst.m_Music = _inst.gameObject.AddComponent<AudioSource>();
                    if (_inst.m_Sound == null)
                        _inst.m_Sound = _inst.gameObject.AddComponent<AudioSource>();
                }

                return _inst;
            }
        }

        [SerializeField] private AudioSource m_Music;
        [SerializeField] private AudioSource m_Sound;
        private float _soundVolume = 1f;

        public float MusicVolume
        {
            get { return m_Music.volume; }
            set { m_Music.volume = value; }
        }

        public bool MusicLoop
        {
            set { m_Music.loop = value; }
        }

        /// <summary>
        /// Volume of the one-shots played after it is set.
        /// </summary>
        public float SoundVolume
        {
            set { _soundVolume = value; }
        }

        /// <summary>
        /// Keeps the current MusicVolume, so callers can fade the music in.
        /// </summary>
        public void PlayMusic(AudioClip clip)
        {
            m_Music.clip = clip;
            m_Music.Play();
        }

        public void PlaySoundOneShot(AudioClip clip)
        {
            m_Sound.PlayOneShot(clip, _soundVolume);
        }
    }
}
