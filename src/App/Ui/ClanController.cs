/*
 * Drives the clan hub window, which shows the user's current clan key and wires four buttons to
 * network actions on the session user. Each action shows the loading indicator, sends a request,
 * and hides the indicator in its callback. Create and leave then close and reopen this same
 * window, so Init runs again and the label shows the new clan state. Find and show open separate
 * windows and pass them the response data. Leave and show return at once when the user has no clan
 * key.
 */
using Lib.Ui;
using UnityEngine;
using Lib.Ui.Comp;
using UnityEngine.UI;

using App.Net;
using App.Net.Api;

namespace App.Ui
{
    public class ClanController : WindowController
    {
        public class ClanParams {

        }

        private ClanParams clanParams;
        private ClanView clanView;

        public override void Init(object param)
        {
            clanParams = param as ClanParams;
            clanView = View as ClanView;
            clanView.Init();
            // A null clan key is shown as the text none.
            clanView.lblCurrentClan.text = Context.User.ClanKey == null ? "none" : Context.User.ClanKey;

            clanView.BtnBack.BackKeyClick = true;
            clanView.BtnBack.InjectUiContext(Context);
            clanView.BtnBack.onClick.AddListener(() =>
                {
                    Context.WindowManager.CloseWindow(Name);
                });

            clanView.BtnCreateClan.onClick.AddListener(onCreateClan);
            clanView.BtnLeaveClan.onClick.AddListener(onLeaveClan);
            clanView.BtnShowClan.onClick.AddListener(onShowClan);
            clanView.BtnFindClan.onClick.AddListener(onFindClan);
        }

        private void onCreateClan()
        {
            Root.Instance.UiManager.ShowNetActionLoading();
            Root.Instance.Session.User.Actions.CreateClan(clanView.InputCreateClan.text,
                "TODO",
                "TODO",
                (resp) =>
                {
                    Root.Instance.UiManager.HideNetActionLoading();
                    // Closing and reopening this window reruns Init, so the label picks up the
                    // clan created by this request.
                    Context.WindowManager.CloseWindow(Name, true);
                    Context.WindowManager.OpenWindow(Name);
                });
        }

        private void onLeaveClan()
        {
            // Without a clan there is nothing to leave, so no request is sent and no loading
            // indicator appears.
            if (Root.Instance.Session.User.ClanKey == null) {
                return;
            }

            Root.Instance.UiManager.ShowNetActionLoading();
            Root.Instance.Session.User.Actions.LeaveClan((resp) =>
                {
                    Root.Instance.UiManager.HideNetActionLoading();
                    Context.WindowManager.CloseWindow(Name, true);
                    Context.WindowManager.OpenWindow(Name);
                });
        }

        private void onFindClan()
        {
            
            Root.Instance.UiManager.ShowNetActionLoading();
            // The search text is the only value taken from the user here. The result list
            // resp.Clans becomes the Init parameter of ClansFoundWindow, which casts it to
            // List<ClanOverview>.
            Root.Instance.Session.User.Actions.FindClan(clanView.InputFindClan.text, string.Empty, 0, 0, false, (resp) =>
                {
                    Root.Instance.UiManager.HideNetActionLoading();
                    Root.Instance.UiManager.WindowManager.OpenWindow("ClansFoundWindow", resp.Clans);
                });
        }
        private void onShowClan()
        {
            if (Root.Instance.Session.User.ClanKey == null) {
                return;
            }

            Root.Instance.UiManager.ShowNetActionLoading();
            // The fetched clan becomes the Init parameter of ClanDetailsWindow, which casts it to
            // Clan.
            Root.Instance.Session.User.Actions.GetClanInfo(Root.Instance.Session.User.ClanKey, (resp) =>
            {
                Root.Instance.UiManager.HideNetActionLoading();
                Root.Instance.UiManager.WindowManager.OpenWindow("ClanDetailsWindow", resp.Clan);
            });
        }
    }
}
