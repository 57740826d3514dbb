/*
 * Loads sprites and prefabs asynchronously through Unity coroutines started on this component, and
 * builds battle unit and character visuals from prototype prefabs. Init must run first: it stores
 * the resource manager used by every load and creates the nested UI loader, which keeps a
 * reference back to this component and starts all its coroutines here. Sprite requests go through
 * LoadSprite, which checks the caches handed to ConnectToSpriteCaches before loading, and several
 * UI helpers add a second lookup in an RCMenuCache section keyed by id. Results reach the caller
 * through onFinished callbacks rather than return values. UI helpers that take an Image disable it
 * before loading, and those that enable it again do so only after onFinished has run, so the image
 * is shown only after the callback has had the chance to set its sprite.
 */
using System.Collections;
using Lib.Res;
using UnityEngine;
using App.Vis;
using Lib.Vis;
using System.Collections.Generic;
using App.Db;
using App.Snd;
using System.Linq;

namespace App {
    public class AsyncResourceFactory : MonoBehaviour {

        /// <summary>
        /// Set by Init; every asynchronous load here and in UiAsyncLoader goes through it, so Init
        /// must run before any of them.
        /// </summary>
        private IResourceManager   resManager;
        /// <summary>
        /// Created by Init and bound to this component; its methods run their loads as coroutines
        /// on this MonoBehaviour.
        /// </summary>
        private UiAsyncLoader      uiAsyncLoader;

        // sprite cache
        private Dictionary<string, ISpriteCache> spriteCaches;

        #region main

        public IResourceManager Res { get { return this.resManager; } }

        public UiAsyncLoader Ui { get { return this.uiAsyncLoader; } }

        /// <summary>
        /// Calling Init again replaces the manager and creates a new UiAsyncLoader, but any earlier
        /// loader a caller still holds keeps pointing at this same component.
        /// </summary>
        public void Init( IResourceManager resManager ) {
            this.resManager = resManager;
            this.uiAsyncLoader = new UiAsyncLoader( this );
        }

        /// <summary>
        /// Stores the caller's dictionary reference, not a copy, so caches added to it later are
        /// searched too; until this is called, LoadSprite loads every sprite through the resource
        /// manager.
        /// </summary>
        public void ConnectToSpriteCaches( Dictionary<string, ISpriteCache> spriteCaches ) {
            this.spriteCaches = spriteCaches;
        }

        #endregion main

        #region extension

        /// <summary>
        /// Null-tolerant toggle, so callers can pass an optional renderer, such as GetItemIcon's
        /// ren, without checking it first.
        /// </summary>
        public void EnableSpriteRenderer( SpriteRenderer ren, bool enable ) {
            if( ren != null ) {
                ren.enabled = enable;
            }
        }

        /// <summary>
        /// Null-tolerant like EnableSpriteRenderer, so the UI helpers accept a null Image.
        /// </summary>
        public void EnableImageRenderer( UnityEngine.UI.Image img, bool enable ) {
            if( img != null ) {
                img.enabled = enable;
            }
        }

        /// <summary>
        /// The first cache that returns a sprite wins, searched in the dictionary's enumeration
        /// order, and onFinished then runs in the same frame. On a miss, onFinished goes straight
        /// to resManager.LoadAsync, so the caller gets whatever that load reports. A sprite loaded
        /// here is not added to the connected caches.
        /// </summary>
        public IEnumerator LoadSprite( string path, System.Action<Sprite> onFinished ) {
            Sprite spr = null;

            // go through and see if any of the caches contains this
            if( spriteCaches != null ) {
                foreach( var c in spriteCaches ) {
                    spr = c.Value.Get( path );
                    if( spr != null ) {
                        break;
                    }
                }
            }

            if( spr != null ) {
                onFinished( spr );
                yield break;
            }

            yield return StartCoroutine( resManager.LoadAsync<Sprite>( path, onFinished ) );
        }

