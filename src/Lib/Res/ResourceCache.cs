/*
 * Maps string keys to loaded prefab GameObjects so repeated loads reuse one asset. Entries arrive
 * through a synchronous load, a coroutine load or direct insertion. Clearing removes entries and
 * then asks Unity to unload assets that are no longer referenced.
 */
using Lib;
using Dbg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Lib.Res
{
	public class ResourceCache : IResourceCache
	{
		IResourceManager resManager;
		Dictionary< string, GameObject > cache;
		BaseLog log;

		public ResourceCache( IResourceManager resManager, BaseLog log  ) {
			this.cache = new Dictionary< string, GameObject >();
			this.resManager = resManager;
			this.log = log;
		}

		public void Clear( string id ) {
			var removed = cache.Remove( id );
			if (removed == false) {
				// Only logs a missing key.
				Dbg.Log.Error( "ResourceCache.Remove() " + id + " not found" );
			}
		}

		/// <summary>
		/// A key is kept when it contains, case-insensitively, any keepList entry; a null list
		/// removes everything. Example: keep "ui" keeps "Prefabs/UI/Button".
		/// </summary>
		public void Clear( List< string > keepList = null ) {
			List< string > toRemove = new List< string >();
			foreach (var kvp in cache) {
				var safeToRemove = true;
				var key = kvp.Key.ToLower();
				for (int i = 0; keepList != null && i < keepList.Count; ++i) {
					if (key.Contains( keepList[ i ].ToLower() ) == true) {
						safeToRemove = false;
						break;
					}
						
				}

				if (safeToRemove) {
					toRemove.Add( kvp.Key );
				}
					
			}

			// Removal happens after the loop because the dictionary cannot change while it is
			// enumerated.
			for (int i = 0; i < toRemove.Count; ++i) {
				Clear( toRemove[ i ] );
			}

			Resources.UnloadUnusedAssets();

		}

		public GameObject Get( string name ) {
			GameObject res = null;
			cache.TryGetValue( name, out res );
			return res;
		}

		public GameObject Cache( string prefabPath ) {
			if (cache.ContainsKey( prefabPath )) {
				return cache[ prefabPath ];
			}

			// Only non-null results are stored, so a missing path is tried again on the next call.
			var prefab = resManager.LoadPrefab( prefabPath );
			if (prefab != null) {
				cache.Add( prefabPath, prefab );
			}

			return prefab;
		}
	
		public IEnumerator CacheAsync( string prefabPath, Action<GameObject> onFinished = null ) {
			if (cache.ContainsKey( prefabPath )) {
				// The cache is already there
				if (onFinished != null) {
					onFinished.Invoke( cache[ prefabPath ] );
				}

				yield break;
			} else {

				// The cache needs loading
				GameObject prefab = null;
				yield return App.Root.Instance.StartCoroutine( 
					resManager.LoadPrefab( prefabPath, 
										   ( GameObject obj ) => { prefab = obj; }, 
										   false ) );

				if (prefab != null) {
					// Re-checked after the wait because another load may have cached the same path
					// meanwhile; the earlier entry wins. When loading fails, onFinished is not
					// called.
					if (cache.ContainsKey( prefabPath )) {
						prefab = cache[ prefabPath ];
					} else {
						cache.Add( prefabPath, prefab );
					}

					if (onFinished != null) {
						onFinished.Invoke( prefab );
					}

				}
			}
		}

		public GameObject Cache( string name, GameObject obj ) {
			if (cache.ContainsKey( name ) == true) {
				cache[ name ] = obj;
			} else {
				cache.Add( name, obj );
			}

			return obj;
		}

		public List<string> GetKeys() {
			return cache.Keys.ToList();
		}

		public void Log() {
			foreach (var kvp in cache) {
					
			}
		}

	}
}
