/*
 * Pairs an AudioSource with a recorded volume, and lists what happens to a source after a fade
 * ends.
 */
using UnityEngine.Events;

namespace TorvaRa
{
    internal struct PausedAudio
    {
        public UnityEngine.AudioSource audioSource;
        public float startVolume;
    }
}

namespace TorvaRa.Audio
{
    /// <summary>
    /// Nothing leaves the source playing at its faded volume.
    /// </summary>
    public enum AfterFadeAction
    {
        Stop,
        Pause,
        Nothing
    }
}
