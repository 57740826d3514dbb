/*
 * Builds the tutorial steps, each as a Part object, through a static Create method that takes the
 * UI context, a step id and the step's database row. Each Create sets a start Trigger, adds
 * Conditions, adds StartActions, and usually adds EndTriggers and EndActions, all taken from
 * stepData fields or fixed event names. Multi-stage steps chain WaitForEventAction objects: the
 * EvenAction of one wait sets up the next stage and then performs the next wait. Lambdas share
 * local variables (controllers, glow objects, button toggles) that one stage assigns and a later
 * stage reads, so the stages must run in the wired order. Part_Swipe ends by sending an
 * ActionFinished event with the param that Part_Zoom uses as its start trigger, which links those
 * two steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Evt;
using App.Ui;


namespace App.Tut
{
    public static class Part_FreeShopItems
    {
        /// <summary>
        /// Guides the player through claiming four free shop cards in a fixed order: offer, then
        /// chest, then coins, then gems. Each claim is detected by an ActionFinished event with
        /// param "NetAction".
        /// </summary>
        public static Part Create(Lib.Ui.UiContext context, string id, App.Db.TutorialStep stepData)
        {
            Part part = new Part(id);
            // Starts when the main frame loads the section named by stepData.Trigger.
            part.StartTrigger = new Trigger()
            {
                Name = Lib.Ui.Evt.Types.MainFrameSectionLoaded.ToString(),
                Param = stepData.Trigger

            };

            // The Part gets three conditions: the mission in stepData.Condition1 is finished, a
            // condition built with the key "card_offers" holds, and a condition on the user's free
            // shop items holds.
            FinishedMissionCondition missionCond = new FinishedMissionCondition(context.User, stepData.Condition1);
            part.Conditions.Add(missionCond);
            part.Conditions.Add(new PassesExperimentCondition("card_offers"));
            part.Conditions.Add(new ShopFreeItemsCondition(context.User));

            // Each card gets a highlight and an unhighlight action with the same arguments except
            // the fourth, true for highlight and false for unhighlight. The offer card is found by
            // a fixed name, while the chest, coins and gems cards use ids from the user's global
            // data.
            HighlightAction highlightFreeOffer =
                    new HighlightAction("FreeOfferCard", string.Empty, context, true, null, null, true, true, true, false, false);
            HighlightAction unhighlightFreeOffer =
                    new HighlightAction("FreeOfferCard", string.Empty, context, false, null, null, true, true, true, false, false);
            // Pairs the unhighlight with its highlight through ConnectedAction. The same pairing
            // is repeated for the chest, coins and gems cards.
            unhighlightFreeOffer.ConnectedAction = highlightFreeOffer;

            HighlightAction highlightFreeChest =
                    new HighlightAction(context.User.Data.Globals.FreeChestId, string.Empty, context, true, null, null, true, true, true, false, false);
            HighlightAction unhighlightFreeChest =
                    new HighlightAction(context.User.Data.Globals.FreeChestId, string.Empty, context, false, null, null, true, true, true, false, false);
            unhighlightFreeChest.ConnectedAction = highlightFreeChest;

            HighlightAction highlightFreeCoins =
                    new HighlightAction(context.User.Data.Globals.FreeCoinsId, string.Empty, context, true, null, null, true, true, true, false, false);
            HighlightAction unhighlightFreeCoins =
                    new HighlightAction(context.User.Data.Globals.FreeCoinsId, string.Empty, context, false, null, null, true, true, true, false, false);
            unhighlightFreeCoins.ConnectedAction = highlightFreeCoins;

            // The gems card id comes from FreeAndroidGemsId.
            string freeGemsId = context.User.Data.Globals.FreeAndroidGemsId;
            HighlightAction highlightFreeGems =
                    new HighlightAction(freeGemsId, string.Empty, context, true, null, null, true, true, true,false, false);
            HighlightAction unhighlightFreeGems =
                    new HighlightAction(freeGemsId, string.Empty, context, false, null, null, true, true, true, false, false);
            unhighlightFreeGems.ConnectedAction = highlightFreeGems;

            // The lambdas below capture these locals, and the locals are filled in only as the
            // stages run. The shop controller is set by the start action, and each glow and card
            // controller is set when its card is highlighted. A handler that reads one of them,
            // such as freeGemsGlow, relies on the earlier stage having already assigned it.
            ShopContentController shopCntr = null;
            ShopCardController offerCardCntr = null;
            ShopCardController chestCardCntr = null;
            ShopCardController coinCardCntr = null;
            ShopCardController gemCardCntr = null;
            GameObject freeOfferGlow = null;
            GameObject freeChestGlow = null;
            GameObject freeCoinsGlow = null;
            GameObject freeGemsGlow = null;

            // This is the last stage, run after the gems claim finishes. It removes the gems
            // highlight and glow, turns shop scrolling back on, and refreshes each card controller
            // that was found. A null controller means that card had no ShopCardController
            // component.
            WaitForEventAction waitForGemsNetActionFinished = new WaitForEventAction(Types.ActionFinished.ToString(), "NetAction");
            waitForGemsNetActionFinished.EvenAction = delegate ()
            {
                unhighlightFreeGems.Perform();
                freeGemsGlow.SetActive(false);
                // Scrolling was turned off in the start action so the player cannot leave the
                // highlighted cards, and this line turns it back on.
                shopCntr.ShopView.EnableScroll(true);

                if (offerCardCntr != null) { offerCardCntr.Refresh(); }
                if (chestCardCntr != null) { chestCardCntr.Refresh(); }
                if (coinCardCntr != null) { coinCardCntr.Refresh(); }
                if (gemCardCntr != null) { gemCardCntr.Refresh(); }
            };

            // After the coins claim, this stage clears the coins highlight and glow, then scrolls
            // the shop to the gems category.
            WaitForEventAction waitForCoinsNetActionFinished = new WaitForEventAction(Types.ActionFinished.ToString(), "NetAction");
            waitForCoinsNetActionFinished.EvenAction = delegate ()
            {
                unhighlightFreeCoins.Perform();
                freeCoinsGlow.SetActive(false);

                // Every button is turned off while the scroll runs for 1.0 seconds. The same
                // object is flipped to enabled and performed again in the scroll callback to turn
                // the buttons back on.
                EnableAllButtons disableAllButton = new EnableAllButtons(false);
                disableAllButton.Perform();
                // If the shop controller was never found, the scroll is skipped. In that case the
                // gems stage is never set up, and the gems wait is never performed.
                if (shopCntr != null)
                {
                    shopCntr.ShopView.ScrollInTime(ShopContentLoader.GemsCategory, 1.0f, delegate
                    {
                        disableAllButton.SetEnabled(true);
                        disableAllButton.Perform();
                        highlightFreeGems.Perform();

                        // A card glow is placed on a card the same way in every stage. The glow
                        // prefab is instantiated and its local scale saved. It is then parented to
                        // the highlighted card and moved to first sibling so it draws behind the
                        // card's other children. Finally the saved scale is restored.
                        freeGemsGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialCardGlow");
                        Vector3 scale = freeGemsGlow.transform.localScale;
                        // Transform.SetParent keeps the world position by default and adjusts
                        // localScale to match. Restoring the saved scale two lines down keeps the
                        // prefab's own size under the card.
                        freeGemsGlow.transform.SetParent(highlightFreeGems.componentToHighlight.transform);
                        freeGemsGlow.transform.SetAsFirstSibling();
                        freeGemsGlow.transform.localScale = scale;

                        // The glow is centred on the card's buy button when the card has a
                        // ShopCardController. Otherwise it stays where SetParent left it.
                        gemCardCntr = highlightFreeGems.componentToHighlight.GetComponent<ShopCardController>();
                        if (gemCardCntr != null) { freeGemsGlow.transform.localPosition = gemCardCntr.View.BtnBuy.transform.localPosition; }
                        // Starts listening for the gems claim only after the gems card is
                        // highlighted and its glow placed.
                        waitForGemsNetActionFinished.Perform();
                    });
                }
            };

            // The chest claim opens a window, so the coins stage waits for "WinChestWindow" to
            // finish closing before the shop scrolls on.
            WaitForEventAction waitForChestWindowClosed = new WaitForEventAction(Types.WindowCloseFinisihed.ToString(), "WinChestWindow");
            waitForChestWindowClosed.EvenAction = delegate ()
            {
                EnableAllButtons disableAllButton = new EnableAllButtons(false);
                disableAllButton.Perform();
                if (shopCntr != null)
                {
                    shopCntr.ShopView.ScrollInTime(ShopContentLoader.CoinsCategory, 1.0f, delegate
                    {
                        disableAllButton.SetEnabled(true);
                        disableAllButton.Perform();
                        highlightFreeCoins.Perform();

                        // Uses the same glow placement as the other cards. Here the glow is first
                        // set to the card's own local position, and that position is replaced by
                        // the buy button's position when a ShopCardController exists.
                        freeCoinsGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialCardGlow");
                        Vector3 scale = freeCoinsGlow.transform.localScale;
                        freeCoinsGlow.transform.SetParent(highlightFreeCoins.componentToHighlight.transform);
                        freeCoinsGlow.transform.SetAsFirstSibling();
                        freeCoinsGlow.transform.localScale = scale;
                        freeCoinsGlow.transform.localPosition = highlightFreeCoins.componentToHighlight.transform.localPosition;

                        coinCardCntr = highlightFreeCoins.componentToHighlight.GetComponent<ShopCardController>();
                        if (coinCardCntr != null) { freeCoinsGlow.transform.localPosition = coinCardCntr.View.BtnBuy.transform.localPosition; }
                        waitForCoinsNetActionFinished.Perform();
                    });
                }
            };

            // After the chest claim, this stage clears the chest highlight and glow, then waits
            // for the chest window to close. It does not scroll straight to the coins card.
            WaitForEventAction waitForChestNetActionFinished = new WaitForEventAction(Types.ActionFinished.ToString(), "NetAction");
            waitForChestNetActionFinished.EvenAction = delegate()
            {
                unhighlightFreeChest.Perform();
                freeChestGlow.SetActive(false);
                waitForChestWindowClosed.Perform();
            };

            // After the offer claim, this stage clears the offer highlight and glow and scrolls to
            // the chest category. It then highlights the chest card, places its glow and starts
            // waiting for the chest claim.
            WaitForEventAction waitForOfferNetActionFinished = new WaitForEventAction(Types.ActionFinished.ToString(), "NetAction");
            waitForOfferNetActionFinished.EvenAction = delegate ()
            {
                unhighlightFreeOffer.Perform();
                freeOfferGlow.SetActive(false);
                EnableAllButtons disableAllButton = new EnableAllButtons(false);
                disableAllButton.Perform();
                if (shopCntr != null)
                {
                    shopCntr.ShopView.ScrollInTime(ShopContentLoader.ChestCategory, 1.0f, delegate
                    {
                        disableAllButton.SetEnabled(true);
                        disableAllButton.Perform();
                        highlightFreeChest.Perform();

                        freeChestGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialCardGlow");
                        Vector3 scale = freeChestGlow.transform.localScale;
                        freeChestGlow.transform.SetParent(highlightFreeChest.componentToHighlight.transform);
                        freeChestGlow.transform.SetAsFirstSibling();
                        freeChestGlow.transform.localScale = scale;

                        chestCardCntr = highlightFreeChest.componentToHighlight.GetComponent<ShopCardController>();
                        if (chestCardCntr != null) { freeChestGlow.transform.localPosition = chestCardCntr.View.BtnBuy.transform.localPosition; }
                        // Starts the chest wait only after the chest card is set up, so the chest
                        // handler can rely on freeChestGlow being assigned.
                        waitForChestNetActionFinished.Perform();
                    });
                }
            };

            // This is the only start action, and it sets up the first stage. It finds the shop
            // shown in the main frame's middle content, stops scrolling, and starts the offer
            // wait. It then highlights the offer card and places its glow.
            TAction executeShopFreeItemAction = new TAction();
            executeShopFreeItemAction.PerformAction = delegate()
            {
                MainFrameController mainFrameCntr = Root.Instance.UiManager.GetController<MainFrameController>();
                // Stores the shop controller in the shared local, and the later stages use it to
                // scroll and re-enable the shop.
                shopCntr = mainFrameCntr.MiddleContent<App.Ui.ShopContentController>();
                shopCntr.ShopView.EnableScroll(false);

                // The offer wait starts before the highlight is applied.
                waitForOfferNetActionFinished.Perform();

                highlightFreeOffer.Perform();
                offerCardCntr = highlightFreeOffer.componentToHighlight.GetComponent<ShopCardController>();
                freeOfferGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialCardGlow");
                Vector3 scale = freeOfferGlow.transform.localScale;
                freeOfferGlow.transform.SetParent(highlightFreeOffer.componentToHighlight.transform);
                freeOfferGlow.transform.SetAsFirstSibling();
                freeOfferGlow.transform.localScale = scale;

                // Unlike the other cards, the offer glow is centred on the card itself at local
                // position zero.
                freeOfferGlow.transform.localPosition = Vector3.zero;
            };

            part.StartActions.Add(executeShopFreeItemAction);

            // The Part's end trigger is a click on "Btn_FreeOfferCard". The chained waits above
            // carry on through the chest, coins and gems stages on their own events.
            part.EndTriggers.Add(new Trigger()
            {
                Name = Lib.Ui.Evt.Types.Click.ToString(),
                Param = "Btn_FreeOfferCard"

            });

            return part;
        }
    }

    public static class Part_HealerHint
    {
        /// <summary>
        /// Shows the "Healer" hint window during a battle and pauses the game while the window is
        /// open.
        /// </summary>
        public static Part Create(Lib.Ui.UiContext context, string id, App.Db.TutorialStep stepData)
        {
            Part part = new Part(id);
            // Starts on BattleLoaded with an empty param, and only for the mission in Condition1
            // when the user has the minion in Condition2.
            part.StartTrigger = new Trigger()
            {
                Name = Lib.Ui.Evt.Types.BattleLoaded.ToString(),
                Param = string.Empty

            };

            FinishedMissionCondition missionCond = new FinishedMissionCondition(context.User, stepData.Condition1);
            HasMinionCondition hasMinionCond = new HasMinionCondition(context.User, stepData.Condition2);
            part.Conditions.Add(missionCond);
            part.Conditions.Add(hasMinionCond);

            // The start actions run in this order: pause the game, open the TutV2Hint window with
            // "Healer", then wait for that window to close.
            PauseGameAction pauseGameAction = new PauseGameAction(true);
            OpenWindowAction openBattleTutWindow = new OpenWindowAction(Ui.RCUiConfig.Window.TutV2Hint, "Healer", context, true);

            // Unpauses the game when a WindowClose event arrives for the TutV2Hint window. A new
            // PauseGameAction(false) is created inside the handler each time.
            WaitForEventAction waitForTutHint = new WaitForEventAction(Types.WindowClose.ToString(), Ui.RCUiConfig.Window.TutV2Hint);
            waitForTutHint.EvenAction = delegate()
            {
                PauseGameAction unPauseGameAction = new PauseGameAction(false);
                unPauseGameAction.Perform();
            };

            part.StartActions.Add(pauseGameAction);
            part.StartActions.Add(openBattleTutWindow);
            part.StartActions.Add(waitForTutHint);

            // The step ends when "BtnHintOK" is clicked.
            part.EndTriggers.Add(new Trigger()
            {
                Name = Lib.Ui.Evt.Types.Click.ToString(),
                Param = "BtnHintOK"

            });

            return part;
        }
    }

    public class Part_HeroRarityInfo
    {
        public Part_HeroRarityInfo()
        {
        }

        /// <summary>
        /// Explains hero rarity with a narrator window once a window matching stepData.Trigger has
        /// finished opening.
        /// </summary>
        public static Part Create(Lib.Ui.UiContext context, string id, App.Db.TutorialStep stepData)
        {
            Part part = new Part(id);
            part.StartTrigger = new Trigger()
            {
                Name = Lib.Ui.Evt.Types.WindowOpenFinished.ToString(),
                Param = stepData.Trigger

            };

            // Here the mission condition matches the string property "Id" against
            // stepData.Condition1, unlike the FinishedMissionCondition used by other steps.
            MissionCondition missionCond = new MissionCondition();
            missionCond.PropertyConds.Add(new StringPropertyCondition() { Name = "Id", StrValue = stepData.Condition1 });
            part.Conditions.Add(missionCond);

            // The narrator window sits at the bottom right, shows the "STR_TUT_HERO_RARITY" text
            // with an OK button and tap-to-continue, and closes itself.
            OpenWindowAction openNarratorWin = new OpenWindowAction("TutorialNarratorDown", new NarratorController.Param()
            {
                Type = NarratorController.NaratorType.DOWN_RIGHT,
                Emotion = NarratorController.NaratorEmotion.OOO,
                Text = context.TextManager.GetText("STR_TUT_HERO_RARITY"),
                UseOkButton = true,
                CloseWindow = true,
                TapToContinue = true
            },context, false);
            part.StartActions.Add(openNarratorWin);

            // The step ends on a Click event whose param is the window name
            // "TutorialNarratorDown".
            part.EndTriggers.Add(new Trigger()
            {
                Name = Lib.Ui.Evt.Types.Click.ToString(),
                Param = "TutorialNarratorDown"

            });

            return part;
        }
    }

    public static class Part_MortarHint
    {
        /// <summary>
        /// Works the same as Part_HealerHint, but opens the hint window with "Mortar".
        /// </summary>
        public static Part Create(Lib.Ui.UiContext context, string id, App.Db.TutorialStep stepData)
        {
            Part part = new Part(id);
            part.StartTrigger = new Trigger()
            {
                Name = Lib.Ui.Evt.Types.BattleLoaded.ToString(),
                Param = string.Empty

            };

            FinishedMissionCondition missionCond = new FinishedMissionCondition(context.User, stepData.Condition1);
            HasMinionCondition hasMinionCond = new HasMinionCondition(context.User, stepData.Condition2);
            part.Conditions.Add(missionCond);
            part.Conditions.Add(hasMinionCond);

            PauseGameAction pauseGameAction = new PauseGameAction(true);
            OpenWindowAction openBattleTutWindow = new OpenWindowAction(Ui.RCUiConfig.Window.TutV2Hint, "Mortar", context, true);

            WaitForEventAction waitForTutHint = new WaitForEventAction(Types.WindowClose.ToString(), Ui.RCUiConfig.Window.TutV2Hint);
            waitForTutHint.EvenAction = delegate()
            {
                PauseGameAction unPauseGameAction = new PauseGameAction(false);
                unPauseGameAction.Perform();
            };

            part.StartActions.Add(pauseGameAction);
            part.StartActions.Add(openBattleTutWindow);
            part.StartActions.Add(waitForTutHint);

            part.EndTriggers.Add(new Trigger()
            {
                Name = Lib.Ui.Evt.Types.Click.ToString(),
                Param = "BtnHintOK"

            });

            return part;
        }
    }

    /// <summary>
    /// Asks after a mission whether the player likes the game, and asks a second question only on a
    /// yes answer.
    /// </summary>
    public class Part_RateApp
    {
        /// <summary>
        /// These three strings are the results sent to analytics. YES is also compared against to
        /// decide the next step.
        /// </summary>
        const string YES = "yes";
        const string NO = "no";
        const string CANCEL = "cancel";

        public Part_RateApp()
        {
           
        }

        public static Part Create(Lib.Ui.UiContext context, string id, App.Db.TutorialStep stepData)
        {
            Part part = new Part(id);
            // Starts when the scene named by stepData.Trigger loads, if the mission in Condition1
            // is finished.
            part.StartTrigger = new Trigger()
            {
                Name = Lib.Ui.Evt.Types.SceneLoaded.ToString(),
                Param = stepData.Trigger

            };

            FinishedMissionCondition missionCond = new FinishedMissionCondition(context.User, stepData.Condition1);
            part.Conditions.Add(missionCond);

            // Each way of leaving the confirmation window reports a different result. The OK
            // button reports YES, the Cancel button reports NO, and closing the window any other
            // way reports CANCEL.
            OpenWindowAction openWinAction = new OpenWindowAction("ConfirmationWindow", new ConfirmationController.Param()
            {
                OkAction = delegate { OnLikeGame(context, YES); },
                CancelAction = delegate { OnLikeGame(context, NO); },
                OnCloseAction = delegate { OnLikeGame(context, CANCEL); },
                Text = context.TextManager.GetText("STR_LIKE_GAME_QUESTION"),
                ActionAfterCloseAnim = true
            }, context, true);

            // The confirmation window is opened only when a MissionUnlockFinished event arrives,
            // not as soon as the step starts.
            WaitForEventAction waitForUnlockEvt = new WaitForEventAction(Types.MissionUnlockFinished.ToString(), string.Empty);
            waitForUnlockEvt.EvenAction = delegate()
            {
                openWinAction.Perform();
            };

            // Runs right after the wait is registered. It finds the scene object named "Map" and
            // clears its OpenVersusFlag.
            TAction resetVersusFlag = new TAction();
            resetVersusFlag.PerformAction = delegate()
            {
                App.Map.Map map = GameObject.Find("Map").GetComponent<App.Map.Map>();
                map.OpenVersusFlag = false;
            };

            part.StartActions.Add(waitForUnlockEvt);
            part.StartActions.Add(resetVersusFlag);

            return part;
        }

        /// <summary>
        /// Records the first answer under "like_game". For example, Cancel sends { "like": "no" }.
        /// </summary>
        static void OnLikeGame(Lib.Ui.UiContext context, string result)
        {
           

            Lib.Anal.AnalyticsManager.Instance.Track("like_game", new Dictionary<string, object>()
                {
                    { "like", result }
                });

            // User clicked on YES then he likes the game
            if (result.Equals(YES))
            {
                context.WindowManager.OpenWindow("ConfirmationWindow", new ConfirmationController.Param()
               {
                   OkAction = delegate { OnRateGame(context, YES); },
                   CancelAction = delegate { OnRateGame(context, NO); },
                   OnCloseAction = delegate { OnRateGame(context, CANCEL); },
                   Text = context.TextManager.GetText("STR_RATE_GAME_QUESTION"),
               },
               true, false);
            }

        }

        /// <summary>
        /// Records the rating answer under "rate_game" and opens the store page through
        /// Application.OpenURL only when the answer is YES.
        /// </summary>
        static void OnRateGame(Lib.Ui.UiContext context, string result)
        {
            Lib.Anal.AnalyticsManager.Instance.Track("rate_game", new Dictionary<string, object>()
                {
                    { "rate", result }
                });

            if (result.Equals(YES))
            {
                Application.OpenURL(@"market://details?id=com.example.game");
            }
        }
    }

    public static class Part_Swipe
    {
        /// <summary>
        /// Teaches swiping during a battle. The game is paused, a narrator explains the gesture,
        /// and an animated pointer is shown while buttons and zoom are off until the player swipes
        /// far enough.
        /// </summary>
        public static Part Create(Lib.Ui.UiContext context, string id, App.Db.TutorialStep stepData)
        {
            Part part = new Part(id);
            part.StartTrigger = new Trigger()
            {
                Name = Lib.Ui.Evt.Types.BattleLoaded.ToString(),
                Param = string.Empty

            };

            // Limited to the mission whose "Id" property equals stepData.Condition1.
            MissionCondition missionCond = new MissionCondition();
            missionCond.PropertyConds.Add(new StringPropertyCondition() { Name = "Id", StrValue = stepData.Condition1 });
            part.Conditions.Add(missionCond);

            PauseGameAction pauseGameAction = new PauseGameAction(true);

            // Filled in by swipeAction. The enableButtons end action re-enables the buttons
            // through this same object, so the end action relies on swipeAction having run.
            EnableAllButtons enableAllBtn = null;
            // Runs when the narrator's OK is pressed. It puts a pointer on the scene canvas's top
            // panel, plays its "Swipe" animation and turns all buttons off.
            TAction swipeAction = new TAction();
            swipeAction.PerformAction = delegate()
            {
                GameObject obj = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/Pointer");
                obj.transform.SetParent(Root.Instance.UiManager.Env.SceneCanvas.TopPanel);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;

                // The name "PointerSwipe" lets the destroyPointer end action find this object
                // again with GameObject.Find.
                obj.name = "PointerSwipe";
                Animator anim = obj.GetComponent<Animator>();
                anim.SetTrigger("Swipe");

                enableAllBtn = new EnableAllButtons(false);
                enableAllBtn.Perform();
            };

            // Narrator at the top left with the "STR_TUTORIAL_SWIPE" text, and its OK action
            // starts the pointer.
            OpenWindowAction part1_1 = new OpenWindowAction("TutorialNarrator", new Ui.NarratorController.Param()
            {
                Type = Ui.NarratorController.NaratorType.UP_LEFT,
                Emotion = Ui.NarratorController.NaratorEmotion.NEUTRAL,
                Text = context.TextManager.GetText("STR_TUTORIAL_SWIPE"),
                TapToContinue = true,
                UseOkButton = true,
                CloseWindow = true,
                OkAction = delegate { swipeAction.Perform(); }
            },context, false);

            // Turns off zoom on the current battle so the player can only swipe in this step.
            TAction zoomIsAble = new TAction();
            zoomIsAble.PerformAction = delegate()
            {
                App.Vis.BattleSession BattleSession = GameObject.FindObjectOfType<App.Vis.BattleSession>();
                BattleSession.BattleVisual.Context.BattleEnv.SetCanZoom(false);
            };

            // The start actions run in this order: pause, open the narrator, then turn off zoom.
            part.StartActions.Add(pauseGameAction);
            part.StartActions.Add(part1_1);
            part.StartActions.Add(zoomIsAble);

            // Two end triggers are registered, both BecameVisible events, one for "OrcBoss3" and
            // one for "OrcPortal".
            part.EndTriggers.Add(new Trigger()
            {
                Name = Lib.Ui.Evt.Types.BecameVisible.ToString(),
                Param = "OrcBoss3"
            });

            part.EndTriggers.Add(new Trigger()
            {
                Name = Lib.Ui.Evt.Types.BecameVisible.ToString(),
                Param = "OrcPortal"
            });

            PauseGameAction part1_2 = new PauseGameAction(false);

            TAction zoomIsEnable = new TAction();
            TAction destroyPointer = new TAction();
            TAction enableButtons = new TAction();
            zoomIsEnable.PerformAction = delegate()
            {
                App.Vis.BattleSession BattleSession = GameObject.FindObjectOfType<App.Vis.BattleSession>();
                BattleSession.BattleVisual.Context.BattleEnv.SetCanZoom(true);
            };

            destroyPointer.PerformAction = delegate()
            {
                GameObject.Destroy(GameObject.Find("PointerSwipe"));
            };

            enableButtons.PerformAction = delegate()
            {
                enableAllBtn.SetEnabled(true);
                enableAllBtn.Perform();

                App.Vis.BattleSession BattleSession = GameObject.FindObjectOfType<App.Vis.BattleSession>();
                // After 3.0 seconds on the battle scheduler, this sends ActionFinished with the
                // param "Part4_Swipe", which is the start trigger of Part_Zoom.
                BattleSession.BattleScheduler.Schedule(delegate()
                    {
                        //Send an event end
                        new Lib.Ui.Evt.Event(Lib.Ui.Evt.Types.ActionFinished, "Part4_Swipe").Send();
                    }, 3.0f, false);
            };

            // The end actions run in this order: destroy the pointer, unpause, turn zoom back on,
            // then re-enable buttons and schedule the follow-up event.
            part.EndActions.Add(destroyPointer);
            part.EndActions.Add(part1_2);
            part.EndActions.Add(zoomIsEnable);
            part.EndActions.Add(enableButtons);

            return part;
        }
    }

    public class Part_UpgradeUnit
    {
        public Part_UpgradeUnit()
        {
        }

        /// <summary>
        /// Walks the player through upgrading one unit in stepData.Condition2. The unit's card is
        /// highlighted, the player opens it, and then the unit's upgrade button is highlighted.
        /// </summary>
        public static Part Create(Lib.Ui.UiContext context, string id, App.Db.TutorialStep stepData)
        {
            Part part = new Part(id);
            part.StartTrigger = new Trigger()
            {
                Name = Lib.Ui.Evt.Types.WindowOpenFinished.ToString(),
                Param = stepData.Trigger

            };

            // The step needs three things: the mission in Condition1 is finished, the user has the
            // minion in Condition2, and that hero can level up. Condition2 is also used to build
            // button names, so an id of "X" gives "Btn_X" and "BtnUpgrade_X".
            FinishedMissionCondition missionCond = new FinishedMissionCondition(context.User, stepData.Condition1);
            HasMinionCondition hasUnitCond = new HasMinionCondition(context.User, stepData.Condition2);
            CanLevelUpHeroCondition canLevelUpCond = new CanLevelUpHeroCondition(context.User, stepData.Condition2);
            part.Conditions.Add(missionCond);
            part.Conditions.Add(hasUnitCond);
            part.Conditions.Add(canLevelUpCond);

            // The start action performs this object to turn off every button. The
            // PrebattleAnimFinished handler later sets it to enabled and performs it again to turn
            // them back on.
            EnableAllButtons disableAllBtns = new EnableAllButtons(false);

            // The card highlight targets "Btn_" plus the unit id under "Root" and also passes the
            // unit id.
            HighlightAction highlightAngela = new HighlightAction(
                "Root", "Btn_" + stepData.Condition2, context, true, stepData.Condition2, null, true, true, true, false, false);
            HighlightAction unhighlightAngela = new HighlightAction(
                "Root", "Btn_" + stepData.Condition2, context, false, stepData.Condition2, null, true, true, true, false, false);
            unhighlightAngela.ConnectedAction = highlightAngela;

            HighlightAction highlightUpgrade = new HighlightAction(
                "BtnUpgrade_" + stepData.Condition2, string.Empty, context, true, null, null, true, true, true, false, false);
            HighlightAction unhighlightUpgrade = new HighlightAction(
                "BtnUpgrade_" + stepData.Condition2, string.Empty, context, false, null, null, true, true, true, false, false);
            unhighlightUpgrade.ConnectedAction = highlightUpgrade;

            // Shared between stages. unitCard and cardGlow are set when the card is highlighted,
            // and levelUpGlow is set when the card opens. The removeGlowAction end action reads
            // levelUpGlow.
            GameObject unitCard = null;
            GameObject cardGlow = null;
            GameObject levelUpGlow = null;

            // Once the unit card reports "Open", this stage highlights the upgrade button and puts
            // a level-up glow behind it.
            WaitForEventAction waitForCardOpen = new WaitForEventAction(Types.HeroCardOpenClose.ToString(), "Open");
            waitForCardOpen.EvenAction = delegate()
            {
                highlightUpgrade.Perform();
                levelUpGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialLevelUpGlow");

                // The upgrade button is looked up under the card at
                // "DetailContainer/Bookm1Content/BtnUpgrade_" plus the unit id.
                Transform levelUpTr = unitCard.transform.FindChild("DetailContainer/Bookm1Content/BtnUpgrade_" + stepData.Condition2);
                RectTransform levelUpRect = (RectTransform)levelUpGlow.transform;
                Vector3 scale = levelUpGlow.transform.localScale;
                // The prefab's offsetMin and offsetMax are saved along with its scale and restored
                // after reparenting. This keeps the glow's size relative to the button as the
                // prefab defines it; for example, offsets of (-10,-10) and (10,10) would make it
                // reach 10 units past each edge.
                Vector2 posMin = levelUpRect.offsetMin;
                Vector2 posMax = levelUpRect.offsetMax;

                levelUpRect.SetParent(levelUpTr);
                levelUpRect.SetAsFirstSibling();
                levelUpRect.localScale = scale;
                levelUpRect.offsetMin = posMin;
                levelUpRect.offsetMax = posMax;
            };

            // A click on the unit card clears the card highlight and glow, then starts waiting for
            // the card to open.
            WaitForEventAction waitForAngelaClick = new WaitForEventAction(Types.Click.ToString(), "Btn_" + stepData.Condition2);
            waitForAngelaClick.EvenAction = delegate()
            {
                unhighlightAngela.Perform();
                cardGlow.SetActive(false);
                waitForCardOpen.Perform();
            };

            // This stage begins when the "PrebattleAnimFinished" window-open event arrives. It
            // re-enables buttons, highlights the unit card, starts the click wait, and places a
            // glow centred on the card.
            WaitForEventAction waitForAnimFinished = new WaitForEventAction(Types.WindowOpenFinished.ToString(), "PrebattleAnimFinished");
            waitForAnimFinished.EvenAction = delegate()
            {
                disableAllBtns.SetEnabled(true);
                disableAllBtns.Perform();

                highlightAngela.Perform();
                waitForAngelaClick.Perform();

                unitCard = highlightAngela.componentToHighlight;
                cardGlow = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/TutorialCardGlow");
                Vector3 scale = cardGlow.transform.localScale;
                cardGlow.transform.SetParent(highlightAngela.componentToHighlight.transform);
                cardGlow.transform.SetAsFirstSibling();
                cardGlow.transform.localScale = scale;

                cardGlow.transform.localPosition = Vector3.zero;
            };

            TAction removeGlowAction = new TAction();
            removeGlowAction.PerformAction = delegate()
            {
                levelUpGlow.SetActive(false);
                unhighlightUpgrade.Perform();
            };

            // The wait is registered before the buttons are turned off, so the listener exists by
            // the time the animation event can arrive.
            part.StartActions.Add(waitForAnimFinished);
            part.StartActions.Add(disableAllBtns);

            // The step ends when the upgrade button is clicked, and the end action then hides the
            // level-up glow and removes the upgrade highlight.
            part.EndTriggers.Add(new Trigger()
            {
                Name = Lib.Ui.Evt.Types.Click.ToString(),
                Param = "BtnUpgrade_" + stepData.Condition2
            });

            part.EndActions.Add(removeGlowAction);

            return part;
        }
    }

    public static class Part_Zoom
    {
        /// <summary>
        /// Teaches pinch zoom and is started by the "Part4_Swipe" event that Part_Swipe sends. It
        /// mirrors Part_Swipe but turns off swiping instead of zoom.
        /// </summary>
        public static Part Create(Lib.Ui.UiContext context, string id, App.Db.TutorialStep stepData)
        {
            Part part = new Part(id);
            part.StartTrigger = new Trigger()
            {
                Name = Lib.Ui.Evt.Types.ActionFinished.ToString(),
                Param = "Part4_Swipe"

            };

            MissionCondition missionCond = new MissionCondition();
            missionCond.PropertyConds.Add(new StringPropertyCondition() { Name = "Id", StrValue = stepData.Condition1 });
            part.Conditions.Add(missionCond);

            PauseGameAction pauseGameAction = new PauseGameAction(true);

            // Set by zoomAction and read again by the enableButtons end action.
            EnableAllButtons enableAllBtn = null;
            TAction zoomAction = new TAction();
            zoomAction.PerformAction = delegate()
            {
                GameObject obj = context.ResourceManager.Instantiate("Prefabs/Ui/Tut/Pointer");
                obj.transform.SetParent(Root.Instance.UiManager.Env.SceneCanvas.TopPanel);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;

                // The name "PointerZoom" lets destroyPointer find this object and remove it when
                // the step ends.
                obj.name = "PointerZoom";
                Animator anim = obj.GetComponent<Animator>();
                anim.SetTrigger("Zoom");

                enableAllBtn = new EnableAllButtons(false);
                enableAllBtn.Perform();
            };

            // Narrator at the top left with the "STR_TUTORIAL_ZOOM" text, and its OK action shows
            // the zoom pointer and turns buttons off.
            OpenWindowAction part1_1 = new OpenWindowAction("TutorialNarrator", new Ui.NarratorController.Param()
            {
                Type = Ui.NarratorController.NaratorType.UP_LEFT,
                Emotion = Ui.NarratorController.NaratorEmotion.OOO,
                Text = context.TextManager.GetText("STR_TUTORIAL_ZOOM"),
                TapToContinue = true,
                UseOkButton = true,
                CloseWindow = true,
                OkAction = delegate { zoomAction.Perform(); }
            }, context, false);

            // Swiping is turned off so the player can only zoom in this step.
            TAction SwipeIsNotAble = new TAction();
            SwipeIsNotAble.PerformAction = delegate()
            {
                App.Vis.BattleSession BattleSession = GameObject.FindObjectOfType<App.Vis.BattleSession>();
                BattleSession.BattleVisual.Context.BattleEnv.SetCanSwipe(false);
            };

            part.StartActions.Add(pauseGameAction);
            part.StartActions.Add(part1_1);
            part.StartActions.Add(SwipeIsNotAble);

            // The step ends when a ZoomLimit event with the param "min" arrives.
            part.EndTriggers.Add(new Trigger()
            {
                Name = Lib.Ui.Evt.Types.ZoomLimit.ToString(),
                Param = "min"
            });

            PauseGameAction part1_2 = new PauseGameAction(false);

            TAction destroyPointer = new TAction();
            TAction enableButtons = new TAction();
            TAction enableSwipe = new TAction();

            enableButtons.PerformAction = delegate()
            {
                enableAllBtn.SetEnabled(true);
                enableAllBtn.Perform();
            };

            destroyPointer.PerformAction = delegate()
            {
                GameObject.Destroy(GameObject.Find("PointerZoom"));
            };

            enableSwipe.PerformAction = delegate()
            {
                App.Vis.BattleSession BattleSession = GameObject.FindObjectOfType<App.Vis.BattleSession>();
                BattleSession.BattleVisual.Context.BattleEnv.SetCanSwipe(true);
            };

            // The end actions run in this order: remove the pointer, unpause, re-enable buttons,
            // then turn swiping back on.
            part.EndActions.Add(destroyPointer);
            part.EndActions.Add(part1_2);
            part.EndActions.Add(enableButtons);
            part.EndActions.Add(enableSwipe);

            return part;
        }
    }

    public static class PartV2_ConsumableUse
    {
        /// <summary>
        /// Pauses the battle to show the "Consumable" hint, then resumes once the hint window has
        /// finished closing. The step ends when the mission is won.
        /// </summary>
        public static Part Create(Lib.Ui.UiContext context, string id, App.Db.TutorialStep stepData)
        {
            Part part = new Part(id);
            part.StartTrigger = new Trigger()
            {
                Name = Lib.Ui.Evt.Types.BattleLoaded.ToString(),
                Param = string.Empty

            };

            // Limited to the mission whose "Id" property equals stepData.Condition1.
            MissionCondition missionCond = new MissionCondition();
            missionCond.PropertyConds.Add(new StringPropertyCondition() { Name = "Id", StrValue = stepData.Condition1 });
            part.Conditions.Add(missionCond);

            PauseGameAction pauseGameAction = new PauseGameAction(true);
            PauseGameAction unpauseGameAction = new PauseGameAction(false);
           
            HighlightAction highlightBtn = new HighlightAction("BtnBattleConsumable_0", string.Empty, context, true, null, null, true, false, false, false, true);

            OpenWindowAction openNarratorWin = new OpenWindowAction("TutorialNarratorDown", new NarratorController.Param()
            {
                Emotion = NarratorController.NaratorEmotion.FEAR,
                Text = context.TextManager.GetText("STR_TUTORIAL_CAST_POWER_UP"),
                Type = NarratorController.NaratorType.DOWN_RIGHT
            }, context, false);


            OpenWindowAction openBattleTutWindow = new OpenWindowAction(Ui.RCUiConfig.Window.TutV2Hint, "Consumable", context, true);

            // Waits for the WindowCloseFinisihed event of the TutV2Hint window, not the
            // WindowClose event that the Healer and Mortar hints wait for.
            WaitForEventAction waitForTutHint = new WaitForEventAction(Types.WindowCloseFinisihed.ToString(), Ui.RCUiConfig.Window.TutV2Hint);
            waitForTutHint.EvenAction = delegate()
            {
                unpauseGameAction.Perform();
            };

            // Only these three start actions run: pause, open the hint window, then wait for it to
            // close.
            part.StartActions.Add(pauseGameAction);
            part.StartActions.Add(openBattleTutWindow);
            part.StartActions.Add(waitForTutHint);

            part.EndTriggers.Add(new Trigger()
            {
                Name = Lib.Ui.Evt.Types.MissionWon.ToString(),
                Param = string.Empty
            });
            // The same unpause action is performed again when MissionWon ends the step.
            part.EndActions.Add(unpauseGameAction);

            return part;
        }
    }
}
