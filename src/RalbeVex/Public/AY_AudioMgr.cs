/*
 * Static audio front end built on two AudioSources on one persistent GameObject, one for music and
 * one for sound effects, added by the static constructor. Clips are loaded by name from Resources
 * under Audios/. Muting combines the saved user settings in AY_Data's "sys" category with
 * temporary named tags, and ApplyMute recomputes both sources whenever either changes. musicVolume
 * is kept only in memory. Fade-in runs as a coroutine on the instance, and any later PlayMusic
 * cancels it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Private;

namespace RalbeVex.Public
{
    /// <summary>
    /// 音乐和音效：片段从Resources的Audios/下加载，静音设置存在AY_Data里。
    /// </summary>
    public class AY_AudioMgr : MonoBehaviour
    {
        private const string KEY_SOUND_MUTE = "sound_mute";
        private const string KEY_MUSIC_MUTE = "music_mute";
        private const string audioPathFormat = "Audios/{0}";

        private static AY_AudioMgr instance;
        private static AudioSource musicSource;
        private static AudioSource soundSource;
        private static float volume = 1f;
        /// <summary>
        /// A tag that is set to false stays in the dictionary but no longer mutes anything; only a
        /// true value counts.
        /// </summary>
        private static Dictionary<string, bool> muteTags = new Dictionary<string, bool>();

        static AY_AudioMgr()
        {
            // Building the object with the component runs Awake here, so instance is set before
            // the sources are added.
            GameObject go = new GameObject("AY_AudioMgr", typeof(AY_AudioMgr));
            musicSource = go.AddComponent<AudioSource>();
            soundSource = go.AddComponent<AudioSource>();
            // Applies the saved mute settings at once, before anything plays.
            ApplyMute();
        }

        public static bool soundMute
        {
            get { return AY_Data.GetInt("sys", KEY_SOUND_MUTE, 0) == 1; }
            set
            {
                // saveNow is true, so the setting is written to disk right away.
                AY_Data.SetInt("sys", KEY_SOUND_MUTE, value ? 1 : 0, true);
                ApplyMute();
            }
        }

        public static bool musicMute
        {
            get { return AY_Data.GetInt("sys", KEY_MUSIC_MUTE, 0) == 1; }
            set
            {
                AY_Data.SetInt("sys", KEY_MUSIC_MUTE, value ? 1 : 0, true);
                ApplyMute();
            }
        }

        public static float musicVolume
        {
            get { return volume; }
            set
            {
                volume = value;
                // The volume is not saved, and PlayMusic and FadeIn apply it again.
                musicSource.volume = value;
            }
        }

        public static AudioSource SoundSource
        {
            get { return soundSource; }
        }

        public static void PlayMusic(string musicName, bool loop)
        {
            PlayMusic(LoadClip(musicName), loop);
        }

        public static void PlayMusicFadein(string musicName, bool loop, float delayTime)
        {
            PlayMusicFadein(LoadClip(musicName), loop, delayTime);
        }

        public static void PlayMusicFadein(AudioClip clip, bool loop, float delayTime)
        {
            PlayMusic(clip, loop);
            // The music starts silent; delayTime is passed to FadeIn as the fade length.
            musicSource.volume = 0;
            instance.StartCoroutine(FadeIn(delayTime));
        }

        public static void StopMusic()
        {
            musicSource.Stop();
        }

        public static void PauseMusic()
        {
            musicSource.Pause();
        }

        public static void ResumeMusic()
        {
            musicSource.UnPause();
        }

        public static void PlaySound(string soundName)
        {
            // PlayOneShot plays on top of whatever the sound source is playing without changing
            // its clip.
            soundSource.PlayOneShot(LoadClip(soundName));
        }

        /// <summary>Android上用原生播放，延迟更低</summary>
        public static void PlaySoundByAndroid(string soundName)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                PlaySound(soundName);
            }
            else if (!soundSource.mute)
            {
                AY_Android.PlaySound(string.Format(audioPathFormat, soundName));
            }
        }

        /// <summary>较长的音效，可以用StopSound停止</summary>
        public static void PlayLongSound(string soundName)
        {
            PlaySoundClip(soundName, false);
        }

        public static void PlayLoopSound(string soundName)
        {
            PlaySoundClip(soundName, true);
        }

        public static void StopSound()
        {
            soundSource.Stop();
        }

        /// <summary>tag为true时静音（比如分享时），所有tag都取消后恢复</summary>
        public static void SetAudioMute(string tag, bool mute)
        {
            muteTags[tag] = mute;
            ApplyMute();
        }

        private static void PlayMusic(AudioClip clip, bool loop)
        {
            // Stopping coroutines cancels any running FadeIn so it cannot override the volume set
            // below.
            instance.StopAllCoroutines();
            musicSource.clip = clip;
            musicSource.loop = loop;
            musicSource.volume = volume;
            musicSource.Play();
        }

        private static void PlaySoundClip(string soundName, bool loop)
        {
            // Swapping the clip cuts off the previous long or looping sound on this source.
            soundSource.clip = LoadClip(soundName);
            soundSource.loop = loop;
            soundSource.Play();
        }

        private static AudioClip LoadClip(string audioName)
        {
            return Resources.Load<AudioClip>(string.Format(audioPathFormat, audioName));
        }

        private static void ApplyMute()
        {
            // For example, with musicMute false and the tag "share" set to true, music is muted;
            // after SetAudioMute("share", false) it plays again.
            bool tagMuted = muteTags.ContainsValue(true);
            musicSource.mute = musicMute || tagMuted;
            soundSource.mute = soundMute || tagMuted;
        }

        private static IEnumerator FadeIn(float duration)
        {
            // Unscaled time keeps the fade going even when Time.timeScale is 0. With duration 2
            // and volume 0.8, the volume is 0.4 after 1 second.
            for (float time = 0; time < duration; time += Time.unscaledDeltaTime)
            {
                musicSource.volume = volume * time / duration;
                yield return null;
            }
            // The loop stops just short of the end, so the exact volume is set here; a duration of
            // 0 or less skips the loop entirely.
            musicSource.volume = volume;
        }

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
