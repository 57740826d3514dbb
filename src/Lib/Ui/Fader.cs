/*
 * Fades a UI Image in from transparent to its starting alpha over a given duration, then removes
 * this component. StartFade is a coroutine the caller runs, and it raises alpha one step per
 * rendered frame. If the component is destroyed before the fade completes, OnDestroy restores the
 * saved alpha and enabled state.
 */
using UnityEngine;
using System.Collections;

namespace Lib.Ui
{
  [RequireComponent (typeof(UnityEngine.UI.Image))]
  public class Fader : MonoBehaviour {

        private UnityEngine.UI.Image img;
        private float originalAlpha;
        private bool imgEnabled;
        private bool properlyFinished;
        private float lastSavedAlpha = -1f;

        #region private methods for debug
        private string Name()
        {
            return gameObject.name;
        }

        private void Log(string locaction)
        {
        }
        #endregion

        private void Awake()
        {
            img = GetComponent<UnityEngine.UI.Image>();
            if (img != null) {
                // This enabled state, captured again in StartFade, is what OnDestroy restores when
                // a fade did not finish.
                imgEnabled = img.enabled;
            }
        }

        void OnDestroy()
        {
            if (!properlyFinished && img != null)
            {
                Color c = img.color;
                c.a = originalAlpha;
                img.color = c;
                img.enabled = imgEnabled;
                Log("OnDestroy not properlyFinished " + c.a);
            }
        }

        void Update()
        {

        }

    /// <summary>
    /// inicia el fade si no existe nada que robe la referencia del fade ( como el OnDestroy, el gameObject no esté desactivado... )
    /// </summary>
    /// <returns>The fade.</returns>
    /// <param name="duration">Duration.</param>
		public IEnumerator StartFade(float duration)
		{

            if (!img || !gameObject.activeSelf)
            {
                Destroy(this);
                yield break;
            }

            imgEnabled = img.enabled;
            properlyFinished = false;
            img.enabled = false;
            originalAlpha = img.color.a;

			float t = 0;

			img.enabled = true;
			
			// Steps are sized for about 30 per second, but one step runs per rendered frame, so
			// the real time depends on frame rate; a 1-second duration gives 30 steps.
			int totalFrames = (int)(duration / 0.033f);
			int frames = 0;

			// If duration is under 0.033, totalFrames is 0, so t is 0/0 (NaN); Mathf.Min then
			// yields 1, and the fade completes on its first step.
			while(frames <= totalFrames) {

                if (this == null)  {
                    break;
                }

                if (gameObject.activeSelf) {

                    t = Mathf.Min((float)(frames) / (float)(totalFrames), 1);
                    Color color = img.color;
                    // lastSavedAlpha starts at -1, so the first step never treats the current
                    // alpha as an external change.
                    if (lastSavedAlpha >= 0f && Mathf.Abs(color.a - lastSavedAlpha) > 0.001f)
                    {
                        // si el alpha ha cambiado, probablemente ha aparecido un efecto externo ( como un damageText ) y el alpha original ha sido alterado, lo guardo como nuevo original
                        originalAlpha = color.a;
                    }
                    // Alpha scales linearly: with 30 steps and an original alpha of 0.8, step 15
                    // gives 0.4.
                    color.a = t * originalAlpha;
                    img.color = color;
                    lastSavedAlpha = color.a;

                    if (t >= 1)
                    {
                        // Marking the fade finished before Destroy stops OnDestroy from restoring
                        // the old alpha.
                        properlyFinished = true;
                        Destroy(this);
                        yield break;
                    }

                    frames++;
                    yield return null;

                }
                else {
                    // An inactive GameObject ends the fade early without setting properlyFinished,
                    // so OnDestroy restores the saved alpha and enabled state.
                    Destroy(this);
                    yield break;
				}
			}

		}
  }
}
