using System;
using System.Collections.Generic;
using UnityEngine;

namespace Peltalix.GlobalVisual.Sounds
{
    /// <summary>
    /// Plays the clip set for a sound type once through one AudioSource.
    /// </summary>
    public class Sounds : MonoBehaviour, ISound
    {
        [Serializable]
        public class SoundClip
        {
            public SoundType Type;
            public AudioClip Clip;
        }

        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private List<SoundClip> _clips = new List<SoundClip>();

        public void Play(SoundType type)
        {
            var sound = _clips.Find(s => s.Type == type);
            if (sound != null)
                _audioSource.PlayOneShot(sound.Clip);
        }
    }
}
