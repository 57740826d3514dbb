/*
 * Unity component that loads prefabs and assets. It owns the prefab cache and object pool, an
 * asset bundle manager set up in Awake, and a texture cache created on first use. Loads check the
 * prefab cache, then asset bundles when UseABCache is on and the bundle manager has the asset, and
 * otherwise Resources. Instantiate draws from the object pool when the prefab has one. Coroutine
 * methods report results through callbacks.
 */
using App.Res.Ab;
using Core;
using Dbg;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using App.Res;

namespace Lib.Res
{
	public class ResourceManager : MonoBehaviourGod, IResourceManager
	{
		ObjectPool objectPool;
		ResourceCache prefabCache;
		ExternTextureManager exTextureLoader;
		Lib.Res.Ab.IAssetBundleManager abundles;
		/// <summary>
		/// Set true in Awake; when false, the bundle lookup is skipped and loads go straight to
		/// Resources.
		/// </summary>
		bool useAbChache;
		Dbg.BaseLog log;

		public ResourceManager() {

		}

		public bool UseABCache
		{
			get
			{
				return useAbChache;
			}
				
			set
			{
				useAbChache = value;
			}
		}

		public Lib.Res.Ab.IAssetBundleManager ABundles
		{
			get
			{
				return abundles;
			}
		}

		public ObjectPool ObjectPool
		{
			get 
			{
				return objectPool;
			}
		}

		public ResourceCache PrefabCache
		{
			get
			{
				return prefabCache;
			}
		}

		/// <summary>
		/// Cache of downloaded images; its index is read from disk on first use.
		/// </summary>
		public ExternTextureManager ExTextureLoader
		{
			get
			{
				if (exTextureLoader == null) {
					exTextureLoader = new ExternTextureManager();
					exTextureLoader.LoadCache();
				}
				return exTextureLoader;
			}
		}

		/// <summary>
		/// The cache and the pool take this manager, and the bundle manager is parented under this
		/// object.
		/// </summary>
		protected override void Awake() {
			useAbChache = true;


			log = Dbg.Logging.Get( "resourceManager" );
			prefabCache = new ResourceCache( this, log );
			objectPool = new ObjectPool( this );

			Lib.Res.Ab.AssetBundleManager manager = Lib.Res.Ab.AssetBundleManager.CreateInstance();
			manager.transform.SetParent( transform );	// for access by this class
			manager.Init( AssetBundleConfig.Url, Version_Platform.BundleCode() );

			var downloader = manager.gameObject.AddComponent< App.Res.Ab.AssetBundlesDownloader >();
			manager.AssetBundlesDownloader = downloader;

			abundles = manager;

		}

		public GameObject Instantiate( string prefabPath  ) {
			GameObject prefab = LoadPrefab( prefabPath );

			return Instantiate( prefab );
		}

		public T Instantiate<T>( string prefabPath ) where T : MonoBehaviour {
			GameObject prefab = LoadPrefab( prefabPath );
			GameObject gobj = Instantiate( prefab );
			// Null when the prefab root lacks a T component.
			return gobj.GetComponent< T >();
		}

		/// <summary>
		/// The pool is consulted only when useObjectPool is true. If there is no pool, or it
		/// returns null at its cap, a plain copy is made, so the pool maximum does not limit how
		/// many objects exist.
		/// </summary>
		public GameObject Instantiate( GameObject prefab, bool useObjectPool = true, Transform parent = null ) {
			GameObject gobj = null;
			if (useObjectPool == true) {
				var microPool = objectPool.GetMicroPool( prefab );
				if (microPool != null) {
					gobj = microPool.GetObject();
				}
			}

			if (gobj == null) {
				gobj = GameObject.Instantiate( prefab );
			}
			if (parent != null) {
				// worldPositionStays false keeps the prefab's local position, rotation and scale
				// under the parent.
				gobj.transform.SetParent( parent, false );
			}

			return gobj;
		}

		/// <summary>
		/// A pooled object goes back to its pool; any other object is destroyed.
		/// </summary>
		public void DestroyGameObject( GameObject gobj ) {
			var poolable = gobj.GetComponent< PoolableGameObject >();
			if (poolable != null) {
				poolable.Destroy();
			} else {
				GameObject.Destroy( gobj );
			}
		}

		public IEnumerator LoadPrefab( string prefabPath, Action< GameObject > onFinished, bool localAsync = false ) {

			// Cache keys lack the resources prefix. The replacement is case-sensitive:
			// "assets/resources/ui/button" becomes "ui/button".
			string cachePath = prefabPath.Replace( "assets/resources/", string.Empty );

			var cached = prefabCache.Get( cachePath );
			if (cached != null) {
				onFinished( cached );
				yield break;
			} else {

				// Bundle lookup uses the lowercased full path.
				string assetBundleaName = prefabPath.ToLower();
				Lib.Res.Ab.AssetBundleResult result = null;

				if (UseABCache == true &&
					ABundles.ExistsAssetBundle( assetBundleaName, out result ) == true) {
					// On a bundle error it falls back to a synchronous Resources load. Results are
					// not added to prefabCache here.
					yield return StartCoroutine( abundles.LoadAssetFromAssetBundleCoroutine< GameObject >(
																					result.BundleName, 
																					result.AssetName,
																					prefab => {
																						onFinished( prefab );
																					},
																					( error ) => {
																						// try local load on failure
																						log.Warning( "ResourceManager.LoadPrefabFromUniverse failed on " + prefabPath + " trying resources" );
																						onFinished( LoadPrefabFromLocal( prefabPath ) );
																					} ) );
				} else {
					if (localAsync == true) {
						// The loaded asset is not added to prefabCache.
						yield return StartCoroutine( LoadAsyncFromLocal< GameObject >( prefabPath, prefab => {
							onFinished( prefab );
						} ) );
					} else {
						onFinished( LoadPrefabFromLocal( prefabPath ) );
					}
				}
			}
		}

