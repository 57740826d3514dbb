using Lib.Ui;
using UnityEngine;
using Lib.Ui.Comp;
using UnityEngine.UI;
using App.Net.Api;

namespace App.Ui
{
    /// <summary>
    /// Fills one clan search result card from a ClanOverview. Its Show button fetches the full clan
    /// by key, with the loading indicator shown during the request, and opens ClanDetailsWindow
    /// with the result.
    /// </summary>
    public class ClanOverviewCardController : Lib.Ui.Controller
    {
        public ClanOverviewCardView View { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            View = GetComponent<ClanOverviewCardView>();
        }
        
        public void Init(ClanOverview clanOverview)
        {
            View.Init(clanOverview);

            View.BtnShow.onClick.AddListener(() =>
                {
                    Root.Instance.UiManager.ShowNetActionLoading();
                    Root.Instance.Session.User.Actions.GetClanInfo(clanOverview.Key, (resp) =>
                        {
                            Root.Instance.UiManager.HideNetActionLoading();
                            Root.Instance.UiManager.WindowManager.OpenWindow("ClanDetailsWindow", resp.Clan);
                        });
                });
        }
    }
}
