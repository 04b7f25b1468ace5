// Stand-in for Unity's AudioSource/AudioClip and UnityEngine.Video's VideoPlayer/VideoClip: nothing is heard or
// shown; what would play is logged.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept; Unity's clip would also carry the given samples, channels and
            // frequency.
            return new AudioClip { name = name };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                Debug.Log("[Sound] " + clip.name);
            }
        }
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
    }

    public sealed class VideoPlayer : Behaviour
    {
        [SerializeField] private VideoClip _clip;
        [NonSerialized] private bool _isPlaying;

        public VideoClip clip { get => _clip; set => _clip = value; }

        public void Play()
        {
            _isPlaying = _clip != null;

            if (_isPlaying)
            {
                Debug.Log("[Video] " + _clip.name);
            }
        }

        public void Stop()
        {
            _isPlaying = false;
        }
    }
}
