/*
 * Sound definition with no audio: clip lookups return null, and music info holds only the name, a
 * null clip and volume 1.
 */
using UnityEngine;
using Lib;

namespace Lib.Snd
{
    public class EmptySoundDef : ISoundDef
    {
        public EmptySoundDef() {
            
        }

        public AudioClip GetSfxClip( string name ) {
            return null;
        }

        public AudioClip GetMusicClip( string name ) {
            return null;
        }

        public SoundDef.SoundInfo GetMusicClipInfo( string name ) {
			SoundDef.SoundInfo info = new SoundDef.SoundInfo();

			info.Name = name;
			info.Clip = null;
			info.Volume = 1.0f;

			return info;
        }
    }
}