        /// <summary>
        /// Loads the prototype prefab named by the card definition's PrototypeId and falls back to
        /// the placeholder prototype when the prefab is null. It then instantiates that prototype's
        /// battle visual for the given stars, names the object after the PrototypeId, and gives its
        /// Visual the prototype and the UI context before passing it to onFinished. It differs from
        /// the UnitDefinition overload only in where the definition comes from and in the false
        /// passed as LoadPrefab's last argument.
        /// </summary>
        public IEnumerator CreateUnit( App.Usr.Data.CardInfo unitInfo, int stars, System.Action<GameObject> onFinished ) {
            var unitDef = unitInfo.Definition;
            yield return StartCoroutine( Res.LoadPrefab( "Prefabs/Battle/Units/Prototypes/" + unitDef.PrototypeId, ( prefab ) => {
                Prototype prototype = null;
                if( prefab == null ) {
                    prototype = PrototypeUtils.GetPlaceholderPrototype().GetComponent<Prototype>();
                }
                else {
                    prototype = prefab.GetComponent<Prototype>();
                }

                // What gets instantiated is the visual the prototype picks for this star count,
                // not the prototype prefab itself; the prototype is attached to that visual
                // through Visual.Prototype below.
                var go = Res.Instantiate( prototype.GetBattleVisual( stars ), true );
                go.name = unitInfo.Definition.PrototypeId;
                var visual = go.GetComponent<Visual>();
                visual.Prototype = prototype;
                visual.Init( Root.Instance.UiManager.Context );
                onFinished( go );
            }, false ) );
        }

        /// <summary>
        /// Same steps as the CardInfo overload, for a bare definition, with true as LoadPrefab's
        /// last argument.
        /// </summary>
        public IEnumerator CreateUnit( UnitDefinition unitDef, int stars, System.Action<GameObject> onFinished ) {
            yield return StartCoroutine( Res.LoadPrefab( "Prefabs/Battle/Units/Prototypes/" + unitDef.PrototypeId, ( prefab ) => {
                Prototype prototype = null;
                if( prefab == null ) {
                    prototype = PrototypeUtils.GetPlaceholderPrototype().GetComponent<Prototype>();
                }
                else {
                    prototype = prefab.GetComponent<Prototype>();
                }

                var go = Res.Instantiate( prototype.GetBattleVisual( stars ), true );
                go.name = unitDef.PrototypeId;
                var visual = go.GetComponent<Visual>();
                visual.Prototype = prototype;
                visual.Init( Root.Instance.UiManager.Context );
                onFinished( go );
            }, true ) );
        }

        /// <summary>
        /// Takes the star count from the card itself and waits for the overload that takes explicit
        /// stars.
        /// </summary>
        public IEnumerator CreateUnit( App.Usr.Data.CardInfo unitInfo, System.Action<GameObject> onFinished ) {
            yield return StartCoroutine( CreateUnit( unitInfo, unitInfo.Stars, onFinished ) );
        }

        /// <summary>
        /// Named wrapper that waits for the UnitDefinition overload of CreateUnit with the given
        /// stars.
        /// </summary>
        public IEnumerator CreateUnitFromDefinition( App.Db.UnitDefinition unitDef, int stars, System.Action<GameObject> onFinished ) {
            yield return StartCoroutine( CreateUnit( unitDef, stars, onFinished ) );
        }

        /// <summary>
        /// Like CreateUnit, but it loads from the character prototypes folder and always
        /// instantiates the battle visual for star level 1.
        /// </summary>
        public IEnumerator CreateCharacter( string definitionId, System.Action<GameObject> onFinished ) {
            yield return StartCoroutine( Res.LoadPrefab(
                "Prefabs/Battle/Characters/Prototypes/" + definitionId,
                ( prefab ) => {
                    var prototype = prefab.GetComponent<Prototype>();
                    var go = Res.Instantiate( prototype.GetBattleVisual( 1 ).gameObject, true );
                    go.name = definitionId;
                    var visual = go.GetComponent<Visual>();
                    visual.Prototype = prototype;
                    visual.Init( Root.Instance.UiManager.Context );
                    onFinished( go );
                }, false ) );
        }

        /// <summary>
        /// Loads the group of customisation options of a category (hair, skin ...); onFinished gets
        /// the prefab itself, or null when there is none.
        /// </summary>
        public IEnumerator LoadSummonerCustoms( string category, System.Action<GameObject> onFinished ) {
            yield return StartCoroutine( Res.LoadPrefab( "Prefabs/Ui/SummonerCustoms/" + category, onFinished, true ) );
        }

        /// <summary>
        /// Loads a prefab and creates it, under parent when one is given; onFinished gets the new
        /// object, or null when the prefab is missing.
        /// </summary>
        IEnumerator CreateFromPrefab( string path, Transform parent, System.Action<GameObject> onFinished ) {
            yield return StartCoroutine( Res.LoadPrefab( path, ( prefab ) => {
                GameObject go = prefab == null ? null : Res.Instantiate( prefab, false, parent );
                if( prefab == null ) {
                    Dbg.Log.Warning( "AsyncResourceFactory.CreateFromPrefab() could not load " + path );
                }
                // onFinished is optional here, so CreateSummonerPortrait can leave it at its null
                // default.
                if( onFinished != null ) {
                    onFinished( go );
                }
            }, true ) );
        }

