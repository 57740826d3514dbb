/*
 * Puts sprites on a list of renderers, loading sprites only for entries that overlap a given
 * rectangle and clearing sprites outside it. Each entry in SpriteRenDict pairs a renderer with a
 * resource path and a size, and may also carry a SpriteSwapper with one path per slot. LoadAllSync
 * fills missing sprites in one pass from an existing sprite, a cache or the resource loader.
 * LoadAllAsyncCoroutine builds a queue, sorts it by x offset from the rectangle's centre, runs the
 * loads one after another and tracks them in runningAsyncLoadings. StopAllAsyncLoadings drops that
 * tracking, and NullSpriteRenderers clears all sprites and reports each unload to a cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace App.Map
{
    public class SpriteStreamer : MonoBehaviour
    {
        /// <summary>
        /// One streamed entry: a renderer, its sprite path and size, and optional paths for the
        /// slots of a SpriteSwapper. Size is divided by 100 wherever it is passed on.
        /// </summary>
        [System.Serializable]
        public class SpriteRenPathPair
        {
            public SpriteRenPathPair(SpriteRenderer ren, string path, Vector2 size)
            {
                Ren = ren;
                Path = path;
                Size = size;
            }

            /// <summary>
            /// Constructor for swapper entries. Path is left null and Size keeps its float.MaxValue
            /// default, so the Path-based loads in both load methods pass over this entry.
            /// </summary>
            public SpriteRenPathPair(SpriteRenderer ren, int pathsCount, SpriteSwapper spriteSwapper)
            {
                Ren = ren;
                SpriteSwapper = spriteSwapper;
                InitSpriteSwappersPaths(spriteSwapper, pathsCount);
            }

            /// <summary>
            /// Sets the swapper and gives it pathsCount empty path slots, so indices 0 to
            /// pathsCount-1 exist before any path is written. Calling it again throws away any
            /// paths already set.
            /// </summary>
            public void InitSpriteSwappersPaths(SpriteSwapper spriteSwapper, int pathsCount)
            {
                SpriteSwapper = spriteSwapper;
                SpriteSwappersPaths = new List<string>(pathsCount);
                for (int i = 0; i < pathsCount; i++)
                    SpriteSwappersPaths.Add(string.Empty);
            }

            public SpriteRenderer Ren;
            public SpriteSwapper SpriteSwapper;
            public string Path;
            /// <summary>
            /// Used when a constructor doesn't set a size; both axes start at float.MaxValue.
            /// </summary>
            public Vector2 Size = new Vector2(float.MaxValue, float.MaxValue);
            public List<string> SpriteSwappersPaths;
        }

        /// <summary>
        /// This is a list, so every lookup in it is a linear scan. Entries can have a null Ren, and
        /// each pass checks for that before using the renderer.
        /// </summary>
        public List<SpriteRenPathPair> SpriteRenDict = new List<SpriteRenPathPair>();

        /// <summary>
        /// Visits each entry once. For an entry whose renderer overlaps inRect and has no sprite,
        /// it strips ".png" from Path and tries three sources in turn: another entry already
        /// showing a sprite with that name, then context.GetSprite, then the resource loader. Only
        /// a sprite that came from the loader is reported through context.OnSpriteLoaded. When
        /// async is true, this coroutine waits for each loader coroutine, so entries are handled
        /// one at a time.
        /// </summary>
        public IEnumerator LoadAllSync(Lib.Vis.Rectangle2 inRect, ISpriteStreamerCache context, bool async)
        {
            int i = 0;
            while (i < SpriteRenDict.Count)
            {
                if (SpriteRenDict[i].Ren != null)
                {
                    bool isOverlapWithCamera = Lib.Vis.Utils.IsOverlap(inRect, SpriteRenDict[i]);
                    if (isOverlapWithCamera && SpriteRenDict[i].Ren.sprite == null)
                    {
                        string name = SpriteRenDict[i].Path;
                        // For example, "tree_01.png" becomes "tree_01", which is both compared
                        // with Sprite.name and used as the resource name.
                        name = name.Replace(".png", string.Empty);

                        // This scans every entry for each missing sprite, so a pass with n missing
                        // sprites can make up to n squared comparisons.
                        SpriteRenPathPair rec = SpriteRenDict.Find((x) =>
                        {
                            return x.Ren != null && x.Ren.sprite != null && x.Ren.sprite.name == name;
                        });

                        if (rec != null)
                        {
                            SpriteRenDict[i].Ren.sprite = rec.Ren.sprite;
                        }
                        else
                        {
                            Sprite sprite = context.GetSprite(name);
                            if (sprite != null)
                            {
                                SpriteRenDict[i].Ren.sprite = sprite;
                            }
                            else
                            {
                                if (async)
                                {
                                    // The renderer is kept in a local so the callback writes to
                                    // this renderer whenever it runs.
                                    SpriteRenderer sprRen = SpriteRenDict[i].Ren;
                                    yield return StartCoroutine(Root.Instance.Res.LoadAsync<Sprite>(name, (spr) =>
                                    {
                                        sprRen.sprite = spr;
                                    }));
                                }
                                else
                                {
                                    SpriteRenDict[i].Ren.sprite = Root.Instance.Res.Load<Sprite>(name);
                                }
                                // In the async case this runs after the wait, so it reports
                                // whatever sprite the callback assigned, which may be null.
                                context.OnSpriteLoaded(name, SpriteRenDict[i].Ren.sprite, SpriteRenDict[i].Ren.transform.position, SpriteRenDict[i].Size / 100.0f);
                            }
                        }
                    }
                }

                // Here a swapper entry with no renderer is only logged; this method never loads
                // swapper paths.
                if (SpriteRenDict[i].SpriteSwappersPaths != null)
                {
                    if (SpriteRenDict[i].Ren == null)
                    {
                        UnityEngine.Debug.LogError(SpriteRenDict[i].Path + " Renderer no found. Resave the Map");
                    }
                }

                i++;
            }
            yield break;
        }

        /// <summary>
        /// Rebuilds visibleSprites from the entries whose renderer overlaps inRect. It sets every
        /// other renderer's sprite to null and skips entries that have no renderer.
        /// </summary>
        public void UpdateSpritesVisibility(Lib.Vis.Rectangle2 inRect)
        {
            visibleSprites.Clear();
            for (int i = 0; i < SpriteRenDict.Count; i++)
            {
                SpriteRenderer ren = SpriteRenDict[i].Ren;
                if (ren == null) continue;
                bool isOverlapWithCamera = Lib.Vis.Utils.IsOverlap(inRect, SpriteRenDict[i]);
                if (isOverlapWithCamera)
                    visibleSprites.Add(SpriteRenDict[i]);
                else
                    ren.sprite = null;
            }
        }

        /// <summary>
        /// Loads started by LoadAllAsyncCoroutine that haven't finished yet. Later calls check it
        /// so they don't queue the same renderer or swapper slot twice.
        /// </summary>
        List<AsyncLoadRecord> runningAsyncLoadings = new List<AsyncLoadRecord>();

        /// <summary>
        /// One pending load. Its target is either a renderer (dstRen) or one slot of a swapper
        /// (dstSpriteSwapper plus dstSpriteSwapperIndex). SortPosition sets its place in the queue.
        /// </summary>
        struct AsyncLoadRecord
        {
            public Vector2 SortPosition;
            public System.Action<Sprite> AssignAction;
            public string SpriteName;
            public SpriteRenderer dstRen;
            public SpriteSwapper dstSpriteSwapper;
            public int dstSpriteSwapperIndex;
            public Vector2 size;
            public bool cache;
            public Coroutine Couroutine;
        }

        /// <summary>
        /// Only UpdateSpritesVisibility fills this list; that method and StopAllAsyncLoadings empty
        /// it.
        /// </summary>
        public List<SpriteRenPathPair> visibleSprites = new List<SpriteRenPathPair>();

        /// <summary>
        /// First collects the wanted loads. A renderer entry qualifies when it has no sprite, has a
        /// non-empty Path, overlaps inRect and has no load in flight. Each non-empty swapper path
        /// qualifies when its slot has no load in flight, whether or not it overlaps the rectangle.
        /// The list is then sorted and the loads run one at a time. A name already loaded earlier
        /// in the same call is reused instead of loaded again.
        /// </summary>
        public IEnumerator LoadAllAsyncCoroutine(Lib.Vis.Rectangle2 inRect)
        {
            List<AsyncLoadRecord> desired = new List<AsyncLoadRecord>();
            for (int i = 0; i < SpriteRenDict.Count; i++)
            {
                SpriteRenderer sprRen = SpriteRenDict[i].Ren;
                if (sprRen == null)
                {
                    continue;
                }

                if (sprRen.sprite == null)
                {
                    string sprName = SpriteRenDict[i].Path;
                    if (!string.IsNullOrEmpty(sprName))
                    {
                        bool isOverlapWithCamera = Lib.Vis.Utils.IsOverlap(inRect, SpriteRenDict[i]);
                        if (isOverlapWithCamera)
                        {
                            sprName = sprName.Replace(".png", string.Empty);
                            if (runningAsyncLoadings.FindIndex((x) => { return x.dstRen == sprRen; }) == -1)
                            {
                                desired.Add(new AsyncLoadRecord() { SortPosition = sprRen.transform.position, dstRen = sprRen, SpriteName = sprName, size = SpriteRenDict[i].Size / 100.0f });
                            }
                        }
                    }
                }

                if (SpriteRenDict[i].SpriteSwappersPaths != null)
                {
                    // The swapper comes from the renderer's object, not from the entry's
                    // SpriteSwapper field.
                    SpriteSwapper spriteSwapper = SpriteRenDict[i].Ren.GetComponent<SpriteSwapper>();

                    for (int j = 0; j < SpriteRenDict[i].SpriteSwappersPaths.Count; j++)
                    {
                        string sprName = SpriteRenDict[i].SpriteSwappersPaths[j];
                        if (!string.IsNullOrEmpty(sprName) && runningAsyncLoadings.FindIndex((x) => { return x.dstSpriteSwapper == spriteSwapper && x.dstSpriteSwapperIndex == j; }) == -1)
                        {
                            sprName = sprName.Replace(".png", string.Empty);
                            desired.Add(new AsyncLoadRecord() { SortPosition = spriteSwapper.transform.position, dstSpriteSwapper = spriteSwapper, dstSpriteSwapperIndex = j, SpriteName = sprName, size = SpriteRenDict[i].Size / 100.0f });
                        }
                    }
                }
            }

            // Sorts by signed x offset from the centre, so the leftmost entries load first, not
            // the nearest ones. For example, with centre x 5, positions at x 2, 9 and 4 give
            // offsets -3, 4 and -1, so they load in the order 2, 4, 9. The comparer never returns
            // 0, so equal offsets have no fixed order.
            desired.Sort((a, b) =>
            {
                return a.SortPosition.x - inRect.Center.x < b.SortPosition.x - inRect.Center.x ? -1 : 1;
            });

            // Keyed by sprite name and local to this call, so a sprite is reused only within one
            // pass. Reuse also depends on the earlier load's callback having already added the
            // sprite.
            Dictionary<string, Sprite> alreadyLoaded = new Dictionary<string, Sprite>();

            for (int i = 0; i < desired.Count; i++)
            {
                var record = desired[i];
                // A repeated name gets its sprite straight away and is never added to
                // runningAsyncLoadings.
                if (alreadyLoaded.ContainsKey(record.SpriteName))
                {
                    var spr = alreadyLoaded[record.SpriteName];

                    if (record.dstRen != null)
                    {
                        record.dstRen.sprite = spr;
                    }

                    if (record.dstSpriteSwapper != null)
                    {
                        record.dstSpriteSwapper.Sprites[record.dstSpriteSwapperIndex] = spr;
                    }
                    continue;
                }
                // The record is added while Couroutine is still null. The lookup just below later
                // swaps in the copy that holds the handle.
                runningAsyncLoadings.Add(record);
                // The callback removes this load's tracking entry, assigns the sprite to the
                // renderer and/or swapper slot, and stores the sprite by name for reuse. It reads
                // the captured record, which gets its coroutine handle only after StartCoroutine
                // returns.
                record.Couroutine = StartCoroutine(Root.Instance.Res.LoadAsync<Sprite>(record.SpriteName, (spr) =>
                {
                    // Finds the list entry by coroutine handle, so removal depends on the handle
                    // already set in the captured record and in the list copy.
                    int index = runningAsyncLoadings.FindIndex((x) => { return x.Couroutine == record.Couroutine; });
                    if (index != -1)
                        runningAsyncLoadings.RemoveAt(index);

                    if (record.dstRen != null)
                    {
                        record.dstRen.sprite = spr;
                    }

                    if (record.dstSpriteSwapper != null)
                    {
                        record.dstSpriteSwapper.Sprites[record.dstSpriteSwapperIndex] = spr;
                    }

                    if (!alreadyLoaded.ContainsKey(record.SpriteName))
                    {
                        alreadyLoaded.Add(record.SpriteName, spr);
                    }
                }));
                // Finds the copy added with a null handle for the same target and replaces it with
                // the record that now holds the coroutine. StopAllAsyncLoadings can then stop it.
                // If no such copy is left, nothing is stored.
                int stored = runningAsyncLoadings.FindIndex((x) => { return x.Couroutine == null && x.dstRen == record.dstRen && x.dstSpriteSwapper == record.dstSpriteSwapper && x.dstSpriteSwapperIndex == record.dstSpriteSwapperIndex; });
                if (stored != -1)
                    runningAsyncLoadings[stored] = record;
                // Waits for this load to finish before starting the next one.
                yield return record.Couroutine;
                continue;
            }
        }

        /// <summary>
        /// Stops each tracked coroutine that has a handle, then forgets all pending loads and
        /// visible entries. Targets of stopped loads keep whatever sprite they already had.
        /// </summary>
        public void StopAllAsyncLoadings()
        {
            foreach (var item in runningAsyncLoadings)
            {
                if (item.Couroutine != null)
                    StopCoroutine(item.Couroutine);
            }
            runningAsyncLoadings.Clear();
            visibleSprites.Clear();
        }

        /// <summary>
        /// For each entry with a renderer, this reports an unload to cache (if one is given), sets
        /// the sprite to null when Path is non-empty, and sets each swapper slot with a non-empty
        /// path to null, reporting one more unload per slot. An empty Path, an empty swapper path,
        /// or a missing path list on a renderer that has a swapper marks the entry as an error,
        /// logged once at the end. Each swapper slot beyond the path count logs its own error.
        /// </summary>
        public void NullSpriteRenderers(ISpriteStreamerCache cache)
        {
            for (int i = 0; i < SpriteRenDict.Count; i++)
            {
                if (SpriteRenDict[i].Ren != null)
                {
                    bool isError = false;

                    if (cache != null)
                    {
                        // This reports the renderer's object name, not the Path-based name used
                        // when loading.
                        cache.OnSpriteUnloaded(SpriteRenDict[i].Ren.name, SpriteRenDict[i].Ren.transform.position, SpriteRenDict[i].Size / 100.0f);
                    }

                    if (!string.IsNullOrEmpty(SpriteRenDict[i].Path))
                    {
                        SpriteRenDict[i].Ren.sprite = null;
                    }
                    else
                    {
                        isError = true;
                    }

                    SpriteSwapper spriteSwapper = SpriteRenDict[i].Ren.GetComponent<SpriteSwapper>();

                    if (spriteSwapper != null)
                    {
                        if (SpriteRenDict[i].SpriteSwappersPaths != null)
                        {
                            for (int j = 0; j < spriteSwapper.Sprites.Length; j++)
                            {
                                if (j < SpriteRenDict[i].SpriteSwappersPaths.Count)
                                {
                                    if (!string.IsNullOrEmpty(SpriteRenDict[i].SpriteSwappersPaths[j]))
                                    {
                                        if (cache != null)
                                        {
                                            cache.OnSpriteUnloaded(SpriteRenDict[i].Ren.name, SpriteRenDict[i].Ren.transform.position, SpriteRenDict[i].Size / 100.0f);
                                        }
                                        spriteSwapper.Sprites[j] = null;
                                    }
                                    else
                                    {
                                        isError = true;
                                    }
                                }
                                else
                                {
                                    Dbg.Log.Error("SpriteRenDict[i]" + SpriteRenDict[i].Ren.gameObject + " sprites count differs from spriteswappres paths");
                                }
                            }
                        }
                        else
                        {
                            isError = true;
                        }
                    }

                    if (isError)
                    {
                        Dbg.Log.Error("SpriteStreamer.NullSpriteRenderers() error while nulling sprites on " + SpriteRenDict[i].Ren.gameObject.name + ", Save first");
                    }
                }

            }
        }
    }
}
