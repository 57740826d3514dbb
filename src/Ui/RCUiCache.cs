/*
 * A startup coroutine that warms up the UI. It caches prefabs, creates object pools for frequently
 * spawned menu items, and pre-builds the cards and shop content. After each step it calls loadTick
 * and yields one frame, ten times in all, so a caller can track progress. It measures the whole
 * run in real time and reports it to analytics.
 */
using System;
using Lib.Anal;
using App;
using App.Ui;
using Lib.Ui;
using System.Collections;
using UnityEngine;

namespace Ui
{
    public class RCUiCache : MonoBehaviour
    {
		public System.Collections.IEnumerator Cache(System.Action loadTick)
		{
			// realtimeSinceStartup is used so the measured time includes every frame yielded
			// between steps and is unaffected by time scale.
			float startTime = Time.realtimeSinceStartup;
			GameObject cardPrefab = Root.Instance.Res.PrefabCache.Cache("Prefabs/Ui/Components/Menu/MainFrame/Components/Card");
			Root.Instance.Res.ObjectPool.CreatePool(cardPrefab, 66, 80);
			loadTick();
			// Yielding 0 waits one frame, which spreads the pooling work across frames.
			yield return 0;

			GameObject cardInventorySlotPrefab = Root.Instance.Res.PrefabCache.Cache("Prefabs/Ui/Components/Menu/MainFrame/Components/CardInventorySlot");
			Root.Instance.Res.ObjectPool.CreatePool(cardInventorySlotPrefab, 70, 80);
			loadTick();
			yield return 0;

			GameObject shopCardPrefab = Root.Instance.Res.PrefabCache.Cache("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/ShopCardItem");
			Root.Instance.Res.ObjectPool.CreatePool(shopCardPrefab, 16, -1);
			loadTick();
			yield return 0;

			GameObject shopHeroOfferCardPrefab = Root.Instance.Res.PrefabCache.Cache("Prefabs/Ui/Components/Menu/MainFrame/Components/Shop/ShopCardSpecialItem");
			Root.Instance.Res.ObjectPool.CreatePool(shopHeroOfferCardPrefab, 4, -1);
			loadTick();
			yield return 0;

			GameObject cardInfoPrefab = Root.Instance.Res.PrefabCache.Cache("Prefabs/Ui/Windows/CardInfoWindow");
			Root.Instance.Res.ObjectPool.CreatePool(cardInfoPrefab, 1, 1);
			loadTick();
			yield return 0;

			Root.Instance.Res.PrefabCache.Cache("Prefabs/Ui/Components/Menu/SummonerPortrait");
			loadTick();
			yield return 0;

			// This step does no work and only ticks, which keeps the total tick count at ten.
			loadTick();
			yield return 0;

			GameObject arenaContentPrefab = Root.Instance.Res.PrefabCache.Cache("Prefabs/Ui/Components/Menu/MainFrame/CRArenaContent");
			Root.Instance.Res.ObjectPool.CreatePool(arenaContentPrefab, 1, 1);

			loadTick();
			yield return 0;

			GameObject cardContentPrefab = Root.Instance.Res.PrefabCache.Cache("Prefabs/Ui/Components/Menu/MainFrame/CardsContent");
			Root.Instance.Res.ObjectPool.CreatePool(cardContentPrefab, 1, 1);

			// The cards content is instantiated and loaded, then handed to the main frame's cache,
			// so the main frame controller must already exist.
			var cardContent = Root.Instance.Res.Instantiate(cardContentPrefab);
			cardContent.name = "CardsContent";
			CardsContentController cardScript = cardContent.GetComponent<CardsContentController>();
			cardScript.Load();
			Root.Instance.UiManager.GetController<MainFrameController>().MoveMiddleControllerToCache(cardScript);

			loadTick();
			yield return 0;

			GameObject shopPrefab = Root.Instance.Res.PrefabCache.Cache("Prefabs/Ui/Components/Menu/MainFrame/ShopContent");

			var shopContent = Root.Instance.Res.Instantiate(shopPrefab);
			shopContent.name = "ShopContent";
			ShopContentController shopScript = shopContent.GetComponent<ShopContentController>();
			// The UI context is injected before Load, so Load can use it.
			shopScript.InjectUiContext(Root.Instance.UiManager.Context);
			shopScript.Load();
			Root.Instance.UiManager.GetController<MainFrameController>().MoveMiddleControllerToCache(shopScript);

			// Measured before the last tick, so the reported time leaves out the final yielded
			// frame.
			float loadTime = Time.realtimeSinceStartup - startTime;
			AnalyticsManager.Instance.TrackPoolingTime(loadTime);

			loadTick();
			yield return 0;
		}
    }
}
