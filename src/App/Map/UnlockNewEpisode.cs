/*
 * Disables the map for one frame, then restores it to its original enabled state, whatever episode
 * id is given.
 */
using System.Collections;
using UnityEngine;

namespace App.Map
{
    public class UnlockNewEpisode
    {
        Map map;

        public UnlockNewEpisode(Map map)
        {
            this.map = map;
        }

        public IEnumerator Play(string episodeId)
        {
            map.Enabled = false;
            yield return 0;
            map.Enabled = map.MapOriginalEnableState;
        }
    }
}
