using UnityEngine;

namespace BE
{
    /// <summary>
    /// The slot scene's sounds: the machine's background music source, and the short clips that
    /// SoundPlay plays by index (0 = button click, 2 = reel stop). Awake stores the last one in
    /// the static instance.
    /// </summary>
    public class BEUtil : MonoBehaviour
    {
        public static BEUtil instance;

        public AudioSource AudioSourceBGM;
        public AudioClip[] SoundClips;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Plays nothing when sound is off or no clip is set at that index.
        /// </summary>
        public void SoundPlay(int idx)
        {
            if (AudioController.Instance.SoundStatus != SoundStatus.On) return;
            if (SoundClips == null || idx >= SoundClips.Length || SoundClips[idx] == null) return;

            AudioController.Instance.GeneralButtonAudioSource.PlayOneShot(SoundClips[idx]);
        }
    }
}
