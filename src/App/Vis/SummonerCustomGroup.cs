/*
 * A serialisable data holder: each entry gives a customisation set a name, colour, sprites, linked
 * group ids and named boolean flags, stored on the component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis
{
    public class SummonerCustomGroup : MonoBehaviour
	{
		[System.Serializable]
		public class SummonerCustoms
		{
			public string Name;
			public Color Color;
			public List<Sprite> Sprites;
			public List<string> ConnectedGroupIds;
			public List<ExtraParams> ExtraParams;
		}

		[System.Serializable]
		public class ExtraParams
		{
			public string Id;
			public bool Value;
		}

		public List<SummonerCustoms> Customs;
    }
}
