using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Lib;
using Lib.Res;

namespace Lib.Snd
{
	/// <summary>
	/// Class for handling reproduction of sounds in game
	/// </summary>
    public class SoundManager : MonoBehaviour, IUpdatable, ISoundManager
	{
		/// <summary>
		/// Music requested while a fade-out runs. Only the latest request is kept, and it starts
		/// when the fade ends.
		/// </summary>
		private class DelayedMusic
		{
			public AudioClip Clip;
			public float Volume;
		}

		/// <summary>
		/// In seconds; used for both music and sfx fade-outs.
		/// </summary>
		public static float MUSIC_FADE_OUT_TIME = 0.15f;

		/// <summary>
		/// Size of the sfx source pool and the modulus of the round-robin counter, so it must be
		/// above zero.
		/// </summary>
		[SerializeField]
		private int SFX_AUDIO_SOURCE_CNT = 10;

        [SerializeField]
		private AudioSource musicSource;
		private List<AudioSource> sfxSources = new List<AudioSource>();

		private List<AudioClip> musicStack;
		private bool musicFading = false;
		private DelayedMusic delayedMusicToStart = null;

		private Dbg.BaseLog logger;
		private IResourceManager resManager;

		private int sfxCounter;

		private bool muteSfx = false;

		private string soundDefPath;
		private SoundDef soundDefs;

		public float MusicVolume
		{
			get
			{
                return musicSource.volume;
			}

			set
			{
                musicSource.volume = value;
			}
		}

		/// <summary>
		/// Creates SoundManager instance. It has no parent
		/// </summary>
		/// <returns></returns>
		public static SoundManager CreateInstance()
		{
			return App.Root.Instance.Res.Instantiate<SoundManager>("Prefabs/Lib/Snd/SoundManager");
		}

		/// <summary>
		/// Init sound manager, preparse sfx audio sources
		/// </summary>
		public void Init(string path, IResourceManager resManager)
		{
			this.resManager = resManager;
            soundDefPath = path;

			// Init may run again. Sources from a previous call are removed so components do not
			// pile up on the object.
			if(this.sfxSources != null)
				for(int i = 0; i < this.sfxSources.Count; i++)
				{
                    Destroy(sfxSources[i]);
				}

			logger = new Dbg.DefaultLogger();

			musicStack = new List<AudioClip>();

			sfxSources = new List<AudioSource>(SFX_AUDIO_SOURCE_CNT);

			for (int i = 0; i < SFX_AUDIO_SOURCE_CNT; i++)
			{
				var audioSource = gameObject.AddComponent<AudioSource>();

				audioSource.playOnAwake = false;
				audioSource.loop = false;
				// Sfx keep playing while AudioListener.pause is set. Priority 0 is Unity's
				// highest, so these sources are the last to be culled.
				audioSource.ignoreListenerPause = true;
				audioSource.priority = 0;

				sfxSources.Add(audioSource);
			}
		}

		/// <summary>
		/// Returns true is sfx mute is enabled
		/// </summary>
		/// <returns>Trua if muted</returns>
		public bool IsSfxMute()
		{
			return muteSfx;
		}

		/// <summary>
		/// Plays specified sfx clip
		/// </summary>
		/// <param name="clip">Clip</param>
		public void PlaySfx(AudioClip clip)
		{
			if(muteSfx)
			{
				return;
			}

			// Round-robin: with 10 sources, the 11th call reuses source 0. PlayOneShot leaves the
			// source's clip null, so StopSfx(name) cannot find these sounds.
			sfxSources[sfxCounter].PlayOneShot(clip);

			sfxCounter = ++sfxCounter % SFX_AUDIO_SOURCE_CNT;
		}

		/// <summary>
		/// Play sfx with specified name.
		/// </summary>
		/// <param name="name">Sfx name</param>
        public void PlaySfx(string name)
		{
			// Does nothing until LoadSoundDef or UpdateMe has set soundDefs.
			if (!muteSfx && soundDefs != null)
			{
				if(!string.IsNullOrEmpty(name))
				{
					int cnt = soundDefs.GetSfxCount(name);
					// Picks a random variant: with three "Hit" entries, name becomes "Hit1",
					// "Hit2" or "Hit3" (Range excludes the upper bound). A single match is played
					// under the name as given.
					if(cnt > 1)
					{
						name += UnityEngine.Random.Range(1, cnt + 1);
					}

					SoundDef.SoundInfo info = soundDefs.GetSfxClipInfo(name);
					if(info != null)
					{
						sfxSources[0].PlayOneShot(info.Clip, info.Volume);
						sfxCounter = ++sfxCounter % SFX_AUDIO_SOURCE_CNT;
					}
				}
			}
		}

