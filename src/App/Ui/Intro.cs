/*
 * Runs the startup intro. Awake hides the transition overlay and blocks Root from booting;
 * IntroFinished later lets Root boot and destroys the intro animation. Without input, ShowLogo
 * waits out the splash screen plus three seconds and then fades the overlay to opaque through
 * EndAnimCoroutine. A click while the logo is visible stops that path and runs StartAnimCoroutine,
 * which cross-fades from the logo to the intro animation. A double click during the animation ends
 * it early. Every fade drives transitionBgGo's alpha linearly from Time.time.
 */
using System.Collections;
using Lib.Vis;
using UnityEngine;
using Core;

namespace App.Ui
{
    public class Intro : MonoBehaviourGod
    {
        #region Members

        [SerializeField]
        private float LOGO_FADE_IN_DURATION_S;

        [SerializeField]
        private float LOGO_FADE_OUT_DURATION_S;

        [SerializeField]
        private GameObject introAnimGo;

        [SerializeField]
        private GameObject transitionBgGo;

        [SerializeField]
        private GameObject logo;

        [SerializeField]
        private AnimationHelpController animHelpCntr;

        private Coroutine logoCoroutine;
        /// <summary>
        /// Created once in Start but not started, so OnClick can start it and later stop the same
        /// instance.
        /// </summary>
        private IEnumerator startAnimCoroutine;

        /// <summary>
        /// Time.time of the previous click, used to detect two clicks within half a second.
        /// </summary>
        private float lastTimeClick;
        private bool skippingIntro;
        private bool skippingLogo;

        #endregion

        #region MonoBehaviour

        protected override void Awake()
        {
            transitionBgGo.SetAlpha(0.0f);
            // Boot stays blocked until IntroFinished enables it again.
            FindObjectOfType<Root>().CanBoot(false);
        }

        protected override void Start()
        {
            // Register intro finish callback
            if (animHelpCntr != null)
            {
                animHelpCntr.OnAnimEnd = OnAnimFinished;
            }
            if (introAnimGo != null)
            {
                introAnimGo.SetActive(false);
            }

            startAnimCoroutine = StartAnimCoroutine();
            logoCoroutine = StartCoroutine(ShowLogo());
        }

        private IEnumerator ShowLogo()
        {
            // Wait until the splash screen has been shown
            float manualWaitingTime = 4.0f;
            // The splash wait is capped at four seconds of accumulated frame time, so a splash
            // flag that stays set cannot hold the intro indefinitely.
            while (UnityEngine.Application.isShowingSplashScreen && manualWaitingTime > 0.0f)
            {
                manualWaitingTime -= Time.deltaTime;
                yield return 0;
            }
            yield return new WaitForSeconds(3.0f);
            StartCoroutine(EndAnimCoroutine());
        }

        private void OnClick()
        {
            // Prevent OnClick while showing the splash screen
            if (UnityEngine.Application.isShowingSplashScreen)
            {
                return;
            }

            // The first click while the logo is visible switches to the intro animation;
            // skippingLogo makes that happen only once.
            if (!skippingLogo && logo.activeSelf)
            {
                // Interrumpir la animacion del logo
                skippingLogo = true;
                StopCoroutine(logoCoroutine);
                StartCoroutine(startAnimCoroutine);
            }
            else if (!skippingIntro)
            {
                // Skipping with two clicks
                if (Time.time < lastTimeClick + 0.5f)
                {
                    skippingIntro = true;
                    StopCoroutine(startAnimCoroutine);
                    OnAnimFinished();
                }
                lastTimeClick = Time.time;
            }
        }

        private void IntroFinished()
        {
            var r = FindObjectOfType<Root>();
            if (r != null)
            {
                r.CanBoot(true);
            }

            if (introAnimGo != null)
            {
                Destroy(introAnimGo.gameObject);
            }
        }

        #endregion

        #region Event listeners

        private void OnAnimFinished()
        {
            StartCoroutine(EndAnimCoroutine());
        }

        #endregion

        #region Private

        private IEnumerator StartAnimCoroutine()
        {
            // Coroutine to fade out logo
            float startTime = Time.time;
            float fadeDuration = LOGO_FADE_OUT_DURATION_S;

            while (Time.time < startTime + fadeDuration)
            {
                float t = (Time.time - startTime) / fadeDuration;
                transitionBgGo.SetAlpha(t);
                yield return 0;
            }
            transitionBgGo.SetAlpha(1.0f);
            logo.SetActive(false);
            // The animation is enabled only once the overlay is fully opaque, which hides the swap
            // from logo to animation.
            introAnimGo.SetActive(true);
            yield return 0;

            // Coroutine to fade In animation
            startTime = Time.time;
            fadeDuration = LOGO_FADE_IN_DURATION_S;

            while (Time.time < startTime + fadeDuration)
            {
                float t = (Time.time - startTime) / fadeDuration;
                transitionBgGo.SetAlpha(1.0f - t);
                yield return 0;
            }

            transitionBgGo.SetAlpha(0.0f);
        }

        private IEnumerator EndAnimCoroutine()
        {
            // Wait one frame to update new intro state
            yield return 0;

            float fadeDuration = LOGO_FADE_OUT_DURATION_S;
            float startTime = Time.time;
            while (Time.time < startTime + fadeDuration)
            {
                // t runs from 0 to 1 over the duration; with a 0.5 s duration, 0.25 s in gives
                // alpha 0.5.
                float t = (Time.time - startTime) / fadeDuration;
                transitionBgGo.SetAlpha(t);
                yield return 0;
            }
            transitionBgGo.SetAlpha(1.0f);
            IntroFinished();
        }

        #endregion
    }
}
