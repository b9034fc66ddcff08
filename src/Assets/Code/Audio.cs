/*
 * Audio pairs a clip with a volume that defaults to full. AudioPlayer plays it as a one-shot
 * through a single audio source. The source is created on the first call and kept across scene
 * loads.
 */
using System;
using UnityEngine;

namespace Assets.Code {
    [Serializable]
    public class Audio {
        public AudioClip clip;
        public float volume = 1;
    }

    public static class AudioPlayer {
        /// <summary>
        /// Created on first use and shared by every call; if it is destroyed, Unity's null check
        /// makes the next play recreate it.
        /// </summary>
        private static AudioSource source;

        public static void play(Audio audio) {
            if (source == null) {
                var go = new GameObject("Audio Player");
                UnityEngine.Object.DontDestroyOnLoad(go);
                source = go.AddComponent<AudioSource>();
            }
            // A one-shot leaves sounds that are already playing alone, so coins picked up in quick
            // succession overlap.
            source.PlayOneShot(audio.clip, audio.volume);
        }
    }
}
