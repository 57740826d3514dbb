/*
 * A view that scrolls to a given league step by step, returned as an IEnumerator so it can run as
 * a coroutine.
 */
using System.Collections;

namespace App.Ui
{
    public interface ILeagueScrollable
    {
        IEnumerator ScrollToLeague(Vis.LeagueController leagueController);
    }
}
