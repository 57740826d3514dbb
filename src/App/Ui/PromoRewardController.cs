/*
 * Builds the reward window's item list from either a promo code response or a gift Reward. Hard
 * and soft currency each get one resource card when above zero. Each rewarded unit found in the
 * user data then gets one unit card, marked new when its key was not in OwnedUnits. Every card is
 * instantiated from a prefab, given the UI context, initialised and parented to the view's panel.
 * OK closes the window, then runs the optional confirm callback.
 */
using App.Net.Api;
using Lib.Ui;
using System.Collections.Generic;
using UnityEngine;


namespace App.Ui {
    public class PromoRewardController : WindowController {

        /// <summary>
        /// PromoCodeResp takes precedence; Reward is read only when PromoCodeResp is null.
        /// </summary>
        public class PromoRewardData
        {
            public ConsumePromoCodeResponse PromoCodeResp;
            /// <summary>
            /// Unit keys owned before the reward, used only to decide each unit card's new flag.
            /// </summary>
            public List<string> OwnedUnits;
            // An inbox gift gives its Reward instead of PromoCodeResp, a text the current view has
            // no label for, and a callback run on OK.
            public Db.Reward Reward;
            public string MessageText;
            public System.Action OnConfirm;
        }

        [SerializeField]
        private GameObject resourceItemRes;
        [SerializeField]
        private GameObject unitItemRes;

        private PromoRewardView promoRewardView;

        protected override void Awake()
        {
            base.Awake();
            promoRewardView = View as PromoRewardView;
        }

        public override void Init(object param)
        {
            PromoRewardData rewardData = param as PromoRewardData;
            // hc, sc and units all come from the same source. For example, a response with HC 50
            // and SC 0 yields one HC card and no SC card.
            int hc = rewardData.PromoCodeResp != null ? rewardData.PromoCodeResp.HC : rewardData.Reward.Hard;
            int sc = rewardData.PromoCodeResp != null ? rewardData.PromoCodeResp.SC : rewardData.Reward.Soft;
            Dictionary<string, int> units = rewardData.PromoCodeResp != null ? rewardData.PromoCodeResp.Units : rewardData.Reward.Units;
            // Zero or negative amounts add no card.
            if (hc > 0) {
                GameObject hardResource = Instantiate(resourceItemRes);
                ItemChestCardController hardController = hardResource.GetComponent<ItemChestCardController>();
                hardController.InjectUiContext(Context);
                hardController.Init("HC", ChestCardController.CardType.HC, hc);
                promoRewardView.AddItem(hardResource);
            }

            if (sc > 0)
            {
                GameObject softResource = Instantiate(resourceItemRes);
                ItemChestCardController SoftController = softResource.GetComponent<ItemChestCardController>();
                SoftController.InjectUiContext(Context);
                SoftController.Init("SC", ChestCardController.CardType.SC, sc);
                promoRewardView.AddItem(softResource);
            }

            foreach (var unitData in units)
            {
                // Unknown unit keys are logged and skipped, so the remaining units still get
                // cards.
                if (Context.User.Data.Units.ContainsKey(unitData.Key))
                {
                    Db.UnitDefinition unit = Context.User.Data.Units[unitData.Key];
                    GameObject unitResource = Instantiate(unitItemRes);
                    // A key absent from the pre-reward list gives isNew true.
                    bool isNew = !rewardData.OwnedUnits.Contains(unitData.Key);
                    UnitChestCardController UnitController = unitResource.GetComponent<UnitChestCardController>();
                    UnitController.InjectUiContext(Context);
                    UnitController.Init(unitData.Key, unitData.Value, ChestCardController.CardType.UNIT, isNew);
                    // Card info is read from the user's Cards under the same key; the counter then
                    // shows the rewarded amount, so 3 becomes "3x".
                    Usr.Data.CardInfo card = Context.User.Cards[unitData.Key];
                    BaseCardContentLoader.FillCard(card, UnitController.CardCntr);
                    UnitController.CardCntr.View.CardCounter.text = unitData.Value + "x";
                    promoRewardView.AddItem(unitResource);
                }
                else
                {
                    Dbg.Log.Error("Wrong Item ID: " + unitData.Key);
                }
            }
            
            promoRewardView.BtnOK.onClick.AddListener(() => {
                // Closes by the component's GameObject name before OnConfirm runs, and OnConfirm
                // may be null.
                Context.WindowManager.CloseWindow(base.name, false);
                if (rewardData.OnConfirm != null)
                    rewardData.OnConfirm();
            });
        }
    }
}
