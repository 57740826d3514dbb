/*
 * Relays region changes as a page-changed event carrying the league index, the current tier and
 * the league's tier count from WorldMapUtils. The region and the last-tier flag are not passed on.
 */
namespace Map
{
    using System;
    using UnityEngine;

    public class PageCounterController : MonoBehaviour
    {
        private WorldMapConfig mapConfig;

        public Action<int, int, int> OnPageChanged;


        public void Init(WorldMapConfig mapConfig)
        {
            this.mapConfig = mapConfig;
        }


        public void OnRegionChanged(IMapRegionController region, int leagueIndex, int tier, bool lastTier)
        {
            if (this.OnPageChanged != null)
            {
                this.OnPageChanged(leagueIndex, tier, WorldMapUtils.GetTierInLeagueCount(leagueIndex));
            }
        }
    }
}
