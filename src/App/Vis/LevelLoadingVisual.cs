/*
 * Drives one shared loading window through static methods. Show opens the window the first time,
 * caches its component and localized download text, and then resets its display through Init.
 * Later calls set the progress bars, text and download progress on that cached instance. Hide
 * starts a fade transition and closes the window only when the transition-in finishes.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Lib.Ui;
using App.Ui;
using App;
using Lib.Res.Ab;

namespace App.Vis
{
    public class LevelLoadingVisual : MonoBehaviourGod
    {
        #region Inspector Tuning
        [SerializeField]
        Transform progressBar;
        [SerializeField]
        Text loadingText;
        [SerializeField]
        Text privacyPolicyText;
        [SerializeField]
        Text clientVersion;
        [SerializeField]
        Text userID;

        [SerializeField]
        Text downloadPatientText;
        [SerializeField]
        Image loadingFill;
        [SerializeField]
        Image downloadingFill;
        #endregion

        /// <summary>
        /// Shared cache that the static methods work on. Init, SetClientAndUserID,
        /// SetLoadingBarType and OnDownloadProgress use it without a null check, so Show must run
        /// first; SetProgress, SetText and Hide check for null.
        /// </summary>
        private static LevelLoadingVisual loading;
        private static GameObject loadingGo;
        /// <summary>
        /// Localized text fetched once, when the window is first opened.
        /// </summary>
        private static string downloadingTxt;

        public bool ShowProgressBar
        {
            get { return progressBar.gameObject.activeSelf; }
            set { progressBar.gameObject.SetActive(value); }
        }

        public bool ShowTextProgressBar
        {
            get { return loadingText.gameObject.activeSelf; }
            set { loadingText.gameObject.SetActive(value); }
        }

        public bool ShowPrivacyPolicy
        {
            get { return privacyPolicyText.gameObject.activeSelf; }
            set { privacyPolicyText.gameObject.SetActive(value); }
        }

        /// <summary>
        /// Set to Time.time by Init; NonSerialized keeps it out of serialized data.
        /// </summary>
        [NonSerialized]
        public float HintTimer;

        public bool ShowHints
        {
            get;
            set;
        }

        public static int HintIndex = 0;


        public static LevelLoadingVisual Show(bool showProgressBar, bool showTextProgress, bool showPrivacyPolicy, bool showHints = false)
        {
            if (loadingGo == null)
            {
                loadingGo = Root.Instance.UiManager.WindowManager.OpenWindow("LoadingWindow", null, true, true).gameObject;
                loading = loadingGo.GetComponent<LevelLoadingVisual>();
                downloadingTxt = Root.Instance.Text.GetText("STR_DOWNLOADING_CONTENT");
            }

            // Runs on every Show, even when the window is already open, so each call resets the
            // flags, the progress and the bar type.
            Init(showProgressBar, showTextProgress, showPrivacyPolicy, showHints);

            return loading;
        }

        public static void Init(bool showProgressBar, bool showTextProgress, bool showPrivacyPolicy, bool showHints = false)
        {
            loading.ShowProgressBar = showProgressBar;
            loading.ShowTextProgressBar = showTextProgress;
            loading.ShowPrivacyPolicy = showPrivacyPolicy;

            // Starts the bar at 0, or at the second argument when SetProgress's tutorial condition
            // holds.
            SetProgress(0f, 52f);
            loading.ShowHints = showHints;
            loading.HintTimer = Time.time;

            SetLoadingBarType(false);
        }

        public static void SetClientAndUserID()
        {
            loading.userID.text = "ID: " + Root.Instance.Session.User.Id;
            loading.clientVersion.text = Root.GetClientVersionTxt(false);
        }

        public static void SetLoadingBarType(bool downloading)
        {
            // Exactly one of the two fills is visible, and the patience text shows only in
            // download mode.
            loading.loadingFill.gameObject.SetActive(!downloading);
            loading.downloadingFill.gameObject.SetActive(downloading);
            loading.downloadPatientText.enabled = downloading;
        }

        public static void OnDownloadProgress(DownloadAllABProgress onProgress)
        {
            // Reports with no bundles to download are ignored.
            if (onProgress.TotalABCount > 0)
            {
                // The switch to download mode happens on the first report; later reports skip it
                // because the download fill is already active.
                if (!loading.downloadingFill.gameObject.activeSelf)
                {
                    SetLoadingBarType(true);
                    loading.SetProgressInstance(0f);
                    loading.ShowTextProgressBar = true;
                    loading.ShowPrivacyPolicy = false;
                }

                // Percentage of total bytes, counting the current bundle's partial progress. With
                // 20 MB done and a 10 MB bundle at 0.5, out of 100 MB, the result is 25.
                float value = (onProgress.BytesDownloaded + onProgress.CurrentABBytes * onProgress.ABProgress) / (float)(onProgress.TotalBytesToDowload) * 100;
                loading.SetProgressInstance(value);
                StringBuilder sb = new StringBuilder(downloadingTxt);
                sb.Append(" "); 
                // Produces text such as "<download text> 25.00 / 100.00MB". The format string adds
                // MB only to the total.
                sb.Append(((onProgress.BytesDownloaded + onProgress.CurrentABBytes * onProgress.ABProgress) / (1024 * 1024)).ToString("0.00"));
                sb.Append(" / ");
                sb.Append((onProgress.TotalBytesToDowload / 1024f / 1024f).ToString("0.00MB"));

                loading.SetTextInstance(sb.ToString());
            }
        }

        /// <summary>
        /// The window is not closed here: the handler subscribed to OnTransitionInFinished closes
        /// it once the fade-in completes.
        /// </summary>
        public static void Hide()
        {
            if (loading != null)
            {
                UiManager ui = Root.Instance.UiManager;
                ui.OnTransitionInFinished += OnTransitionInFinished;
                Root.Instance.StartCoroutine(ui.ShowTransition(RCUiConfig.Transition.FadeInFadeOut));
            }
        }

        public static void SetProgress(float step, float loadTutorialStep)
        {
            if (loading != null)
            {
                // The tutorial value is used only when Experimentation, UiManager and Tutorial all
                // exist and the tutorial flow is not finished; otherwise step is used.
                if (Root.Instance.Experimentation != null && Root.Instance.UiManager != null && Root.Instance.UiManager.Tutorial != null && !Root.Instance.UiManager.Tutorial.FlowV2.IsTutV2Finished())
                {
                    loading.SetProgressInstance(loadTutorialStep);
                }
                else
                {
                    loading.SetProgressInstance(step);
                }
            }
        }

        public static void SetText(string text)
        {
            if (loading != null)
            {
                loading.SetTextInstance(text);
            }
        }

        public void SetProgressInstance(float step)
        {
            Vector3 scale = loadingFill.transform.localScale;
            // step is a percentage, so 50 gives an x scale of 0.5. Both fills get the same scale,
            // so switching the bar type keeps the shown length.
            scale.x = step / 100f;
            loadingFill.transform.localScale = scale;
            scale = downloadingFill.transform.localScale;
            scale.x = step / 100f;
            downloadingFill.transform.localScale = scale;
        }

        public void SetTextInstance(string text)
        {
            if (loadingText != null)
            {
                loadingText.text = text;
            }
        }

        static private void OnTransitionInFinished()
        {
            UiManager ui = Root.Instance.UiManager;
            // Removes one subscription, so this Hide's handler does not fire on later transitions.
            ui.OnTransitionInFinished -= OnTransitionInFinished;
            ui.WindowManager.CloseWindow("LoadingWindow", true);
            Root.Instance.StartCoroutine(ui.HideTransition());
        }
    }
}
