using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace App.Vis
{
	/// <summary>
	/// Shows at most one of the objects, chosen by VisualIndex. An index of -1 means none are
	/// shown.
	/// </summary>
	public class CustomVisualData : MonoBehaviour
	{
		[SerializeField]
		private List<GameObject>	objects;
		public string	Type;
		
		public int VisualIndex{ get; private set; }
	
		private void Awake()
		{
			Refresh();
		}
		
		public void Refresh()
		{
			// Without a root instance or a user, the index and the active states are left as they
			// are.
			if ( Root.instance != null && Root.Instance.Session.User != null )
			{
				VisualIndex = Root.Instance.Session.User.Customization.GetCustomSpriteIndex( Type );
				for( int i = 0; i < objects.Count; i++ )
				{
					objects[ i ].SetActive( i == VisualIndex );
				}
			}
		}
		
		public void SwitchVisual()
		{
			if ( objects.Count > 0 )
			{
				if ( VisualIndex >= 0 )
				{
					objects[ VisualIndex ].SetActive( false );
				}
				// Cycles through -1, 0, 1 and so on up to Count-1, then back to -1. For example,
				// with 3 objects: 2 becomes 3, which is mapped to -1.
				VisualIndex = ( VisualIndex + 1) % ( objects.Count + 1 );
				if ( VisualIndex == objects.Count )
				{
					VisualIndex = -1;
				}
				if ( VisualIndex >= 0 )
				{
					objects[ VisualIndex ].SetActive( true );
				}
			}
		}
		
		public void RandomVisual()
		{
			if (VisualIndex >= 0)
			{
				objects[VisualIndex].SetActive(false);
			}
			// The upper bound is exclusive for ints, so the result is in the range -1 to Count-1,
			// where -1 shows nothing.
			VisualIndex = Random.Range(-1, objects.Count);
			if (VisualIndex >= 0)
			{
				objects[VisualIndex].SetActive(true);
			}
		}
	}
	
	public class CustomVisualDataContainer : MonoBehaviour
	{
		private List<CustomVisualData> customData;

		private void Awake()
		{
			customData = transform.GetComponents<CustomVisualData>().ToList();
		}
	
		public CustomVisualData GetCustomVisualData( string type )
		{
			return customData.Find( (CustomVisualData x) => x.Type.Equals(type) );
		}
	
		public void RefreshCustomVisuals()
		{
			customData.ForEach( ( x ) =>
			                   x.Refresh() );
		}
		
		public void RandomAllCustomVisuals()
		{
			customData.ForEach( ( x ) =>
			                   x.RandomVisual() );
		}
		
		public Dictionary<string, int> GetCustomVisualIndexes()
		{
			var map = new Dictionary<string, int>( customData.Count );
			for( int i = 0; i < customData.Count; i++ )
			{
				// Two components with the same Type would throw here.
				map.Add( customData[ i ].Type, customData[ i ].VisualIndex );
			}
			return map;
		}
	}
}
