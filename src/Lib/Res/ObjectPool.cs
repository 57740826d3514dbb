/*
 * Keeps a separate pool of reusable GameObject instances for each prefab, keyed by the prefab
 * object itself. Each MicroPool wraps its instances and uses the FreeInPool flag of their
 * IPoolable component as the free/busy marker, so pool state lives on the components. Pool
 * contents are requested from the resource manager with its pooling flag off. CreatePool either
 * builds a pool or resizes an existing one, and Stats snapshots the counts of every pool for the
 * Data property.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Dbg;
using Lib;
using Lib.Res;
using UnityEngine;
    
namespace Lib.Res
{
	public class ObjectPool : IDataProvider, IObjectPool
	{
		//-------------------------------------------------------------------------------------------------------------
		public class Stats
		{
			public class MicroPoolRec
			{
				public string Name;
				public int Free;
				public int Total;
				public int Max;
			}

			public List<MicroPoolRec> PoolRecs;

			public Stats() {
			}

			/// <summary>
			/// Lists free, total and maximum counts for each pool under the prefab's name.
			/// </summary>
			public static Stats Create( ObjectPool mainPool ) {
				Stats stats = new Stats();

				stats.PoolRecs = new List<MicroPoolRec>();
				foreach( var kvp in mainPool.pools ) {
					stats.PoolRecs.Add( new MicroPoolRec() { Name = kvp.Key.name, Free = kvp.Value.FreeCount, Max = kvp.Value.MaxCount, Total = kvp.Value.TotalCount } );
				}

				return stats;
			}
		}

		//-------------------------------------------------------------------------------------------------------------
		public interface IMicroPool
		{
			int FreeCount { get; }
			int TotalCount { get; }
			int MaxCount { get; set; }
			int InitialCount { get; set; }
			GameObject GetObject();
			void Shrink();
			void Release();
			void PoolInstances( int count );
			void PoolInstances( List<GameObject> objects );
		}

		//-------------------------------------------------------------------------------------------------------------
		private class MicroPool : IMicroPool
		{
			class PoolObject 
			{
				public GameObject Obj;
				public IPoolable Poolable;

				public PoolObject( GameObject obj ) {
					Obj = obj;
					var components = obj.GetComponents(typeof(MonoBehaviour));
					// The object must carry a MonoBehaviour implementing IPoolable; the first one
					// found is used.
					Poolable = Array.Find( components, x => x as IPoolable != null ) as IPoolable;
					Poolable.UsingPoolSystem = true;
				}

				/// <summary>
				/// Reads and writes the component's flag, so an object freed through its IPoolable
				/// becomes available here without the pool being told.
				/// </summary>
				public bool Free {
					get {
						return Poolable.FreeInPool;
					}

					set {
						Poolable.FreeInPool = value;
					}
				}				
			}
			
			List<PoolObject> instances;
			GameObject prefab;
			/// <summary>
			/// -1 means no upper limit, as checked in GetObject.
			/// </summary>
			int maxCount;
			int initialCount;
			IResourceManager resManager;
			Transform containerTransform;
		
			public MicroPool( IResourceManager resManager, GameObject prefab, int initialCount, int maxCount, Transform containerTransform ) {
				this.resManager = resManager;
				this.prefab = prefab;
				this.maxCount = maxCount;
				this.initialCount = initialCount;
				this.containerTransform = containerTransform;

				this.instances = new List<PoolObject>();
				this.PoolInstances( initialCount );
			}

			public int FreeCount { 
				get { 
					// Counted by scanning every instance on each read.
					return instances.FindAll( x => x.Free == true ).Count; 
				} 
			}

			public int TotalCount { 
				get { 
					return instances.Count; 
				} 
			}

			public int MaxCount {
				get {
					return this.maxCount;
				}

				set {
					this.maxCount = value;
				}
			}

			public int InitialCount {
				get {
					return this.initialCount;
				}

				set {
					this.initialCount = value;
				}
			}

			public void PoolInstances( int count ) {
				GameObject original = null;
				PoolObject ins = null;
				// Only the first instance comes from the resource manager; later ones clone that
				// instance. With count 3: one manager call and two copies. A count of zero or less
				// adds nothing.
				for (int i = 0; i < count; ++i) {
					if (original == null) {
						original = resManager.Instantiate( prefab, false );
						ins = new PoolObject( original );
					}	
					else {
						ins = new PoolObject( GameObject.Instantiate( original ) );
					}

					ins.Poolable.ContainerTransform = containerTransform;
					ins.Free = true;
					instances.Add( ins );
				}
			}

			/// <summary>
			/// Takes existing instances into the pool as free objects.
			/// </summary>
			public void PoolInstances( List<GameObject> objects ) {
				foreach (GameObject obj in objects) {
					PoolObject ins = new PoolObject( obj );
					ins.Poolable.ContainerTransform = containerTransform;
					ins.Free = true;
					instances.Add( ins );
				}
			}

			public GameObject GetObject() {
				// Hands out the first free instance. If none is free, it grows while under
				// maxCount; at the cap it returns null. Example: maxCount 2 with two busy
				// instances gives null.
				PoolObject ins = instances.Find( x => x.Free == true );
				if (ins == null) {
					if (maxCount == -1 || instances.Count < maxCount) {
						ins = new PoolObject( resManager.Instantiate( prefab, false ) );
						ins.Poolable.ContainerTransform = containerTransform;
						// The new instance goes straight to the caller, so it is marked busy
						// before being listed.
						ins.Free = false;
						instances.Add( ins );
						return ins.Obj;
					}
				}

				if (ins != null) {
					ins.Free = false;
					return ins.Obj;
				}

				return null;
			}

			public void Shrink() {
				// Destroys free instances above initialCount and keeps busy ones. Example: 10
				// instances, initialCount 4, 3 free: surplus is 6, so 3 are destroyed. A negative
				// surplus destroys nothing.
				int surplus = instances.Count - initialCount;
				var freeInstances = instances.FindAll( x => x.Free == true );
				for (int i = 0; i < Math.Min( surplus, freeInstances.Count ); ++i) {
					GameObject.Destroy( freeInstances[i].Obj );
					instances.Remove( freeInstances[i] );
				}
			}

			public void Release() {
				// Destroys busy instances as well as free ones.
				instances.ForEach( x => GameObject.Destroy( x.Obj ) );
				instances.Clear();
			}
		}

		//-------------------------------------------------------------------------------------------------------------
		IDictionary<GameObject, IMicroPool> pools;
		IResourceManager resManager;
		Transform poolTransform;

		public ObjectPool( IResourceManager resManager ) {
			this.pools = new Dictionary<GameObject, IMicroPool>();
			this.resManager = resManager;
		}

		public object Data {
			get {
				return Stats.Create( this );
			}
		}

		public Transform PoolTransform {
			get {
				return this.poolTransform;
			}

			set {
				this.poolTransform = value;
			}
		}

		public bool CreatePool( GameObject prefab, int initialCount, int maxCount ) {
			// if pool doesnt exist, create it
			if (pools.ContainsKey( prefab ) == false) {
				// The container transform is read now, so setting PoolTransform later does not
				// reach existing pools.
				pools.Add( prefab, new MicroPool( resManager, prefab, initialCount, maxCount, this.poolTransform ) );
				return true;
			}
			else {
				// pool exists, adjust it
				IMicroPool microPool = pools[ prefab ];
				// Applies the new cap, drops free extras above the pool's stored initialCount,
				// then tops up to the requested count. InitialCount itself is not updated.
				// Example: stored initial 2, 5 free, new initial 4: Shrink leaves 2, diff is 2,
				// total becomes 4.
				microPool.MaxCount = maxCount;
				microPool.Shrink();

				int diff = initialCount - microPool.TotalCount; 
				// When diff is zero or negative, nothing is added.
				microPool.PoolInstances( diff );

				return false;
			}
		}
	
		/// <summary>
		/// Hands existing instances of the prefab to its pool, creating an unlimited pool with no
		/// initial count if there is none yet.
		/// </summary>
		public bool CreatePool( GameObject prefab, List<GameObject> objects ) {
			bool created = pools.ContainsKey( prefab ) == false;
			if (created) {
				// Initial count 0 creates no instances; -1 allows unlimited growth.
				pools.Add( prefab, new MicroPool( resManager, prefab, 0, -1, this.poolTransform ) );
			}
			pools[ prefab ].PoolInstances( objects );
			return created;
		}

		public IMicroPool GetMicroPool( GameObject prefab ) {

			IMicroPool microPool = null;
			// Null when the prefab has no pool.
			pools.TryGetValue( prefab, out microPool );
			return microPool;
		}
	
		public void Shrink() {
			foreach (var pool in pools) {
				pool.Value.Shrink();
			}
		}

		public void ReleaseAll( params GameObject[] except ) {
			// Iterates over a copy of the keys so entries can be removed in the loop. A null
			// except releases every pool.
			foreach (var prefab in new List<GameObject>( pools.Keys )) {
				if (except != null && Array.IndexOf( except, prefab ) >= 0) {
					continue;
				}
				pools[ prefab ].Release();
				pools.Remove( prefab );
			}
		}

		/// <summary>
		/// Drops the pool entry without destroying its instances.
		/// </summary>
		void OnDestroy( GameObject x ) {
			pools.Remove( x );
		}
	}	
}