		/// <summary>
		/// Plays delayed sfx
		/// </summary>
		/// <param name="clip">Clip</param>
		/// <param name="delay">Delay in seconds</param>
		public void PlayDelayedSfx(AudioClip clip, float delay)
		{
			if(muteSfx)
			{
				return;
			}

			// Setting clip is what lets StopSfx(name) later match this source by clip name.
			sfxSources[sfxCounter].clip = clip;
            sfxSources[sfxCounter].PlayDelayed(delay);

			sfxCounter = ++sfxCounter % SFX_AUDIO_SOURCE_CNT;
		}

		/// <summary>
		/// Stops all sfx
		/// </summary>
		public void StopSfx()
		{
			for(int i = 0; i < SFX_AUDIO_SOURCE_CNT; i++)
			{
				sfxSources[i].Stop();
				sfxSources[i].clip = null;
			}
		}

		/// <summary>
		/// Stop specific sfx
		/// </summary>
		/// <param name="name">Sfx name</param>
		/// <param name="useFade">True if audio fade out should be used</param>
		public void StopSfx(string name, bool useFade = false)
		{
			// Only sounds started by PlayDelayedSfx have a clip to match, and only the first
			// matching source is stopped.
			for(int i = 0; i < SFX_AUDIO_SOURCE_CNT; i++)
			{
				if(sfxSources[i].clip != null)
					if(sfxSources[i].clip.name == name)
					{
						if(useFade)
						{
							StartCoroutine(FadeSfxWithFadeCoroutine(sfxSources[i], ()=>
								{
									sfxSources[i].Stop();
									sfxSources[i].clip = null;
								}));
						}
						else
						{
							sfxSources[i].Stop();
							sfxSources[i].clip = null;
						}
						// The break also keeps i unchanged, which the fade callback reads when it
						// runs later.
						break;
					}
			}

		}

		/// <summary>
		/// Mute/unmute sfx
		/// </summary>
		/// <param name="mute">True if muted should be turned on</param>
		public void MuteSfx(bool mute)
		{
			// The flag blocks new plays; muting the sources silences those already playing.
			muteSfx = mute;

			sfxSources.ForEach(x => 
			{
				x.mute = mute;
			});
		}

		/// <summary>
		/// Plays specified music. If music is already playing, does nothing
		/// </summary>
		/// <param name="name">Music name</param>
		public void PlayMusic(string name)
		{
			if (!string.IsNullOrEmpty(name) && soundDefs != null)
			{
				SoundDef.SoundInfo info = soundDefs.GetMusicClipInfo (name);

				if (info == null)
				{
					return;
				}

				// With no clip assigned, it is loaded from ClipName first. The already-playing
				// check then runs against the loaded clip's name.
				if (info.Clip == null)
				{
					LoadMusicAsync(info.ClipName, (AudioClip clip) =>
					{
						if (musicSource.clip != null && musicSource.clip.name == clip.name)
						{
						    return;
						}
                        PlayMusic(clip, info.Volume);
					});
                }
				else
				{
					// If a clip of the same name is already on the music source, it is not
					// restarted, even if paused.
					if (musicSource.clip != null && musicSource.clip.name == info.Clip.name)
					{
						return;
					}

                    PlayMusic(info.Clip, info.Volume);
				}
			}
		}

		/// <summary>
		/// Load music clip async from resources
		/// </summary>
		/// <param name="clipPath">Path to clip in resources folder</param>
		/// <param name="onFinished">On finished callback receving requested audio clip</param>
		public void LoadMusicAsync(string clipPath, Action<AudioClip> onFinished)
		{
			StartCoroutine (resManager.LoadAsync<AudioClip> (clipPath,
				(AudioClip clip) => 
				{
					onFinished (clip);
				}));
		}

		/// <summary>
		/// Plays clip through music source
		/// </summary>
		/// <param name="clip">Audio clip</param>
		public void PlayMusic(AudioClip clip, float volume = 1f)
		{
			if (clip != null)
			{
                // During a fade-out the request is held, because the fade's stop callback would
                // otherwise stop and clear the new clip.
                if (musicFading)
                {
                    delayedMusicToStart = new DelayedMusic()
                    {
                        Clip = clip,
                        Volume = volume
                    };
                }
                else
                {
                    musicSource.clip = clip;
                    if (musicSource.clip != null)
                    {
                        // This also restores the volume, which a previous fade left near zero.
                        MusicVolume = volume;
                        musicSource.Play();
                    }
                }
			}
		}

