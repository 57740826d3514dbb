/*
 * Decides per AudioClip whether a sound effect may play, with RecordSfx to note that it played.
 */
using UnityEngine;


namespace App.Vis
{
	public interface ISfxResolver 
	{
		bool CanPlaySfx (AudioClip clip);
		void RecordSfx (AudioClip clip);
	}
}
