/*
 * Shows a gift offer from the inbox and buys it when claimed. Init loads the offer's prefab by
 * name, adds it to the view and starts its banner image load, with the loading spinner shown until
 * the image arrives. The window closes if the prefab or the image fails to load. Claiming saves a
 * user snapshot, buys the offer and, when the offer's chest is known, opens a chest window that
 * closes this window when it closes.
 */
using App.Usr.Data;
using App.Usr.Data.Inbox;
using System;
using UnityEngine;
using Lib.Ui.Comp;
using UnityEngine.SceneManagement;
using Lib.Ui;
using Lib.Res;
using TMPro;
using UnityEngine.UI;
using App.Net.Api;
using App.Ui.Data;

namespace App.Ui {
	public class GiftMessageController : WindowController {
		[SerializeField]
		GameObject netLoadingGo = null;

        GiftMessageView giftView;
        GiftData giftData;

        public override void Init(object param)
        {
            giftView = View as GiftMessageView;
            giftData = param as GiftData;

            // Stays visible until OnOfferImageLoaded hides it.
            netLoadingGo.SetActive(true);

            Root.Instance.AsyncFactory.Ui.GetEventInfo(giftData.OfferMsg.PrefabName, (go) =>
            {
                if (go != null)
                {
                    giftView.AddEvent(go);
                    GiftMessageData eventData = go.GetComponent<GiftMessageData>();
                    if (eventData != null)
                    {
                        // The locale stored in saved data picks the banner's language variant.
                        eventData.Init("Offers/", giftData.OfferMsg.Image, Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.Locale), OnOfferImageLoaded, OnOfferImageFailed);
                        eventData.SetTexts(giftData.OfferMsg.LocalizedTitle, giftData.OfferMsg.LocalizedSubtitle, Context);
                    }
                }
                else
                {
                    // A missing prefab closes the window at once.
                    Context.WindowManager.CloseWindow(Name);
                }
            });

            // The claim button is wired at once, so it works even before the prefab or image has
            // loaded.
            giftView.BtnClaim.onClick.AddListener(OnClaimClick);
        }

        void OnClaimClick()
        {
            // The loading overlay stays until the purchase response hides it.
            Root.Instance.UiManager.ShowNetActionLoading(false);
            // Captured before the purchase, so the chest window can be given the state from before
            // the reward.
            UserSnapshot.Save();
            Context.User.Actions.BuyOffer(giftData.OfferMsg.Key, OnInGamePurchaseResponse);
        }

        void OnInGamePurchaseResponse(BuyOfferResponse resp)
        {
            Root.Instance.UiManager.HideNetActionLoading();

            if (giftData.OnClaim != null)
            {
                giftData.OnClaim.Invoke();
            }

            // The chest must be named and present in the user's chests; otherwise the window
            // closes without a chest window.
            if (!string.IsNullOrEmpty(giftData.OfferMsg.Chest) && Context.User.Data.SlotChests.ContainsKey(giftData.OfferMsg.Chest))
            {
                string chestType = Context.User.Data.SlotChests[giftData.OfferMsg.Chest].ChestType;
                ChestRewardController.ChestParams chestParams = new ChestRewardController.ChestParams()
                {
                    UserStatusData = UserSnapshot.GetUserData(),
                    OnWindowClose = new Action(() => {
                        Context.WindowManager.CloseWindow(Name);
                    })
                };
                UiMessageBox.OpenNewChestWindow(resp.Reward, chestType, chestParams);
            }
            else
            {
                Context.WindowManager.CloseWindow(Name);
            }
        }

        void OnOfferImageLoaded()
        {
            netLoadingGo.SetActive(false);
        }

        void OnOfferImageFailed()
        {
            // A failed banner load closes the whole window.
            Context.WindowManager.CloseWindow(name);
        }

        public class GiftData
        {
            public ShopOfferMessage OfferMsg;
            public Action OnClaim;
        }
    }
}
