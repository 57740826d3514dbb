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
            // leagueIndex and tier are 1-based. For example, league 2, tier 1 reads
            // MapProgress[1][0].
            App.Db.ProgressTile p = Root.Instance.Session.Data.MapProgress[leagueIndex - 1][tier - 1];
			return new Region() { PrefabName = p.MapId, Variant = p.MapVariant};
		}
		
		public class Region
		{
			public string PrefabName;
			public string Variant;
		}
	}
}
