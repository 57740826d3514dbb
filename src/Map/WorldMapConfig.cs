/*
 * Maps a 1-based league and tier to a prefab name and variant from the session's map progress;
 * league 1, tier 2 reads MapProgress[0][1].
 */
using App;
using Lib.Ui.Evt;
using UnityEngine;

namespace Map
{
	public class WorldMapConfig : MonoBehaviour
	{
		public WorldMapConfig()
		{
		}

		public Region GetRegion(int leagueIndex, int tier)
		{
            App.Db.ProgressTile tile = Root.Instance.Session.Data.MapProgress[leagueIndex - 1][tier - 1];
			return new Region() { PrefabName = tile.MapId, Variant = tile.MapVariant};
		}
		
		public class Region
		{
			public string PrefabName;
			public string Variant;
		}
	}
}
