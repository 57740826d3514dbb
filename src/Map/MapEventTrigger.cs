/*
 * Sends map UI events that carry the league and region as decimal strings. Both triggers do
 * nothing while the app is quitting.
 */
using Lib.Ui.Evt;
using UnityEngine;

namespace Map
{
    public static class MapEventTrigger
    {
        public static void TriggerRegionReady(int league, int region)
        {
			if (App.Root.IsQuitting)
				return;
			
            new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.MapRegionReady, league.ToString(), region.ToString()).Send();
        }

        public static void TriggerPortalUnlocked(int league, int region)
        {
			if (App.Root.IsQuitting)
				return;
			
            new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.MapPortalUnlocked, league.ToString(), region.ToString()).Send();
        }
    }
}
