/*
 * Drives the full-screen transition overlay, made of a fading image, an optional splash picture
 * and a loading bar that fills once over one second. Show picks these parts from a mode string,
 * and only the FadeInFadeOut mode waits for a fade to dark. Hide turns off the splash and bar and
 * waits for the image to fade back to clear. Both are coroutines, so a caller that yields on them
 * resumes after the fade ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Lib.Ui;

namespace Lib.Ui.Comp
{
    public class TransitionBackground : MonoBehaviourGod
    {
        const float FadeDuration = 0.15f;

        [SerializeField]
        Image image;
        [SerializeField]
        Text text;

        [SerializeField]
        Transform loadingBar;
        [SerializeField]
        Transform fillBar;

        [SerializeField]
        Image splashImg;

        protected override void Awake()
        {
        }

        public IEnumerator Show(string mode)
        {
            ShowSplashImage(mode == "LoadingWithSplash");
            // Any mode other than the three named ones shows neither splash nor bar and skips the
            // fade.
            ShowLoadingBar(mode == "LoadingWithSplash" || mode == "LoadingTransparent");
            if (mode == "FadeInFadeOut")
            {
                yield return StartCoroutine(FadeCoroutine(true));
            }
        }

        public IEnumerator Hide()
        {
            ShowSplashImage(false);
            ShowLoadingBar(false);
            yield return StartCoroutine(FadeCoroutine(false));
        }

        public void SetParent(RectTransform parent)
        {
            RectTransform thisRT = this.transform as RectTransform;
            thisRT.SetParent(parent);
            thisRT.offsetMin = Vector2.zero;
            thisRT.offsetMax = Vector2.zero;
            thisRT.localScale = Vector3.one;
        }

        public void ShowSplash(bool show)
        {
            splashImg.enabled = show;
        }

        void ShowSplashImage(bool show)
        {
            splashImg.enabled = show;
        }

        void ShowLoadingBar(bool show)
        {
            loadingBar.gameObject.SetActive(show);
            if (show)
            {
                StartCoroutine(StartProgressInternalCoroutine(1.0f));
            }
        }

        IEnumerator StartProgressInternalCoroutine(float maxTime)
        {
            float starTime = Time.time;
            while (true)
            {
                // This is the elapsed share of maxTime, so 0.25 s into a 1 s run gives an x scale
                // of 0.25. The loop ends on the frame the clamped value reaches exactly 1.
                var diff = (Time.time - starTime) / maxTime;
                var timeClamped = Mathf.Min(1, diff);
                var scale = fillBar.localScale;
                scale.x = timeClamped;
                fillBar.localScale = scale;
                if (timeClamped == 1)
                {
                    break;
                }
                yield return 0;
            }
        }

        void StartProgress(float maxTime)
        {
            StartCoroutine(StartProgressInternalCoroutine(maxTime));
        }

        public IEnumerator FadeCoroutine(bool toDark, float fromValue = -1)
        {
            var startTime = Time.time;
            float t = 0;
            float alphaInterval = 0;
            // A negative fromValue means fading across the full 0 to 1 range; otherwise alpha
            // moves between fromValue and 1. For example, fromValue 0.4, toDark, at t 0.5 gives
            // 0.4 + 0.5 * 0.6 = 0.7.
            if (fromValue < 0)
            {
                alphaInterval = 1 - 0;
            }
            else
            {
                alphaInterval = 1 - fromValue;
            }
            while (true)
            {
                // Stops quietly if the image has been destroyed mid-fade.
                if (image == null)
                    break;
                t = Mathf.Clamp01((Time.time - startTime) / FadeDuration);
                var color = image.color;
                color.a = (fromValue < 0 ? 0 : fromValue) + (toDark ? t : 1 - t) * (alphaInterval);
                image.color = color;
                if (t < 1)
                    yield return 0;
                else
                    break;
            }
        }
    }
}
