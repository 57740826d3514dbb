using UnityEngine;
using System;
using System.Collections.Generic;

using Object = UnityEngine.Object;

namespace Lib.Snd
{
    /// <summary>
    /// Stores libary of sounds that will be used in game
    /// </summary>
	public class SoundDef : MonoBehaviour, ISoundDef
    {
		/// <summary>
		/// Sound info is internal class for sound storing
		/// </summary>
        [System.Serializable]
        public class SoundInfo
        {
            /// <summary>
            /// Key for exact lookups; sfx variants share a prefix, e.g. "Hit1", "Hit2".
            /// </summary>
            public string Name;
            public AudioClip Clip;
            /// <summary>
            /// Resource path that SoundManager loads from when Clip is not assigned.
            /// </summary>
            public string ClipName;
            /// <summary>
            /// Used as the one-shot volume scale for sfx and as the music source volume for music.
            /// </summary>
            public float Volume = 1f;
        }

        public List<SoundInfo> sfxDefs;
		public List<SoundInfo> musicDefs;

		/// <summary>
		/// Returns sound count for specified sound
		/// name, useful if we have multiple similiar sounds
		/// </summary>
		/// <param name="name">Sound name</param>
		/// <returns>Count of similar sounds</returns>
        public int GetSfxCount(string name)
        {
            // Ordinal prefix match: with "Hit1".."Hit3" defined, "Hit" gives 3. An entry named
            // exactly "Hit" would also count.
            return sfxDefs.FindAll(x => x.Name.StartsWith(name, StringComparison.Ordinal)).Count;
        }

		/// <summary>
		/// Returns specified sound effect
		/// </summary>
		/// <param name="name">Sound effect name</param>
		/// <returns>Audio clip</returns>
        public AudioClip GetSfxClip(string name)
        {
            // The first exact match wins; later duplicates are never returned.
            SoundInfo info = sfxDefs.Find(x => x.Name == name);
            if (info != null)
            {
                return info.Clip;
            }

            return null;
        }

		/// <summary>
		/// Returns specified music track
		/// </summary>
		/// <param name="name">Music track name</param>
		/// <returns>Audio clip</returns>
		public AudioClip GetMusicClip(string name)
		{
            SoundInfo info = musicDefs.Find(x => x.Name == name);

			if (info != null)
			{
				return info.Clip;
			}

			return null;
		}

		/// <summary>
		/// Returns specified music track info
		/// </summary>
		/// <param name="name">Music track name</param>
		/// <returns>Sound iNFO</returns>
		public SoundInfo GetMusicClipInfo(string name)
		{
			SoundInfo info = musicDefs.Find(x => x.Name == name);

			if (info == null)
			{
				// Only the music lookup logs a miss; the sfx lookups return null silently.
				Dbg.Log.Error ("SoundDef: GetMusicClip(): ClipName: " + name + " not found!");
			}

			return info;
		}

		/// <summary>
		/// Returns specified sound effect info
		/// </summary>
		/// <param name="name">Sound effect name</param>
		/// <returns>Sound info</returns>
		public SoundInfo GetSfxClipInfo(string name)
		{
			return sfxDefs.Find(x => x.Name == name);
		}
    }
}
