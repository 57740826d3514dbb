/*
 * Shows an episode intro screen. Init requests an intro image and a title image for the given key.
 * Update reveals both only after each callback has fired, replacing the background with them. A
 * continue button appears waitDurationSec after the reveal. Pressing it runs FillOut, which drives
 * the view's mask value from 1 to 0 over fadeDurationSec and then closes the window.
 */
using UnityEngine;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine.UI;
using App.Net;
using System.Collections;

namespace App.Ui
{
	public class EpisodeWindowController : Lib.Ui.WindowController
	{
		EpisodeWindowView episodeView;
		[SerializeField]
		private float waitDurationSec = 2;
		[SerializeField]
		private float fadeDurationSec = 0.3f;
		/// <summary>
		/// A value of -1 means no hint is pending; any other value is the time at which the
		/// continue button appears.
		/// </summary>
		private float tapHintTimer = -1;

		private bool introLoaded;
		private bool titleLoaded;

		public override void Init(object param)
		{
			episodeView = View as EpisodeWindowView;

            // FillOut first hides the button that started it.
            episodeView.BtnContinue.onClick.AddListener(() => StartCoroutine(FillOut()));

			episodeView.BtnContinue.gameObject.SetActive(false);

			// The same key prefixes both requests; for example, episode key ep1 requests ep1_intro
			// and ep1_title.
			string key = param as string;

			Root.Instance.AsyncFactory.Ui.GetEpisodeIntro(key, key+"_intro", (spr) => {
                    episodeView.ImgEpisode.sprite = spr;
					introLoaded = true;
                }, episodeView.ImgEpisode);

			Root.Instance.AsyncFactory.Ui.GetEpisodeIntro(key, key+"_title", (spr) => {
					episodeView.ImgEpisodeTitle.sprite = spr;
					titleLoaded = true;
			}, episodeView.ImgEpisodeTitle);
		}

		private IEnumerator FadeOut()
		{
            episodeView.BtnContinue.gameObject.SetActive(false);
            
			float startTime = Time.time;
            while (Time.time < startTime + fadeDurationSec)
            {
			    float t = (Time.time - startTime) / fadeDurationSec;
                episodeView.SetAlpha(1f - t);
                yield return null;
            }
			episodeView.SetAlpha(0);
			Context.WindowManager.CloseWindow(this.name);
		}
        
        private IEnumerator FillOut()
        {
            episodeView.BtnContinue.gameObject.SetActive(false);
            
			float startTime = Time.time;
            // t rises from 0 toward 1 over fadeDurationSec, so the mask falls from 1 toward 0. For
            // example, 0.15 s into a 0.3 s fade gives t 0.5 and a mask of 0.5. The loop can stop
            // short of t 1, so the final SetMaskValue(0) sets the end value exactly.
            while (Time.time < startTime + fadeDurationSec)
            {
			    float t = (Time.time - startTime) / fadeDurationSec;
                episodeView.SetMaskValue(1f - t);
                yield return null;
            }
			episodeView.SetMaskValue(0);
			Context.WindowManager.CloseWindow(this.name);
        }

		void Update()
		{
			// This branch runs only while the intro image is disabled and both images have loaded.
			// Enabling the image makes the reveal happen once.
			if(!episodeView.ImgEpisode.enabled && introLoaded && titleLoaded)
			{
				episodeView.ImgEpisode.enabled = true;
				episodeView.ImgEpisodeTitle.enabled = true;
				episodeView.ImgBg.enabled = false;
				// With the default 2 seconds, a reveal at time 10 shows the button on the first
				// frame after Time.time passes 12.
				tapHintTimer = Time.time + waitDurationSec;
			}

			// Resetting the timer to -1 after showing the button stops this from firing again.
			if(tapHintTimer != -1 && tapHintTimer < Time.time)
			{
				episodeView.BtnContinue.gameObject.SetActive(true);
				tapHintTimer = -1;
			}
		}
	}
}
