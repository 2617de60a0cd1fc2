/*
 * Serializable clip settings that add fade-in and fade-out durations and a flag for starting at a
 * random point and looping.
 */
using System;
using UnityEngine;

namespace Assets.Code.Utils {
    [Serializable]
    public struct AudioWithFade
    {
        public AudioClip clip;
        public float volume;
        public float fadeInDuration, fadeOutDuration;
        public bool startAtRandomAndLoop;
    }
}
