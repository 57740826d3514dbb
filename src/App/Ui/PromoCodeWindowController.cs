/*
 * Overrides the add-friend window's send step to redeem a promo code. The typed code goes to the
 * server behind a loading overlay, and the response picks a result message. A valid code also
 * clears the field and opens the reward window. That window receives the card keys owned before
 * the request, so it can tell which units are new.
 */
using Lib.Ui;
using App.Net.Api;
using System.Collections.Generic;

namespace App.Ui {
    public class PromoCodeWindowController : AddFriendController
    {
        private PromoCodeWindowView promoCodeView;
        private List<string> ownedUnits;
        protected override void Awake()
        {
            base.Awake();
            promoCodeView = GetComponent<PromoCodeWindowView>();
        }

        protected override void SendRequestClick()
        {
            // Resets the result display with an empty message before the request goes out.
            promoCodeView.ShowResult(false, string.Empty,true);
            Root.Instance.UiManager.ShowNetActionLoading(false);
            // The owned card keys are copied before sending, so the reward window compares against
            // the set as it was before redeeming.
            ownedUnits = new List<string>(Context.User.Cards.Keys);
            Context.User.Actions.ConsumePromoCode(promoCodeView.InputAccoundID.text, OnRequestResponse);
        }
        private void OnRequestResponse(ConsumePromoCodeResponse resp)
        {
            Root.Instance.UiManager.HideNetActionLoading();
            bool isReward = false;
            string message = string.Empty;
            // A result other than these three leaves the message empty and isReward false.
            if(resp.Result == ConsumePromoCodeResponse.Results.Invalid)
            {
                message = Context.TextManager.GetText("STR_PROMO_CODE_FIAL");
            }
            else if(resp.Result == ConsumePromoCodeResponse.Results.UsedUp)
            {
                message = Context.TextManager.GetText("STR_PROMO_CODE_ALREADY_USED");
            }
            else if(resp.Result == ConsumePromoCodeResponse.Results.Valid)
            {
                message = Context.TextManager.GetText("STR_PROMO_CODE_SUCCESS");
                promoCodeView.InputAccoundID.text = string.Empty;
                isReward = true;
                PromoRewardController.PromoRewardData rewardData = new PromoRewardController.PromoRewardData()
                {
                    PromoCodeResp = resp,
                    OwnedUnits = ownedUnits
                };
                // The reward window opens on top, and the result message is then shown here with
                // isReward true.
                Context.WindowManager.OpenWindow("PromoRewardWindow", rewardData, true,false,false);
            }

            promoCodeView.ShowResult(true, message, isReward);
        }
    }
}
