using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using App.Ui;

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
		[SerializeField]
		private List<SpriteRenderer>	renderers;
		public string	Type;
		
		public int VisualIndex{ get; private set; }
		/// <summary>
		/// Name of the outfit choice shown by SetVisual; empty when none is.
		/// </summary>
		public string VisualId{ get; private set; }
	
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
		
		/// <summary>
		/// Puts the sprites on the renderers in order, all tinted with color; renderers without a
		/// sprite (all of them for null sprites) show nothing.
		/// </summary>
		public void SetVisual( List<Sprite> sprites, Color color, string visualId )
		{
			VisualId = visualId;
			for( int i = 0; i < renderers.Count; i++ )
			{
				renderers[ i ].sprite = sprites != null && i < sprites.Count ? sprites[ i ] : null;
			}
			SetVisualColor( color );
		}
		
		public void SetVisualColor( Color color )
		{
			for( int i = 0; i < renderers.Count; i++ )
			{
				renderers[ i ].color = color;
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
		
		/// <summary>
		/// Shows the saved look: per type the saved choice, else the body's default, else nothing;
		/// choices load asynchronously. notPlayer picks the defaults for non-player bodies.
		/// </summary>
		public void SetCustomisations( Dictionary<string, int> options, string bodyId, bool notPlayer )
		{
			Dictionary<string, string> defaults = UiHelper.GetDefaultCustoms( bodyId, notPlayer );
			for( int i = 0; i < customData.Count; i++ )
			{
				CustomVisualData data = customData[ i ];
				// The saved options keep each choice as an index, read here as its text.
				int saved;
				string visualId = options.TryGetValue( data.Type, out saved ) ? saved.ToString() : string.Empty;
				if ( string.IsNullOrEmpty( visualId ) && defaults.ContainsKey( data.Type ) )
				{
					visualId = defaults[ data.Type ];
				}
				data.SetVisual( null, Color.white, string.Empty );
				if ( !string.IsNullOrEmpty( visualId ) )
				{
					Root.Instance.StartCoroutine( Root.Instance.AsyncFactory.LoadSummonerCustoms( data.Type, go =>
					{
						if ( go != null )
						{
							var custom = go.GetComponent<SummonerCustomGroup>().Customs.Find( c => c.Name.Equals( visualId ) );
							if ( custom != null )
							{
								data.SetVisual( custom.Sprites, custom.Color, custom.Name );
								ResolveVisuals();
							}
						}
					} ) );
				}
			}
			int skin;
			if ( options.TryGetValue( "skin_color", out skin ) )
			{
				GetComponent<SkinColor>().SetSkinColor( skin.ToString() );
			}
			ResolveVisuals();
		}
		
		/// <summary>
		/// Applies the rules between the parts: the "naked" choice is tinted with the skin colour.
		/// </summary>
		public void ResolveVisuals()
		{
			SkinColor skinColor = GetComponent<SkinColor>();
			customData.ForEach( ( x ) =>
			{
				if ( x.VisualId == "naked" )
				{
					x.SetVisualColor( skinColor.CurrentColor.Color );
				}
			} );
		}
		
		/// <summary>
		/// The shown choice per type, as saved to the profile.
		/// </summary>
		public Dictionary<string, string> GetCustomVisualSet()
		{
			var set = new Dictionary<string, string>( customData.Count );
			for( int i = 0; i < customData.Count; i++ )
			{
				set[ customData[ i ].Type ] = customData[ i ].VisualId ?? string.Empty;
			}
			return set;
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
