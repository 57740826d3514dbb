/*
 * Starts the attached AudioSource playing on Awake unless Root.Instance.Sound reports sound
 * effects muted.
 */
using UnityEngine;

namespace App.Snd {
    [RequireComponent( typeof( AudioSource ) )]
    public class AudioSourceController : MonoBehaviour {
        public void Awake() {
            var audioSource = GetComponent<AudioSource>();
            if( !Root.Instance.Sound.IsSfxMute() ) {
                audioSource.Play();
            }
        }
    }
}
