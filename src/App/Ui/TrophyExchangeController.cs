/*
 * Opens the trophy exchange window. Init shows a loading indicator and asks the async UI factory
 * for the "GiftMessage" event object. Once that object arrives, it goes into the view and the
 * offer image starts loading with the saved locale. A loaded image hides the indicator, while a
 * missing event object or a failed image closes the window. The claim button runs the caller's
 * OnClaim callback and then closes the window, which is identified by this object's name.
 */
using System;
using Lib.Ui;
using Lib.Ui.Comp;
using Lib.Ui.Evt;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class TrophyExchangeController : WindowController
    {
        public class TrophyExchangeParams
        {
            public int Trophies;
            public int Gems;
            public Action OnClaim;
        }
        
        private TrophyExchangeView trophyView;
        private TrophyExchangeParams trophyParams;

        [SerializeField] private GameObject netLoadingGo;

        /// <summary>
        /// param must be a TrophyExchangeParams; any other type leaves trophyParams null and the
        /// view Init call below throws.
        /// </summary>
        public override void Init(object param)
        {
            this.trophyParams = param as TrophyExchangeParams;
            this.trophyView = this.View as TrophyExchangeView;

            this.netLoadingGo.SetActive(true);

            Root.Instance.AsyncFactory.Ui.GetEventInfo("GiftMessage", (go) =>
            {
                if (go != null)
                {
                    this.trophyView.AddEvent(go);

                    var giftMessageData = go.GetComponent<GiftMessageData>();
                    if (giftMessageData != null)
                    {
                        var locale = Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.Locale);
                        giftMessageData.Init("Events/", "TrophyExchange.jpg", locale, OnOfferImageLoaded, OnOfferImageFailed);
                    }
                }
                else
                {
                    this.Context.WindowManager.CloseWindow(name, false);
                }
            });

            this.trophyView.Init(this.trophyParams.Trophies, this.trophyParams.Gems);
            // OnClaim is optional; the window closes whether or not it is set.
            this.trophyView.BtnClaim.onClick.AddListener(() =>
            {
                if (this.trophyParams.OnClaim != null)
                {
                    this.trophyParams.OnClaim();
                }
                this.Context.WindowManager.CloseWindow(name, false);
            });
        }

        private void OnOfferImageLoaded()
        {
            this.netLoadingGo.SetActive(false);
        }

        private void OnOfferImageFailed()
        {
            this.Context.WindowManager.CloseWindow(name, false);
        }
    }
}
