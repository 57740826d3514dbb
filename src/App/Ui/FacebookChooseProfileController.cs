/*
 * Lets the player choose between the profile on this device and the one found for the Facebook
 * account. Init adds localised labels to the QuestionParams strings, passes them to the view and
 * wires the two choose buttons and the back button. Choose sends the Facebook login again with
 * that choice. OnFacebookLoginAction either switches the session to the returned user and restarts
 * the app, or keeps the current profile and closes the window. In both cases it first tells the
 * caller through OnProfileChosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Facebook.Unity;
using App.Net.Api;
using Lib.Anal;

namespace App.Ui
{
    public class FacebookChooseProfileController : WindowController
    {
        private FacebookChooseProfileView qView;
        private QuestionParams qParams;

        public override void Init(System.Object param)
        {
            qView = View as FacebookChooseProfileView;
            qParams = param as QuestionParams;

            // The prefixes are written into the caller's params object itself; a name X becomes
            // the STR_NAME text followed by ": X".
            qParams.CurrentName = Context.TextManager.GetText("STR_NAME") + ": " + qParams.CurrentName;
            qParams.PreviousName = Context.TextManager.GetText("STR_NAME") + ": " + qParams.PreviousName;
            qParams.CurrentId = Context.TextManager.GetText("STR_ACCOUNT_ID") + " " + qParams.CurrentId;
            qParams.PreviousId = Context.TextManager.GetText("STR_ACCOUNT_ID") + " " + qParams.PreviousId;
            qParams.CurrentLevel = Context.TextManager.GetText("STR_LEVEL") + " " + qParams.CurrentLevel;
            qParams.PreviousLevel = Context.TextManager.GetText("STR_LEVEL") + " " + qParams.PreviousLevel;
            qView.Init(qParams);
            qView.BtnChooseCurrent.onClick.AddListener(() =>
            {
                Choose(true);
            });
            qView.BtnChooseCurrent.InjectUiContext(Context);
            qView.BtnChoosePrevious.onClick.AddListener(() =>
            {
                Choose(false);
            });
            qView.BtnChoosePrevious.InjectUiContext(Context);
            qView.BtnBack.BackKeyClick = true;
                qView.BtnBack.InjectUiContext(Context);
            qView.BtnBack.onClick.AddListener(() =>
            {
                Context.WindowManager.CloseWindow(this.Name, false);
            });
        }
        public void Choose(bool current)
        {
            // Sends the current Facebook token's user id and token string along with which button
            // was pressed, and shows the loading overlay until the reply.
            Context.User.Actions.FacebookLogin(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString, current, OnFacebookLoginAction);
            Root.Instance.UiManager.ShowNetActionLoading();
        }
        private void OnFacebookLoginAction(FacebookLoginResponse resp)
        {
            // A non-null UseKey means the server returned another user. The session takes that id
            // and session key and the last response id, the saved tutorial and saved data are
            // deleted, and the app restarts.
            if (resp.UseKey != null)
            {
                qParams.OnProfileChosen(false);
                Root.instance.Session.UserId = resp.UseKey;
                Root.instance.Session.SessionKey = resp.UseSessionKey;
                Root.instance.Session.Queue.UpdateLastResponseId(resp.LastResponseKey);
                Root.instance.UiManager.Tutorial.DeleteSavedTutorial();
                ResetCallback.DeleteSavedData();
                Root.instance.Restart();
                return;
            }
            // Runs only when the server kept the current profile.
            qParams.OnProfileChosen(true);
            Root.Instance.UiManager.HideNetActionLoading();
            Context.WindowManager.CloseWindow(this.name, false);
        }
        /// <summary>
        /// Both branches of OnFacebookLoginAction invoke OnProfileChosen without a null check, so
        /// it must be set: false means the profile was switched, true means the current one was
        /// kept.
        /// </summary>
        public class QuestionParams
        {
            public string PreviousName;
            public string PreviousId;
            public string PreviousLevel;

            public string CurrentName;
            public string CurrentId;
            public string CurrentLevel;

            public Action<bool> OnProfileChosen;
        }
    }
}
