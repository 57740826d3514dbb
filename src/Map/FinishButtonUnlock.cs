/*
 * Coroutine that shows the loading overlay and then handles the finish button. If the unlock
 * animation is recorded as played, it snaps the button to its unlocked state; otherwise it records
 * the animation and plays it. It then hides the overlay and calls onFinish.
 */
using System;
using System.Collections;
using App;
using Lib.Vis;
using UnityEngine;

namespace Map
{
    public class FinishButtonUnlock : MonoBehaviour
    {

        public IEnumerator Play(MapFinishButton finishButton, Action onFinish)
        {
			App.Root.Instance.UiManager.ShowNetActionLoading (true);

			bool unlockAnimationAlreadyPlayed = WorldMapUtils.WasUnlockFinishButtonAnimationPlayed ();
			if (unlockAnimationAlreadyPlayed) {
				finishButton.SetUnlockState ();
			} else {
				// The flag is saved before the animation starts, so the animation won't replay
				// even if this coroutine stops partway.
				WorldMapUtils.SavePlayedUnlockFinishButtonAnimation ();
				yield return StartCoroutine (finishButton.PlayUnlockAnim());
			}

			App.Root.Instance.UiManager.HideNetActionLoading ();

            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