        #endregion

        #region ui

        /// <summary>
        /// Each method builds a resource path from an id under a fixed Sprites or Prefabs folder
        /// and runs the load as a coroutine on baseLoader, so the load stops if that component's
        /// object is deactivated or destroyed. The void methods start their coroutine and return at
        /// once. The IEnumerator methods do nothing until the caller starts or yields them.
        /// </summary>
        public class UiAsyncLoader {
            private AsyncResourceFactory baseLoader;

            public UiAsyncLoader( AsyncResourceFactory baseLoader ) {
                this.baseLoader = baseLoader;
            }

            /// <summary>
            /// Looks in the Others section of RCMenuCache under the arena id. On a hit, onFinished
            /// runs before this method returns; otherwise it runs later from the coroutine.
            /// GetFactionBG also stores its faction keys in that section.
            /// </summary>
            public void GetArenaImage( string arenaId, System.Action<Sprite> onFinished, UnityEngine.UI.Image img ) {
                baseLoader.EnableImageRenderer( img, false );
                var spr = RCMenuCache.GetCache( RCMenuCache.Section.Others ).Get( arenaId );
                if( spr != null ) {
                    onFinished( spr );
                    baseLoader.EnableImageRenderer( img, true );
                }
                else {
                    baseLoader.StartCoroutine(
                    baseLoader.LoadSprite( "Sprites/Arenas/" + arenaId, ( Sprite s ) => {
                        onFinished( s );
                        baseLoader.EnableImageRenderer( img, true );
                    } ) );
                }
            }

            /// <summary>
            /// The path is Sprites/EpisodeIntro/{episode}Intro/{imgName}. There is no RCMenuCache
            /// lookup, only the caches that LoadSprite searches.
            /// </summary>
            public void GetEpisodeIntro( string episode, string imgName, System.Action<Sprite> onFinished, UnityEngine.UI.Image img ) {
                baseLoader.EnableImageRenderer( img, false );
                baseLoader.StartCoroutine(
                    baseLoader.LoadSprite( "Sprites/EpisodeIntro/" + episode + "Intro/" + imgName, ( Sprite spr ) => {
                        onFinished( spr );
                    } ) );
            }

            /// <summary>
            /// The cache key is the bare faction name, while the loaded path adds an _bg suffix.
            /// After a load, the sprite is stored under that key, so the next call for the same
            /// faction returns synchronously.
            /// </summary>
            public void GetFactionBG( string faction, System.Action<Sprite> onFinished, UnityEngine.UI.Image img ) {
                baseLoader.EnableImageRenderer( img, false );
                var spr = RCMenuCache.GetCache( RCMenuCache.Section.Others ).Get( faction );
                if( spr != null ) {
                    onFinished( spr );
                    baseLoader.EnableImageRenderer( img, true );
                }
                else {
                    baseLoader.StartCoroutine(
                        baseLoader.LoadSprite( "Sprites/FactionBg/" + faction + "_bg", ( Sprite _spr ) => {
                            onFinished( _spr );
                            baseLoader.EnableImageRenderer( img, true );
                            RCMenuCache.GetCache( RCMenuCache.Section.Others ).Cache( faction, _spr );
                        } ) );
                }
            }

            /// <summary>
            /// Hides and later shows both an Image and an optional SpriteRenderer, so the same icon
            /// can fill a UI image or a scene sprite. Items use their own Items section of
            /// RCMenuCache.
            /// </summary>
            public void GetItemIcon( string itemId, System.Action<Sprite> onFinished, UnityEngine.UI.Image img, SpriteRenderer ren = null ) {
                baseLoader.EnableSpriteRenderer( ren, false );
                baseLoader.EnableImageRenderer( img, false );
                var spr = RCMenuCache.GetCache( RCMenuCache.Section.Items ).Get( itemId );
                if( spr != null ) {
                    onFinished( spr );
                    baseLoader.EnableSpriteRenderer( ren, true );
                    baseLoader.EnableImageRenderer( img, true );
                }
                else {
                    baseLoader.StartCoroutine(
                        baseLoader.LoadSprite( "Sprites/Items/" + itemId, ( Sprite _spr ) => {
                            onFinished( _spr );
                            baseLoader.EnableSpriteRenderer( ren, true );
                            baseLoader.EnableImageRenderer( img, true );
                            RCMenuCache.GetCache( RCMenuCache.Section.Items ).Cache( itemId, _spr );
                        } ) );
                }
            }

