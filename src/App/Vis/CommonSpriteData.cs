/*
 * Snapshots the visual state of GameObject hierarchies so that Reset can restore it after effects
 * change it. The snapshot covers sprite colours and sorting orders, root scales, particle emission
 * flags and an Animator. Init must run before Add or Reset because it creates the collections; Add
 * can then merge in further objects. The sprite, colour and sorting-order lists grow in step, so
 * index i in each refers to the same renderer.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace App.Vis
{
	public class CommonSpriteData
	{
		public List<SpriteRenderer> Sprites{ get; private set; }
		public List<Color>		OriginalSpriteColors{ get; private set; }
		public List<int>		OriginalSpritesSortingOrder{ get; private set; }
		public List<SpriteSwapper> SpriteSwappers{ get; private set; }
		public Dictionary<Transform,Vector3>	Scales;
		public Dictionary<ParticleSystem,bool>	ParticleSystems{ get; private set; }
		public Animator Animator;

		public void Init( GameObject go )
		{
			Sprites					= new List<SpriteRenderer>();
			SpriteSwappers			= new List<SpriteSwapper>();
			OriginalSpriteColors	= new List<Color>();
			OriginalSpritesSortingOrder = new List<int>();
			Scales					= new Dictionary<Transform, Vector3>();
			ParticleSystems					= new Dictionary<ParticleSystem, bool>();
			Add( go );
		}

		public void Add( GameObject go )
		{
			// Passing true also collects inactive children, so renderers that are hidden at
			// snapshot time are restored too.
			List<SpriteRenderer> tmpSpriteRenderers = go.GetComponentsInChildren<SpriteRenderer>( true ).ToList();
			List<SpriteSwapper> tmpSpriteSwappers = go.GetComponentsInChildren<SpriteSwapper>( true ).ToList();
			List<ParticleSystem> tmpParticlesystems = go.GetComponentsInChildren<ParticleSystem>( true ).ToList();
			List<Color> tmpOriginalSpriteColors		= new List<Color>( tmpSpriteRenderers.Count );
			List<int> tmpOriginalSpritesSortingOrder = new List<int>( tmpSpriteRenderers.Count );
			for( int i = 0; i < tmpParticlesystems.Count; i++ )
			{
				// Dictionary.Add throws if a particle system is already recorded, for example when
				// an object and then its parent are added; the same holds for Scales below.
				ParticleSystems.Add( tmpParticlesystems[ i ], tmpParticlesystems[ i ].enableEmission );
			}
			for( int i = 0; i < tmpSpriteRenderers.Count; i++ )
			{
				tmpOriginalSpriteColors.Add( tmpSpriteRenderers[ i ].color );
				tmpOriginalSpritesSortingOrder.Add( tmpSpriteRenderers[ i ].sortingOrder );
			}
			Sprites.AddRange( tmpSpriteRenderers );
			SpriteSwappers.AddRange( tmpSpriteSwappers );
			OriginalSpriteColors.AddRange( tmpOriginalSpriteColors );
			OriginalSpritesSortingOrder.AddRange( tmpOriginalSpritesSortingOrder );
			// Only the added root's local scale is saved, not its children's.
			Scales.Add( go.transform, go.transform.localScale );
			#pragma warning disable 252
			// Each Add replaces Animator with the latest root's own Animator, or null if it has
			// none.
			Animator = go.GetComponent<Animator>();
			#pragma warning restore
		}

		//Set original color and sortingOrder of all sprites to the datas. Also reset SpriteSwappers.
		public void Reset()
		{
			for ( int i = 0; i < Sprites.Count; i++ )
			{
				Sprites[ i ].color = OriginalSpriteColors[i];
				Sprites[ i ].sortingOrder = OriginalSpritesSortingOrder[i];
			}

			for ( int i = 0; i < SpriteSwappers.Count; i++ )
			{
				SpriteSwappers[ i ].Reset();
			}

			foreach( KeyValuePair<Transform,Vector3> kv in Scales  )
			{
				kv.Key.localScale = kv.Value;
			}

			foreach( KeyValuePair<ParticleSystem, bool> kv in ParticleSystems  )
			{
				kv.Key.enableEmission = kv.Value;
			}

			if ( Animator != null )
			{
				// Speed is set back to 1 rather than to a saved value.
				Animator.speed = 1.0f;
			}
		}
	}
}
