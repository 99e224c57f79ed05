// Stand-in for the Unity engine's AudioSource: no sound is made; the source holds whether it is
// playing (from Play until Stop) and records the last one-shot it was asked to play.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        /// <summary>The clip of the last PlayOneShot call (not Unity API: what a listener would have heard).</summary>
        public AudioClip lastOneShot { get; private set; }

        /// <summary>The volume scale of the last PlayOneShot call.</summary>
        public float lastOneShotVolume { get; private set; }

        /// <summary>How many PlayOneShot calls this source has had.</summary>
        public int oneShotCount { get; private set; }

        /// <summary>Starts playing, as Unity does only for an enabled source on an active object.</summary>
        public void Play()
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                m_Playing = true;
            }
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                lastOneShot = clip;
                lastOneShotVolume = volumeScale;
                oneShotCount++;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }
    }
}