            /// <summary>
            /// Has no RCMenuCache lookup, so each call goes through LoadSprite.
            /// </summary>
            public void GetProfileIcon( string unitId, System.Action<Sprite> onFinished, UnityEngine.UI.Image img ) {
                baseLoader.EnableImageRenderer( img, false );
                baseLoader.StartCoroutine(
                    baseLoader.LoadSprite( "Sprites/Profiles/" + unitId, ( Sprite spr ) => {
                        onFinished( spr );
                        baseLoader.EnableImageRenderer( img, true );
                    } ) );
            }

            /// <summary>
            /// Uses the league id as the Pvp cache key, while the path prefixes it with League_
            /// under Sprites/Icons.
            /// </summary>
            public void GetPvpLeagueIcon( string leagueId, System.Action<Sprite> onFinished, UnityEngine.UI.Image img ) {
                baseLoader.EnableImageRenderer( img, false );
                var spr = RCMenuCache.GetCache( RCMenuCache.Section.Pvp ).Get( leagueId );
                if( spr != null ) {
                    onFinished( spr );
                    baseLoader.EnableImageRenderer( img, true );
                }
                else {
                    baseLoader.StartCoroutine(
                        baseLoader.LoadSprite( "Sprites/Icons/League_" + leagueId, ( Sprite _spr ) => {
                            onFinished( _spr );
                            baseLoader.EnableImageRenderer( img, true );
                            RCMenuCache.GetCache( RCMenuCache.Section.Pvp ).Cache( leagueId, _spr );
                        } ) );
                }
            }

            /// <summary>
            /// The full resource path doubles as the Shop section cache key, so callers pass the
            /// complete path rather than an id.
            /// </summary>
            public void GetShopItemIcon( string spritePath, System.Action<Sprite> onFinished, UnityEngine.UI.Image img ) {
                baseLoader.EnableImageRenderer( img, false );
                var spr = RCMenuCache.GetCache( RCMenuCache.Section.Shop ).Get( spritePath );
                if( spr != null ) {
                    onFinished( spr );
                    baseLoader.EnableImageRenderer( img, true );
                }
                else {
                    baseLoader.StartCoroutine(
                        baseLoader.LoadSprite( spritePath, ( Sprite _spr ) => {
                            onFinished( _spr );
                            baseLoader.EnableImageRenderer( img, true );
                            RCMenuCache.GetCache( RCMenuCache.Section.Shop ).Cache( spritePath, _spr );
                        } ) );
                }
            }

            /// <summary>
            /// Loads a GameObject directly through the resource manager, bypassing the sprite
            /// caches. It hands onFinished the object's UiPrototype component, or null after
            /// logging an error when the object or the component is missing.
            /// </summary>
            public IEnumerator LoadUiPrototype( string path, System.Action<UiPrototype> onFinished ) {
                yield return baseLoader.StartCoroutine( baseLoader.Res.LoadAsync<GameObject>( path, ( go ) => {
                    UiPrototype proto = null;
                    if( go == null ) {
                        Dbg.Log.Error( "AsyncResourceFactory.LoadUiPrototype() + " + path + " returned null" );
                    }
                    else {
                        proto = go.GetComponent<UiPrototype>();
                        if( proto == null ) {
                            Dbg.Log.Error( "AsyncResourceFactory.LoadUiPrototype() + " + go.name + " loaded but no UIPrototypeScript found" );
                        }
                    }
                    onFinished( proto );
                } ) );
            }

