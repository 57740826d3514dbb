/*
 * Defines sound playback. Init takes a sound definition path and the resource manager, and
 * LoadSoundDef runs as a coroutine. Effects play by clip or by name, optionally after a delay, and
 * can be stopped or muted. Music plays by name or by clip with a volume, and can be paused, muted,
 * stopped with an optional fade and callback, or pushed and popped.
 */
using System.Collections;

using UnityEngine;

using Lib.Res;
using System;

namespace Lib.Snd
{
    public interface ISoundManager
    {
        float MusicVolume { get; set; }

        IEnumerator LoadSoundDef();
        void Init(string soundDefPath, IResourceManager resManager);

        // SFX
        void PlaySfx(AudioClip clip);
        void PlaySfx(string name);
        void StopSfx();
        void StopSfx(string name, bool useFade = false);
        void PlayDelayedSfx(AudioClip clip, float delay);
        void MuteSfx(bool state);

        // Music
        void PlayMusic(string name);
        void LoadMusicAsync(string clipPath, Action<AudioClip> onFinished);
        void PlayMusic(AudioClip clip, float volume = 1);
        void StopMusic(bool useFade = false, Action onFinished = null);
        void PauseMusic();
        void UnPauseMusic();
        void MuteMusic(bool state);

        void PushMusic();
        void PopMusic();

        bool IsSfxMute();
    }
}