		/// <summary>
		/// The synchronous load skips asset bundles.
		/// </summary>
		public GameObject LoadPrefab( string prefabPath )  {
			return LoadPrefabFromLocal( prefabPath );
		}

		GameObject LoadPrefabFromLocal( string prefabPath ) {

			prefabPath = prefabPath.Replace( "assets/resources/", string.Empty );

			var cached = prefabCache.Get( prefabPath );
			if (cached != null) {
				return cached;
			}
				
			// Null when Resources has no such prefab.
			return Resources.Load< GameObject >( prefabPath );
		}

		public T Load< T >( string path ) where T : UnityEngine.Object {
			return Resources.Load< T >( path );
		}

		IEnumerator LoadAsyncFromLocal< T >( string path, Action<T> onFinished ) where T : UnityEngine.Object {
			var request = Resources.LoadAsync<T>( path ); 
			yield return request;


			// Null if the asset is missing or not a T.
			onFinished( request.asset as T );
		}

		public IEnumerator LoadAsync< T >( string path, Action<T> onFinished ) where T : UnityEngine.Object {
			bool doLocalLoad = false;

			// Strips the capitalised resources prefix and the extension:
			// "Assets/Resources/Textures/icon.png" becomes "Textures/icon".
			path = path.Replace( "Assets/Resources/", string.Empty );
			int dotIndex = path.LastIndexOf( "." );
			if (dotIndex != -1) {
				path = path.Substring( 0, dotIndex );
			}

			// Cache gameObjects
			GameObject cached = typeof( T ) == typeof( GameObject ) ? prefabCache.Get( path ) : null;			
			if (cached != null) {
				onFinished( cached as T );
				yield break;
			}

			// Check AssetBundles
			string assetPath = path.ToLower();
			Lib.Res.Ab.AssetBundleResult result = null;
			if (UseABCache == true && 
				ABundles.ExistsAssetBundle( assetPath, out result ) == true) {

				yield return StartCoroutine( abundles.LoadAssetFromAssetBundleCoroutine<T>( 
					result.BundleName, 
					result.AssetName, 
					prefab => {
						onFinished( prefab );
					},(error) => {
						// try local load on failure
						log.Warning( "ResourceManager.LoadAsync<T> failed on " + path + " trying local" );
						// Set in the error callback and acted on after the bundle coroutine ends.
						doLocalLoad = true;
					} ) );
			} else {
				doLocalLoad = true;
			}

			// Local load
			if (doLocalLoad == true) {
				yield return StartCoroutine( LoadAsyncFromLocal( path, onFinished ) );
			}
		}

		IEnumerator LoadPrefabFromLocalAsync( string prefabPath, Action< GameObject > onFisnished ) {
			// Uses prefabPath as given, without removing any prefix.
			var cached = prefabCache.Get( prefabPath );
			if (cached != null) {
				onFisnished( cached );
			} else {
				
				var request = Resources.LoadAsync( prefabPath ); 
				yield return request;
				onFisnished( request.asset as GameObject );
			}
		}

		public static ResourceManager CreateInstance() {
			// The ResourceManager component must be on the prefab root.
			var prefab = Resources.Load< GameObject >( "Prefabs/Lib/Res/ResourceManager" );
			return GameObject.Instantiate( prefab ).GetComponent< ResourceManager >();
		}

		public void ClearPrefabCache( string prefabPath ) {
			prefabCache.Clear( (List< string >)null );
		}

		public IEnumerator LoadFromStreamingAssetPath( string path, Action<byte[]> onFinished, Action<string> err ) {
			
			string fullPath = Extensions.Combine( Application.streamingAssetsPath, path );

			if (fullPath.Contains ("://")) {
				WWW www = new WWW( fullPath );
				yield return www;

				// Results go only to non-null callbacks.
				if (string.IsNullOrEmpty( www.error ) == false) {
					if (err != null) {
						err( www.error );	
					}
				} else {
					if (onFinished != null) {
						onFinished( www.bytes );
					}
				}
										
			} else {
				try {
					var data = System.IO.File.ReadAllBytes( fullPath );

					if (onFinished != null) {
						onFinished( data );
					}
				} catch (Exception ex) {
					if (err != null) {
						err( ex.Message );
					}
				}
			}

		}
	}



}
