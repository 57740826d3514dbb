/*
 * Drives one special-offer pack tile in the shop: Init binds an inbox offer message, loads the
 * pack's offer prefab asynchronously and wires the click to the special-deal window. A timer tick
 * subscribed in Awake counts down to the offer's end and destroys the tile when it expires.
 * OnDestroy then reports the deletion through OnPackDeleted and unsubscribes. Store prices arrive
 * separately through OnIAPLoaded, and Update pushes them to the view data once both the price and
 * the loaded prefab exist.
 */
using System;

using UnityEngine;

using Lib.Ui;
using Lib.Iap;

namespace App
{
	namespace Ui
	{
		public class ShopPackController : Controller
		{
			[SerializeField]
			private GameObject netLoadingGo;

			/// <summary>
			/// Invoked from OnDestroy with this controller, whichever path destroyed it, except
			/// while the app is quitting.
			/// </summary>
			public Action<ShopPackController> OnPackDeleted;

			private ShopContentLoader contentLoader;


			private ShopPackViewData packViewData;


			private string localizedPrice;
			private bool updatePriceFlag;

			private IAPProduct packProduct;


			public ShopPackView View
			{
				get;
				private set;
			}

			public Usr.Data.Inbox.ShopOfferMessage Pack
			{
				get;
				private set;
			}


			protected override void Awake()
			{
				base.Awake();

				Root.Instance.UiManager.OnTimerTick += OnTimeTick;
			}

			public void Init(Usr.Data.Inbox.ShopOfferMessage message, ShopContentLoader contentLoader)
			{
				this.contentLoader = contentLoader;

				View = GetComponent<ShopPackView>();

				// Re-initialising with the same message instance skips the rebuild and only
				// refreshes the timer.
				if(!object.ReferenceEquals(Pack, message))
				{
					Pack = message;

					View.Init(Context.TextManager.GetText(message.LocalizedName).ToUpper());

					View.BtnWhole.SetName(Pack.PrefabName + "_Pack");
					View.BtnWhole.onClick.RemoveAllListeners();
					View.BtnWhole.onClick.AddListener(OnPackClick);

					netLoadingGo.SetActive(true);
					CreateOffer();
				}

				OnTimeTick();
			}

			public void OnIAPLoaded()
			{
				if(Pack.IsIAP())
				{
					// Store ids are keyed by the lower-cased platform id.
					packProduct = Root.Instance.IapController.GetProduct(Pack.StoreIds[Root.Instance.IapController.PlatformId.ToLower()]);

					if(packProduct != null)
					{
						localizedPrice = packProduct.localizedPrice;
					}

					// The flag is set even when no product was found; Update checks the price
					// before using it.
					updatePriceFlag = true;
				}
			}

			public override void LanguageChanged(string localeId)
			{
				View.Init(Context.TextManager.GetText(Pack.LocalizedName).ToUpper());
				InitPackViewData();
			}


			private void OnPackClick()
			{
				ShopSpecialDealController.SpecialDealParams dealParams = new ShopSpecialDealController.SpecialDealParams
				{
					OfferMessage = Pack,
					IapProduct = packProduct,
					OnBought = () =>
					{
						contentLoader.categoryGemsCntr.AddIapCallbacks();
						Root.Instance.InboxController.SaveMessageId(Pack.Id);
						contentLoader.RefreshSpecialPacks(true);
					},
					OnRefuse = () =>
					{
						contentLoader.categoryGemsCntr.AddIapCallbacks();
						Root.Instance.InboxController.SaveMessageId(Pack.Id);
					}
				};

				// Gem category purchase callbacks are removed while the deal window is open and
				// restored on buy or refuse. Both of these also save the message id, but only a
				// buy refreshes the special packs.
				contentLoader.categoryGemsCntr.RemoveIapCallbacks();
				Root.Instance.UiManager.WindowManager.OpenWindow(RCUiConfig.Window.ShopSpecialDealWindow, dealParams, true, false, false);
			}

			private void CreateOffer()
			{
				if(packViewData != null)
				{
					Destroy(packViewData.gameObject);
					packViewData = null;
				}

				Root.Instance.AsyncFactory.Ui.GetShopOffer(Pack.PrefabName, (go) =>
				{
					if(go != null)
					{
						View.AddOffer(go);

						packViewData = go.GetComponent<ShopPackViewData>();
						InitPackViewData();
					}
					else
					{
						// A missing prefab removes the whole tile, which also fires OnPackDeleted.
						Destroy(gameObject);
					}
				});
			}

			private void InitPackViewData()
			{
				if(packViewData != null)
				{
					packViewData.Init(Pack, Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.Locale), localizedPrice, OnOfferImageLoaded, OnOfferImageFailed, true);
				}
			}

			private void OnOfferImageLoaded()
			{
				netLoadingGo.SetActive(false);
			}

			private void OnOfferImageFailed()
			{
				Destroy(gameObject);
			}

			private void Update()
			{
				// The price is applied only once it is non-empty and the view data exists, which
				// covers a price that arrives before the offer prefab has loaded.
				if(updatePriceFlag && !string.IsNullOrEmpty(localizedPrice) && packViewData != null)
				{
					packViewData.SetLocalizedPrice(localizedPrice);
					updatePriceFlag = false;
				}
			}


			//Called from UiManager
			private void OnTimeTick()
			{
				if(gameObject.activeInHierarchy && Pack != null && Pack.LastsUntil != -1)
				{
					// LastsUntil is in milliseconds and -1 means no end. For example, 5000000 ms
					// becomes 5000 s, and with the current time at 4940 the label shows 60 seconds
					// left.
					long timeLeft = (Pack.LastsUntil / 1000) - TimeUtils.UnixTimeNow();
					string lblTime = TimeUtils.FormatTime(timeLeft);

					View.SetTimer(lblTime);

					if(timeLeft <= 0)
					{
						Destroy(gameObject);
					}
				}
			}

			private void OnDestroy()
			{
				if(!Root.IsQuitting)
				{
					if(OnPackDeleted != null)
					{
						OnPackDeleted(this);
					}

					Root.Instance.UiManager.OnTimerTick -= OnTimeTick;
				}
			}
		}
	}
}
