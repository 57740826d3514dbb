/*
 * Streams map episode sprites in two stages. DoInitialLoad and DoInnerLoad start a coroutine on
 * the map that loads the episodes overlapping a camera rectangle widened by 30 units, then those
 * overlapping a rectangle widened by EpisodeVisibilityRange. It then starts the endless
 * UpdateSpritesAsyncLoading loop and sets initDone. From then on, Update rebuilds the shared
 * visibleSprites list whenever the widened camera rectangle's center moves, nearest first. The
 * loop repeatedly loads the first entry still lacking a sprite. Paths whose load returned null go
 * into failedSprites and are skipped afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Vis;
using App.Res;
using UnityEngine;
using Lib.Vis;
using Dbg;
using App.Res.Ab;
using Map;

namespace App.Map
{
	public class DynamicContentLoader : IDynamicContentLoader
	{
		private Map map;
		/// <summary>
		/// Stays false until DoInitialLoad_Internal finishes. Until then Update does nothing and
		/// IsLoadRunning reports true.
		/// </summary>
		private bool initDone = false;
        private ISpriteStreamerCache spriteStreamerCache;
        /// <summary>
        /// Rebuilt by Update and scanned by UpdateSpritesAsyncLoading, so the order chosen in
        /// Update decides which sprite loads next.
        /// </summary>
        List<SpriteStreamer.SpriteRenPathPair> visibleSprites;
        /// <summary>
        /// Holds paths whose load produced a null sprite. Both search helpers skip them for the
        /// rest of this loader's life, which keeps the loop from picking the same entry forever.
        /// </summary>
        HashSet<string> failedSprites;
        Dictionary<Coroutine, SpriteStreamer.SpriteRenPathPair> loadingSprites;
        /// <summary>
        /// The rectangle used on the last rebuild. Only its center is compared, so a change in size
        /// alone does not trigger a rebuild.
        /// </summary>
        Rectangle2 lastCamRectangle;

		public DynamicContentLoader(Map map)
		{
			this.map = map;
            spriteStreamerCache = new SpriteStreamerNoCache(map, RCMenuCache.GetCache(RCMenuCache.Section.Map));
            visibleSprites = new List<SpriteStreamer.SpriteRenPathPair>();
            failedSprites = new HashSet<string>();
		}

		public bool IsLoadRunning { get { return !initDone; } }

		#region Public Methods

		public void Update()
		{
            if (initDone)
            {

                // Widens the camera rectangle by EpisodeVisibilityRange on x and 0 on y.
                Rectangle2 camExtRect = map.mapCamera.ExtendedRect(new Vector2(map.EpisodeVisibilityRange, 0));

                // The list is rebuilt only after the center moves more than sqrt(0.001), about
                // 0.032 world units. For example, a shift of (0.03, 0) gives 0.0009 and is
                // ignored.
                if ((lastCamRectangle.Center - camExtRect.Center).sqrMagnitude > 0.001f)
                {
                    lastCamRectangle = camExtRect;
                    visibleSprites.Clear();

                    for (int i = 0; i < map.Episodes.Count; i++)
                    {
                        // These are the same names that LoadVisibleSpritesInEpisodes removes, so
                        // excluded episodes never contribute sprites.
                        if (IsUnusedEpisode(map.Episodes[i].Name))
                            continue;

                        if (map.Episodes[i].IsVisible(camExtRect))
                        {
                            map.Episodes[i].SpriteStreamer.UpdateSpritesVisibility(camExtRect);
                            visibleSprites.AddRange(map.Episodes[i].SpriteStreamer.visibleSprites);
                        }
                        else
                        {
                            // Episodes out of range lose their renderer sprites and their visible
                            // list. If they come back into range, their entries again have a null
                            // sprite and a path, so the loader picks them up again.
                            map.Episodes[i].SpriteStreamer.visibleSprites.ForEach(x => { x.Ren.sprite = null; });
                            map.Episodes[i].SpriteStreamer.visibleSprites.Clear();
                        }
                    }

                    // Sorts by horizontal distance from the center. For example, with the center
                    // at x=10, a sprite at x=13 (distance 3) comes before one at x=4 (distance 6).
                    visibleSprites.Sort((a, b) => (Math.Abs(a.Ren.transform.position.x - camExtRect.Center.x)) < (Math.Abs(b.Ren.transform.position.x - camExtRect.Center.x)) ? -1 : 1);
                }
            }
		}

		public void DoInitialLoad()
		{
			// Runs without a callback.
			map.StartCoroutine(DoInitialLoad_Internal(null, false));
		}

		public void DoInnerLoad(Action onFadeInFinished)
		{
			// The callback runs as soon as the coroutine starts, before any sprite is loaded.
			map.StartCoroutine(DoInitialLoad_Internal(onFadeInFinished, true));
		}

		#endregion

		/// <summary>
		/// Removes only the first episode with each of the three names. It must list the same names
		/// as IsUnusedEpisode.
		/// </summary>
		private void RemoveUnusedEpisodes(List<EpisodeController> episodes)
		{
			int epIndex = episodes.FindIndex(x => x.Name == "Episode3");
            if (epIndex != -1)
                episodes.RemoveAt(epIndex);

	        epIndex = episodes.FindIndex(x => x.Name == "Episode4");
            if (epIndex != -1)
                episodes.RemoveAt(epIndex);

	        epIndex = episodes.FindIndex(x => x.Name == "Episode5");
            if (epIndex != -1)
                episodes.RemoveAt(epIndex);
		}

		private bool IsUnusedEpisode(string episodeId)
		{
			return episodeId == "Episode3" || episodeId == "Episode4" || episodeId == "Episode5";
		}

        /// <summary>
        /// Handles episodes nearest first by center x. Each episode's LoadAllSync coroutine is
        /// awaited before the next one starts, so the closest episodes finish first.
        /// </summary>
        IEnumerator LoadVisibleSpritesInEpisodes(Rectangle2 inRect)
        {
            List<EpisodeController> episodesToProcess = new List<EpisodeController>(map.Episodes);
            episodesToProcess.Sort((a, b) => (Math.Abs(a.Center.x - inRect.Center.x)) < (Math.Abs(b.Center.x - inRect.Center.x)) ? -1 : 1);
            RemoveUnusedEpisodes(episodesToProcess);
            for (int i = 0; i < episodesToProcess.Count; i++)
            {
                EpisodeController e = episodesToProcess[i];
                bool visible = e.IsVisible(inRect);
                if (visible)
                {
                    Lib.Res.Ab.AssetBundleResult ab = null;
                    // True is passed to LoadAllSync only when the asset bundle cache is enabled
                    // and a bundle named after the lower-cased episode name exists and is cached.
                    // For example, "Episode1" looks up "episode1".
                    bool loadFromAssetBundle = Root.Instance.Res.UseABCache && Root.Instance.Res.ABundles.ExistsAssetBundle(e.Name.ToLower(), out ab);

                    if (loadFromAssetBundle && ab != null && ab.Cached)
                        yield return map.StartCoroutine(e.SpriteStreamer.LoadAllSync(inRect, spriteStreamerCache, true));
                    else
                        yield return map.StartCoroutine(e.SpriteStreamer.LoadAllSync(inRect, spriteStreamerCache, false));
                }
            }
        }

        /// <summary>
        /// Returns the first slot with a non-empty path, no sprite yet and no recorded failure, or
        /// -1. It expects SpriteSwapper.Sprites to be at least as long as SpriteSwappersPaths.
        /// </summary>
        int GetFirstNotLoadedSpriteInSpriteSwapper(SpriteStreamer.SpriteRenPathPair rec)
        {
            if (rec.SpriteSwappersPaths.Count > 0)
            {
                for (int i = 0; i < rec.SpriteSwappersPaths.Count; i++)
                {
                    if (!string.IsNullOrEmpty(rec.SpriteSwappersPaths[i])
                        && rec.SpriteSwapper.Sprites[i] == null
                        && !failedSprites.Contains(rec.SpriteSwappersPaths[i]))
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// An entry without a swapper qualifies when its renderer has no sprite and its path is
        /// non-empty and has not failed. An entry with a swapper qualifies while any of its slots
        /// is pending.
        /// </summary>
        int FindFirstIndexToLoad(List<SpriteStreamer.SpriteRenPathPair> visibleSprites)
        {
            return visibleSprites.FindIndex(x =>
                {
                    if (x.Ren.sprite == null && x.SpriteSwapper == null)
                        return !string.IsNullOrEmpty(x.Path) && !failedSprites.Contains(x.Path);
                    else if (x.SpriteSwapper != null)
                        return GetFirstNotLoadedSpriteInSpriteSwapper(x) != -1;
                    return false;
                });
        }

        /// <summary>
        /// Loads at most one renderer sprite, or one swapper's pending slots, per pass, always from
        /// the front of the current nearest-first list.
        /// </summary>
        public IEnumerator UpdateSpritesAsyncLoading()
        {
            while (true)
            {
                int index = FindFirstIndexToLoad(visibleSprites);
                // Stays true when nothing was awaited in this pass, so the loop waits a frame
                // instead of spinning. After a load it searches again at once.
                bool restartSearch = true;

                if (index != -1)
                {
                    string path = visibleSprites[index].Path;
                    if (visibleSprites[index].SpriteSwapper == null && !string.IsNullOrEmpty(path))
                    {
                        // If another visible renderer already shows the same path, its sprite is
                        // reused and nothing is loaded.
                        int loadedIndex = visibleSprites.FindIndex(x => x.Ren.sprite != null && x.Path == path);
                        if (loadedIndex == -1)
                        {
                            // The entry is captured because Update may rebuild visibleSprites
                            // while the load is in flight. The callback writes to this entry, not
                            // to an index.
                            SpriteStreamer.SpriteRenPathPair cachedRef = visibleSprites[index];
                            // The load is given the path without ".png"; for example,
                            // "Map/tree.png" becomes "Map/tree". Replace removes every occurrence,
                            // not only a suffix.
                            path = path.Replace(".png", string.Empty);
                            restartSearch = false;
                            yield return map.StartCoroutine(Root.Instance.Res.LoadAsync<Sprite>(path, spr =>
                                {
                                    // Recording the failure is what stops FindFirstIndexToLoad
                                    // from returning this entry again.
                                    if (spr == null)
                                        failedSprites.Add(cachedRef.Path);
                                    if (cachedRef.Ren != null)
                                        cachedRef.Ren.sprite = spr;
                                })
                            );
                        }
                        else
                            visibleSprites[index].Ren.sprite = visibleSprites[loadedIndex].Ren.sprite;
                    }
                    else if (visibleSprites[index].SpriteSwapper != null)
                    {
                        SpriteStreamer.SpriteRenPathPair cachedRef = visibleSprites[index];
                        // Re-queries after each load, so slots are filled one at a time. A failed
                        // slot is recorded, which lets the loop end.
                        for (int i = GetFirstNotLoadedSpriteInSpriteSwapper(cachedRef); i != -1; i = GetFirstNotLoadedSpriteInSpriteSwapper(cachedRef))
                        {
                            restartSearch = false;
                            string currPath = cachedRef.SpriteSwappersPaths[i];
                            currPath = currPath.Replace(".png", string.Empty);

                            yield return map.StartCoroutine(Root.Instance.Res.LoadAsync<Sprite>(currPath, (spr) =>
                                {
                                    cachedRef.SpriteSwapper.Sprites[i] = spr;
                                    if (spr == null)
                                        failedSprites.Add(cachedRef.SpriteSwappersPaths[i]);
                                })
                            );
                        }
                    }
                }

                // Sprites loaded or coroutines finished, Sleep until some sprite changes
                if (restartSearch)
                {
                    // Nothing is pending, so the loop waits one frame before searching again.
                    yield return null;
                }

            }
        }

        #region Internal Methods

        /// <summary>
        /// The near pass of 30 units runs before the full EpisodeVisibilityRange pass, so sprites
        /// close to the camera appear first.
        /// </summary>
        private IEnumerator DoInitialLoad_Internal(Action onFadeInFinished, bool useAnimFade)
		{
			initDone = false;

			var camSize = map.mapCamera.Size;

			if (onFadeInFinished != null)
				onFadeInFinished.Invoke();

            // synchronously create sprites close to the camera
            yield return map.StartCoroutine(LoadVisibleSpritesInEpisodes(map.mapCamera.ExtendedRect(new Vector2(30f, 0f))));

            // add all the others on segment above
            yield return map.StartCoroutine(LoadVisibleSpritesInEpisodes(map.mapCamera.ExtendedRect(new Vector2(map.EpisodeVisibilityRange, 0f))));

            // Started without waiting. initDone turns true in the same frame, so Update begins
            // feeding visibleSprites right away.
            map.StartCoroutine(UpdateSpritesAsyncLoading());
            initDone = true;
		}

		#endregion
	}
}