		/// <summary>
		/// Stop music
		/// </summary>
		/// <param name="useFade">True if audio fade out should be used</param>
		/// <param name="onFinished">Used if useFade is executed when fade is finished</param>
		public void StopMusic(bool useFade = false, Action onFinished = null)
		{
			if(useFade)
			{
				StartCoroutine(FadeMusicWithFadeCoroutine(()=>
					{
						musicSource.Stop();
						musicSource.clip = null;
						if(onFinished != null)
						{
							onFinished.Invoke();
						}
					}));
			}
			else
			{
				musicSource.Stop();
				musicSource.clip = null;
				if(onFinished != null)
				{
					onFinished.Invoke();
				}
			}
		}

		/// <summary>
		/// Pause music
		/// </summary>
		public void PauseMusic()
		{
			if(musicSource.clip != null)
			{
				musicSource.Pause();
			}
		}

		/// <summary>
		/// Linear fade from the source's current volume: starting at 0.8, it is about 0.4 after
		/// 0.075 s. The volume is not restored afterwards.
		/// </summary>
		IEnumerator FadeSfxWithFadeCoroutine(AudioSource source, Action onFinish)
		{
			if(source.clip != null)
			{
				float startVolume = source.volume; //source starting vol
				float fadeTimeLeft = MUSIC_FADE_OUT_TIME;

				while(fadeTimeLeft > 0.0f)
				{
					fadeTimeLeft -= Time.deltaTime;
					source.volume = (fadeTimeLeft / MUSIC_FADE_OUT_TIME) * startVolume;
					yield return 0;
				}
			}

			onFinish();
		}

		IEnumerator FadeMusicWithFadeCoroutine(Action onFinish)
		{
			if(musicSource.clip != null)
			{
                // Set only when there is something to fade, so PlayMusic defers only during a real
                // fade.
                musicFading = true;

				float startVolume = musicSource.volume; //source starting vol
				float fadeTimeLeft = MUSIC_FADE_OUT_TIME;

				while(fadeTimeLeft > 0.0f)
				{
					fadeTimeLeft -= Time.deltaTime;
					musicSource.volume = (fadeTimeLeft / MUSIC_FADE_OUT_TIME) * startVolume;
					yield return 0;
				}

                musicFading = false;

				// The stop callback runs before the deferred track starts, so clearing the clip
				// cannot hit the new track.
				onFinish();

                if (delayedMusicToStart != null)
                {
                    DelayedMusic delayed = delayedMusicToStart;
                    delayedMusicToStart = null;
                    PlayMusic(delayed.Clip, delayed.Volume);
                }
			}
			else
			{
				// With no clip there is no fade. StartCoroutine runs this part before returning,
				// so onFinish is called at once.
				onFinish();
			}
		}


		/// <summary>
		/// Unpause music
		/// </summary>
		public void UnPauseMusic()
		{
			if(musicSource.clip != null)
			{
				musicSource.UnPause();
			}
		}

		/// <summary>
		/// Mute unmute music
		/// </summary>
		/// <param name="mute">True if mute, False if unmute</param>
		public void MuteMusic(bool mute)
		{
			musicSource.mute = mute;
		}

		/// <summary>
		/// Push current playing music to stack
		/// So when playing another music, that was be returned
		/// </summary>
		public void PushMusic()
		{
			// Stores the clip only; position and volume are not kept. PopMusic replays it from the
			// start at volume 1.
			if (musicSource.clip != null)
			{
				musicStack.Add(musicSource.clip);
			}
		}

		/// <summary>
		/// Pops music from stack
		/// </summary>
		public void PopMusic()
		{
			if (musicStack.Count > 0)
			{
				// Goes through PlayMusic, so during a fade the popped clip is deferred like any
				// other request.
				PlayMusic(musicStack[musicStack.Count - 1]);
				musicStack.RemoveAt (musicStack.Count - 1);
			}
		}

		/// <summary>
		/// Load music from sound defs addressable via GetComponent<SoundDefs>()
		/// </summary>
		public IEnumerator LoadSoundDef()
		{
			// soundDefs points at the component on the loaded prefab itself. It stays unchanged if
			// the load yields null.
			GameObject sndDefPrefab = null;

			yield return StartCoroutine(App.Root.Instance.Res.LoadPrefab(soundDefPath, (GameObject prefab) => { sndDefPrefab = prefab; }, false));

			if (sndDefPrefab != null)
			{
				soundDefs = sndDefPrefab.GetComponent<SoundDef>();
			}

			yield break;
		}

        /// <summary>
        /// Same as LoadSoundDef but through LoadAsync; reloads the definitions from the path given
        /// to Init.
        /// </summary>
        public IEnumerator UpdateMe()
        {
            GameObject sndDefPrefab = null;

            yield return StartCoroutine(App.Root.Instance.Res.LoadAsync<GameObject>(soundDefPath, (GameObject prefab) => { sndDefPrefab = prefab; }));

            if (sndDefPrefab != null)
            {
                soundDefs = sndDefPrefab.GetComponent<SoundDef>();
            }

            yield break;
        }
    }
}
