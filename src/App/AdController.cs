/*
 * Wraps Unity Ads for one rewarded-video placement. Init starts the SDK on supported platforms,
 * IsReady gates showing on an experimentation check plus SDK readiness, and Show plays the video
 * and reports the outcome to analytics.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using Lib.Anal;

namespace App {
  public class AdController {

    public void Init() {
      if (Advertisement.isSupported) {

        string gameId = null;
        bool showTestAds = false;

        gameId = "YOUR_UNITY_ADS_GAME_ID";

        Advertisement.Initialize(gameId, showTestAds);
      }
    }

    public bool IsReady() {
      // The experimentation check runs first, so when it fails the SDK readiness is never queried.
      return Root.Instance.Experimentation.Passes("unity_ads") && Advertisement.isSupported && Advertisement.IsReady("rewardedVideo");
    }

    public void Show(Action callback) {
      ShowOptions options = new ShowOptions();
      options.gamerSid = Root.Instance.Session.UserId;
      options.resultCallback = result => {
        switch (result) {
          case ShowResult.Failed:
            AnalyticsManager.Instance.Track("ad_failed");
            break;
          case ShowResult.Skipped:
            AnalyticsManager.Instance.Track("ad_skipped");
            break;
          case ShowResult.Finished:
            AnalyticsManager.Instance.Track("ad_watched");
            // The caller's reward callback runs only on Finished; failed or skipped views are
            // tracked but grant nothing.
            callback();
            break;
        }
      };

      Advertisement.Show("rewardedVideo", options);
    }
  }
}
