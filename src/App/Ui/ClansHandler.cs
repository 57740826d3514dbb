/*
 * Handles the clans screen's button actions. Join, create and leave each show the network loading
 * indicator, call the server action, and in its callback refresh the whole clans screen before
 * hiding the indicator. Search sends the search field's text and fills the results list from the
 * response. The give-clans button only switches to the Search bookmark. Creating a clan first
 * opens a name window and continues in OnCreateClan when that window reports a name.
 */
using Lib.Res;
using Lib.Ui;
using System.Collections.Generic;
using UnityEngine;
using App.Net.Api;

namespace App.Ui
{
    public class ClansHandler
    {
        private ClansContentController clansContentController;

        public ClansHandler(ClansContentController clansContentController)
        {
            this.clansContentController = clansContentController;
        }

        public void OnJoinClan(string clanKey)
        {
            Root.Instance.UiManager.ShowNetActionLoading(false);
            // The callback ignores res and refreshes whatever the outcome, which also reloads the
            // chat connection through the loader.
            Root.Instance.Session.User.Actions.JoinClan(clanKey, res =>
            {
                clansContentController.Refresh();
                Root.Instance.UiManager.HideNetActionLoading();
            });
        }

        public void OnGiveClans()
        {
            clansContentController.Bookmarks.SetOneBookMarkActive("Search");
        }

        public void OnCreateClanBtnClick()
        {
            WindowController controller = Root.Instance.UiManager.WindowManager.OpenWindow("ClanNameWindow");
            (controller as ClanNameWindowController).OnCreateNewClan += OnCreateClan;
        }

        public void OnCreateClan(string clanName)
        {
            Root.Instance.UiManager.ShowNetActionLoading(false);
            // The system language is passed as its enum name, for example English.
            Root.Instance.Session.User.Actions.CreateClan(clanName, null, Application.systemLanguage.ToString(), res =>
            {
                clansContentController.Refresh();
                Root.Instance.UiManager.HideNetActionLoading();
            });
        }

        public void OnLeaveClan()
        {
            Root.Instance.UiManager.ShowNetActionLoading(false);
            Root.Instance.Session.User.Actions.LeaveClan(res =>
            {
                clansContentController.Refresh();
                Root.Instance.UiManager.HideNetActionLoading();
            });
        }

        public void OnClanSearch()
        {
            string name = clansContentController.View.SearchClan.SearchIF.text;
            // An empty search field sends no request and leaves the current results in place.
            if (!string.IsNullOrEmpty(name)) {
                Root.Instance.UiManager.ShowNetActionLoading(false);
                Root.Instance.Session.User.Actions.FindClan(name, "", 0, 99999999, true, (res) => {
                    List<ClanDetail> clans = clansContentController.Loader.GetInitializedClansItems(res.Clans);
                    clansContentController.FillClansList(clans);
                    Root.Instance.UiManager.HideNetActionLoading();
                });
            }
        }
    }
}
