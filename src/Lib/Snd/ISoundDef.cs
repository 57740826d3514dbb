/*
 * Looks up effect clips, music clips and music clip info by name.
 */
using UnityEngine;

namespace Lib.Snd
{
    public interface ISoundDef
    {
        AudioClip GetSfxClip(string name);
        AudioClip GetMusicClip(string name);
        SoundDef.SoundInfo GetMusicClipInfo(string name);
    }   
}