            /// <summary>
            /// Out-of-range stars are logged, but only the upper bound is enforced: 7 becomes 5,
            /// while values below 1 pass through unchanged. For stars 3 with squared set, the path
            /// is Sprites/CardPortraits/img_{id}_3_square. If that sprite is missing and stars is
            /// not 1, the load is retried with 1 in place of the star count. onFinished then runs
            /// once, with null if both loads fail, and the image is enabled either way.
            /// </summary>
            public IEnumerator GetCardPortrait( string id, int stars, System.Action<Sprite> onFinished, UnityEngine.UI.Image img, bool squared = false ) {
                if( stars < 1 || stars > 5 ) {
                    Dbg.Log.Error( "AsyncResourceFactory.GetPrototypeIcon() for id: " + id + " stars: " + stars + " Stars must be <1,5>, check if unit level is not higher than max level!!!!)" );
                }

                stars = System.Math.Min( 5, stars );

                baseLoader.EnableImageRenderer( img, false );

                string path = "Sprites/CardPortraits/img_" + id + "_";
                string squaredSuffix = squared ? "_square" : string.Empty;
                Sprite sprite = null;

                // The callback writes into the local sprite, which the steps below read only after
                // this yield has waited for the load to finish.
                yield return baseLoader.StartCoroutine( baseLoader.LoadSprite( path + stars + squaredSuffix, ( spr ) => {
                    sprite = spr;
                    if( sprite == null ) {
                        Dbg.Log.Warning( "AsyncResourceFactory().GetCardPortrait() + could not load " + path + stars + squaredSuffix );
                    }
                } ) );

                // If we didn't find the asset with required number of stars, load the 1 star asset
                if( sprite == null && stars != 1 ) {
                    yield return baseLoader.StartCoroutine( baseLoader.LoadSprite( path + 1 + squaredSuffix, ( spr ) => {
                        sprite = spr;
                        if( sprite == null ) {
                            Dbg.Log.Warning( "AsyncResourceFactory().GetCardPortrait() + could not load " + path + 1 + squaredSuffix );
                        }
                    } ) );
                }

                onFinished( sprite );

                baseLoader.EnableImageRenderer( img, true );
            }

            /// <summary>
            /// The summoner's portrait for a body, created under parent: the map's marker variant
            /// when inWorld, else the one for windows.
            /// </summary>
            public void CreateSummonerPortrait( Transform parent, bool inWorld, string bodyId, System.Action<GameObject> onFinished = null ) {
                // For example, bodyId B with inWorld set loads
                // Prefabs/Ui/SummonerPortraits/B_World.
                baseLoader.StartCoroutine( baseLoader.CreateFromPrefab( "Prefabs/Ui/SummonerPortraits/" + bodyId + ( inWorld ? "_World" : string.Empty ), parent, onFinished ) );
            }

            /// <summary>
            /// The content of an event or gift message, created from its prefab.
            /// </summary>
            public void GetEventInfo( string prefabName, System.Action<GameObject> onFinished ) {
                baseLoader.StartCoroutine( baseLoader.CreateFromPrefab( "Prefabs/Ui/Events/" + prefabName, null, onFinished ) );
            }

            /// <summary>
            /// The content of a shop offer (a pack), created from its prefab.
            /// </summary>
            public void GetShopOffer( string prefabName, System.Action<GameObject> onFinished ) {
                baseLoader.StartCoroutine( baseLoader.CreateFromPrefab( "Prefabs/Ui/Offers/" + prefabName, null, onFinished ) );
            }

            /// <summary>
            /// Has no RCMenuCache lookup: it hides img, loads from Sprites/Customisation, then
            /// calls onFinished and enables the image again.
            /// </summary>
            public void GetCustomisationIcon( string icon, System.Action<Sprite> onFinished, UnityEngine.UI.Image img ) {
                baseLoader.EnableImageRenderer( img, false );
                baseLoader.StartCoroutine( baseLoader.LoadSprite( "Sprites/Customisation/" + icon, ( Sprite s ) => {
                    onFinished( s );
                    baseLoader.EnableImageRenderer( img, true );
                } ) );
            }

            /// <summary>
            /// Same pattern as GetCustomisationIcon, loading from Sprites/Portals.
            /// </summary>
            public void GetLandingPortalImage( string portalId, System.Action<Sprite> onFinished, UnityEngine.UI.Image img ) {
                baseLoader.EnableImageRenderer( img, false );
                baseLoader.StartCoroutine( baseLoader.LoadSprite( "Sprites/Portals/" + portalId, ( Sprite s ) => {
                    onFinished( s );
                    baseLoader.EnableImageRenderer( img, true );
                } ) );
            }

            /// <summary>
            /// Loads synchronously through Root.Instance.Res.Load, so the sprite is returned
            /// directly instead of through a callback.
            /// </summary>
            public Sprite GetPlaceholderIcon() {
                return Root.Instance.Res.Load<Sprite>( "Sprites/Items/Placeholder/item_placeholder" );
            }
        }
        #endregion ui
    }
}
