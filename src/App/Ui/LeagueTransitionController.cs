/*
 * Shows the league tier-up popup. Init reads the last played arena id saved by DataSaver and finds
 * the user's league index for that arena. It shows that league's localized name in the subtitle
 * and its icon. The window survives scene loads and closes on the OK button.
 */
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
  public class LeagueTransitionController : WindowController
  {  

    [SerializeField] private AnimationHelpController pvpLeagueAnimHelpCntr;

    private LeagueTransitionView view;

    public override void Init(object param)
    {
	  DestroyOnSceneLoad = false;
      view = View as LeagueTransitionView;

	  string leagueIndex = Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.LastPlayedArenaId);
      // Falls back to index 0 when LeagueIndexes is null or has no entry for the arena, so an
      // unknown arena shows its first league.
      int currentLeague   = Context.User.LeagueIndexes != null && Context.User.LeagueIndexes.ContainsKey(leagueIndex) ? Context.User.LeagueIndexes[leagueIndex] : 0;
      App.Db.LeagueDefinition unlockedLeague = Root.Instance.Session.Data.Leagues[leagueIndex][currentLeague];

      // The localized league name fills the "leagueName" placeholder of the tier-up text.
      view.SetSubTitle(Context.TextManager.GetText("STR_ARENA_TIER_UP_TITLE", "leagueName", Context.TextManager.GetText(unlockedLeague.LeagueName)));
      view.SetLeagueIcon(unlockedLeague.League);

	  view.SetButtonAction(OnOkClick);
    }

    private void OnOkClick()
    {
      Context.WindowManager.CloseWindow(Name);
    }
  }
}
