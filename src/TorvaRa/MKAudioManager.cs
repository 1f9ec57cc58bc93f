using System.Collections;
using System.Collections.Generic;
using TorvaRa.Audio;
using UnityEngine;

namespace TorvaRa
{
    /// <summary>
    /// Plays sound effects and one music track on AudioSources of a hidden object kept across
    /// scenes. MusicEnabled and SoundEffectsEnabled are saved toggles, obeyed at once: a sound
    /// that is off does not play, and switching it off stops what is playing.
    /// </summary>
    public class MKAudioManager : MonoBehaviour
    {
        public static readonly ObservablePrefBool MusicEnabled = new ObservablePrefBool("MKAudioManager/MusicEnabled", true);
        public static readonly ObservablePrefBool SoundEffectsEnabled = new ObservablePrefBool("MKAudioManager/SoundEffectsEnabled", true);

        static MKAudioManager instance;

        AudioSource music;
        List<AudioSource> effects = new List<AudioSource>();

        static MKAudioManager()
        {
            MusicEnabled.AddObserver(OnMusicEnabledChanged);
            SoundEffectsEnabled.AddObserver(OnSoundEffectsEnabledChanged);
        }

        static MKAudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("MKAudioManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MKAudioManager>();
                    instance.music = go.AddComponent<AudioSource>();
                    instance.music.loop = true;
                }
                return instance;
            }
        }

        /// <summary>
        /// Plays the clip once as a sound effect on a free source and returns that source.
        /// </summary>
        public static AudioSource Play(AudioClip clip)
        {
            AudioSource source = Instance.FreeSource();
            source.clip = clip;
            source.volume = 1;
            if (SoundEffectsEnabled && clip != null)
                source.Play();
            return source;
        }

        /// <summary>
        /// Plays the clip at Resources group/name, e.g. Play("fail", "Sounds").
        /// </summary>
        public static AudioSource Play(string name, string group = "Sounds")
        {
            return Play(Resources.Load<AudioClip>(group + "/" + name));
        }

        /// <summary>
        /// Loops the clip as the music, fading it in over fade seconds.
        /// </summary>
        public static AudioSource PlayMusic(AudioClip clip, float fade)
        {
            AudioSource source = Instance.music;
            source.clip = clip;
            source.volume = fade > 0 ? 0 : 1;
            if (MusicEnabled)
                source.Play();
            if (fade > 0)
                instance.StartCoroutine(instance.Fade(source, 1, fade, AfterFadeAction.Nothing));
            return source;
        }

        /// <summary>
        /// Fades every playing sound out over fade seconds and stops it.
        /// </summary>
        public static void StopAll(float fade)
        {
            MKAudioManager manager = Instance;
            manager.StopAllCoroutines();
            foreach (AudioSource source in manager.effects)
                manager.FadeOut(source, fade);
            manager.FadeOut(manager.music, fade);
        }

        AudioSource FreeSource()
        {
            foreach (AudioSource source in effects)
            {
                if (!source.isPlaying)
                    return source;
            }
            AudioSource added = gameObject.AddComponent<AudioSource>();
            effects.Add(added);
            return added;
        }

        void FadeOut(AudioSource source, float fade)
        {
            if (fade <= 0)
                source.Stop();
            else if (source.isPlaying)
                StartCoroutine(Fade(source, 0, fade, AfterFadeAction.Stop));
        }

        /// <summary>
        /// Moves the source's volume to the target over duration seconds of real time, then
        /// applies the action; it gives up if the source's clip is changed meanwhile.
        /// </summary>
        IEnumerator Fade(AudioSource source, float target, float duration, AfterFadeAction after)
        {
            AudioClip clip = source.clip;
            float speed = Mathf.Abs(target - source.volume) / duration;
            while (source.volume != target)
            {
                yield return null;
                if (source.clip != clip)
                    yield break;
                source.volume = Mathf.MoveTowards(source.volume, target, speed * Time.unscaledDeltaTime);
            }
            if (after == AfterFadeAction.Stop)
                source.Stop();
        }

        static void OnMusicEnabledChanged()
        {
            AudioSource source = Instance.music;
            if (!MusicEnabled)
                source.Stop();
            else if (source.clip != null)
                source.Play();
        }

        static void OnSoundEffectsEnabledChanged()
        {
            if (!SoundEffectsEnabled)
            {
                foreach (AudioSource source in Instance.effects)
                    source.Stop();
            }
        }
    }
}
