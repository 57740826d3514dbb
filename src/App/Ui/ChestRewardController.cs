/*
 * Runs the chest reward window. Init builds the reward list, spawns a chest prefab under
 * chestContainer and wires the chest button, and every tap then goes through TryOpenChest. A tap
 * opens the chest for the next reward, and that reward is released when the Chest calls back
 * ReleaseCard. Once all rewards are out, one tap shows the card grid and the tap after that runs
 * OnLastClick. While the chest or the card releaser is playing, a tap only speeds up the current
 * release. The field counter is the shared cursor into rewardData that these steps advance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Res.Ab;
using App.Tut;
using App.Vis;
using App.Ui.Data;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using Lib.Vis;

namespace App.Ui {
    public class ChestRewardController : WindowController {
        
        [SerializeField]
        private Transform chestContainer;
        [SerializeField]
        private CardReleaser cardReleaser;
        [SerializeField]
        private CardGrid cardGrid;
        [SerializeField]
        private CButton chestButton;
        
        private ChestRewardView view;
        
        private List<ChestRewardData> rewardData;
        /// <summary>
        /// Index of the next reward to release. It runs from 0 to rewardData.Count, and only
        /// ReleaseCard advances it.
        /// </summary>
        private int counter;
        private Chest chest;
        private ChestData chestData;
        private ChestParams chestParams;
        /// <summary>
        /// Holds the running lerp while ScaleDown shrinks the chest and is cleared afterwards.
        /// ScaleUp polls it so the reset to full size never lands mid-shrink.
        /// </summary>
        private Coroutine scaleDownCoroutine;

        protected override void Awake() {
            base.Awake();
            view = GetComponent<ChestRewardView>();
            view.CloseFinished += OnCloseFinished;
            view.OpenStart += OnOpenStarted;
            // Set false so the window is not torn down by the scene loads that OnLastClick starts.
            // Those loads close it in their OnFinished callbacks.
            DestroyOnSceneLoad = false;
        }

        public override void Init(object param) {
            chestParams = param as ChestParams;
            counter = 0;
            // Chest data comes from persistent data under the ChestData key. With none, the else
            // branch falls back to a fixed sample list and the supermagical chest.
            chestData = Root.Instance.PersistentData.PopData(RCUiConfig.DataKey.ChestData) as ChestData;
            if (chestData != null) {
                rewardData = ChestRewardDataConverter.Convert(chestData, chestParams);
                chest = CreateChest(chestData.ChestVisual, chestContainer);
            } else {
                rewardData = ChestRewardDataConverter.Convert();
                chest = CreateChest("supermagical", chestContainer);
            }

            chest.ChestButton = chestButton;
            cardReleaser.SetVisible(false, 0);
            // The shown count excludes the reward the next tap will reveal. With 4 rewards the
            // count reads 3 at start, still 3 after the first release, then 2, 1 and 0.
            chest.SetCardsLeft(CardsLeftToRelease() - 1);
            chest.SetCardReleaseAction(ReleaseCard);
            chest.SetChestButtonAction(TryOpenChest);
            chestButton.OnPointerDownAction += OnChestPointerDown;
            chestButton.OnPointerUpAction += OnChestPointerUp;
            // The impact sound plays half a second after Init.
            StartCoroutine(ChestRewardSfx.PlayChestImpact(0.5f));
        }

        private void ReleaseCard() {
            // The guard makes extra release callbacks after the last reward do nothing.
            if (counter < rewardData.Count) {
                cardReleaser.Release(rewardData[counter]);
                ++counter;
                chest.SetCardsLeft(CardsLeftToRelease());
            }
        }

        /// <summary>
        /// This is the single tap handler. It is either a speed-up, the next chest opening, showing
        /// the grid, or ending the window, in that order of checks.
        /// </summary>
        private void TryOpenChest() {
            if (!ReleasingInProgress()) {
                if (HasCardToRelease()) {
                    // Resource rewards are not CardData, so the cast yields null and the chest
                    // opens with an empty rarity.
                    var cardData = CurrentRewardData() as CardData;
                    // The card revealed last moves to the grid before the chest opens for the next
                    // one.
                    cardReleaser.PlaceCurrentCardToGrid();
                    cardReleaser.SetVisible(false, 0);
                    chest.Open(cardData == null ? string.Empty : cardData.Rarity);
                    StartCoroutine(ChestRewardSfx.PlayChestOpen(0));
                } else if(!cardGrid.CardsInGridShown) {
                    if (!cardGrid.CardsInGridShowingInProgress) {
                        cardReleaser.PlaceCurrentCardToGrid();
                        cardReleaser.ToggleInfoPanelVisibility(false);
                        StartCoroutine(cardGrid.ShowCards());
                    }
                } else {
                    // The grid is already fully shown, so this tap leaves the window.
                    OnLastClick();
                }
            } else {
                SpeedUpCurrentReleasing();
            }
        }

        public override void Reset() {
        }

        private void SpeedUpCurrentReleasing() {
            cardReleaser.SpeedUp();
        }

        private bool ReleasingInProgress() {
            return chest.Playing || cardReleaser.Playing;
        }

        private bool HasCardToRelease() {
            return counter < rewardData.Count;
        }

        private ChestRewardData CurrentRewardData() {
            return rewardData[counter];
        }

        private void AcquireHud() {
            var mainFrame = Root.Instance.UiManager.GetController<MainFrameController>();
            if (mainFrame != null) {
                var sortingOrder = Root.Instance.UiManager.WindowManager.GetLastWindowCanvasOrder();
                var hud = mainFrame.Hud<MainHudController>();
                hud.HudView.SetSortingOrder(sortingOrder + 100);
            }
        }

        private void ReleaseHud() {
            var mainFrame = Root.Instance.UiManager.GetController<MainFrameController>();
            if (mainFrame != null) {
                var hud = mainFrame.Hud<MainHudController>();
                hud.HudView.SetSortingOrder(-1);
            }
        }

        private void OnOpenStarted(Window window) {
        }

        private void OnCloseFinished(Window window) {
        }

        private int CardsLeftToRelease() {
            // For example, 5 rewards with counter at 2 leaves 3.
            return rewardData.Count - counter;
        }

        private Chest CreateChest(string chestId, Transform chestContainer)
        {
            // For example, chestId "supermagical" loads RewardChest_supermagical. If that resource
            // is missing, the wooden chest is used instead.
            var chestName = "RewardChest_" + chestId;
            var chestObj = Root.Instance.UiManager.Resources.GetGameObjectRes(chestName);
            if (chestObj == null)
            {
                chestName = "RewardChest_wooden";
                chestObj = Root.Instance.UiManager.Resources.GetGameObjectRes(chestName);
            }

            GameObject instance = Root.Instance.Res.Instantiate(chestObj, false, null);
            // The instance is placed at the container's origin with unit scale, and its Chest
            // component is returned.
            instance.transform.SetParent(chestContainer);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            
            return instance.GetComponent<Chest>();
        }

        /// <summary>
        /// After a battle the order is tutorial, then asset download, then level-up, then the map;
        /// the first that applies ends the flow. A PvP battle on another arena than the map's skips
        /// the first two. Without a battle the window just closes.
        /// </summary>
        public void OnLastClick(bool goToNextMission = true) {
            
            var flow = Root.Instance.UiManager.Tutorial.FlowV2;
            
            if (chestParams.BattleResult != null) {
                if (IsCalledFromMapBattle()) {
                    
                    if (flow.CanStartNextTutMission()) {
                        flow.StartFlow(false);
                        return;
                    }
                    
                    // CheckAB runs first, so the bundle query only happens after winning the
                    // battle set as AssetBundlesCheck.
                    if (CheckAB() && IsAnyABForDownLoad()) {
                        GoToABDownload();
                        return;
                    }
                    
                    // When a level-up window opens, that window takes over and the map load is
                    // skipped.
                    if (!IsPlayerLevelUp(goToNextMission)) {
                         GoToMap();
                    }
                } else if (!IsPlayerLevelUp(goToNextMission)) {
                    GoToMap();
                }
            }   else
            {
                // OnWindowClose is optional. The window closes either way.
                if (chestParams.OnWindowClose != null) {
                    chestParams.OnWindowClose();
                }
                Context.WindowManager.CloseWindow(Name, false);   
            }
        }

        private static bool IsAnyABForDownLoad() {
            // Asks for the bundles that need updating for this session's download groups. Any
            // count above zero routes to the download scene.
            var abDataForUpdate = Root.Instance.Res.ABundles.GetAssetBundlesForUpdate(new DownloadGroupResolver(Root.Instance.Session, Root.Instance.Res.ABundles));
            return abDataForUpdate.Count > 0;
        }

        private void GoToMap()
        {
            // Loads the map scene behind a transparent loading transition with the Battle section
            // selected, and closes this window when the load finishes.
            LoadSceneParam param = new LoadSceneParam();
            param.UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.LoadingTransparent);
            param.OnFinished = () =>
            {
                Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
            };
            param.MainFrameSection = "Battle";
            Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, param);
        }		
        
        private void GoToCRArena()
        {
            LoadSceneParam param = new LoadSceneParam();
            param.UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.LoadingTransparent);
            param.OnFinished = () =>
            {
                Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
            };
            param.MainFrameSection = "CRArena";
        }
        
        private void GoToABDownload() {
            LoadSceneParam param = new LoadSceneParam();
            // The download scene uses a fade transition and closes this window once the load
            // finishes.
            param.UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.FadeInFadeOut);
            param.OnFinished = () => {
                Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
            };

            Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.DownloadAssets, param);
        }

        private bool IsCalledFromMapBattle()
        {
            // Any mode other than PvP counts as a map battle, and so does a PvP battle fought on
            // the user's MapArena.
            return (chestParams.BattleResult.Mode != Battle.BattleModes.Pvp || chestParams.BattleResult.ArenaId == Root.Instance.Session.User.Data.Globals.MapArena);
        }

        private bool CheckAB()
        {
            // True only for a won battle whose id equals the AssetBundlesCheck global.
            return chestParams.BattleResult.Status == BattleVisual.BattleResult.ResultStatus.Won && chestParams.BattleResult.BattleId.Equals(Context.User.Data.Globals.AssetBundlesCheck);
        }
        
        private bool IsPlayerLevelUp(bool goToNextMission)
        {
            // The level stored in the params is compared with the current level. A higher current
            // level counts as a level-up.
            if (Context.User.Level > chestParams.UserStatusData.PlayerLevel)
            {
                SummonerLevelUpController.OpenAfter openAfter = SummonerLevelUpController.OpenAfter.PVE;

                // The window opens with PVP only for the first arena when goToNextMission is set.
                // Otherwise it opens with PVE.
                if (chestParams.BattleResult.ArenaId == App.Map.Arena.FIRST_ARENA && goToNextMission)
                    openAfter = SummonerLevelUpController.OpenAfter.PVP;
                
                Context.WindowManager.OpenWindow(RCUiConfig.Window.NewSummonerLevelUpWindow, openAfter, true, false,false);  
                
                return true;
            }

            return false;
        }

        public void OnChestPointerDown() {
            // The chest shrinks only when a tap would open it. When it is busy or empty, it does
            // not react to a press.
            if (HasCardToRelease() && !ReleasingInProgress()) {
                StartCoroutine(ScaleDown(0.9f, 0.1f));
            }
        }
	    
        public void OnChestPointerUp() {
            // The pointer always resets the chest size on release, even when no shrink ran.
            StartCoroutine(ScaleUp());
        }
	    
        private IEnumerator ScaleUp() {
            // Waits frame by frame for a running shrink to end before snapping back to full size.
            while (scaleDownCoroutine != null) {
                yield return 0;
            }
            chestContainer.localScale = Vector3.one;
        }
	    
        private IEnumerator ScaleDown(float scaleCoef, float duration) {
            var startScale = chestContainer.localScale.x;
            // For example, from scale 1 with coefficient 0.9 the chest goes to 0.9 over 0.1
            // seconds. The z scale stays at 1.
            var dstScale = startScale * scaleCoef;
		
            scaleDownCoroutine = StartCoroutine(Utils.LerpWithEase(startScale, dstScale, duration, 
                scale => {
                    chestContainer.localScale = new Vector3(scale, scale, 1);
                }, null, null));
            yield return scaleDownCoroutine;
            scaleDownCoroutine = null;
        }

        public class ChestParams {
            public BattleVisual.BattleResult BattleResult;
            public UserStatusData UserStatusData;
            public Action OnWindowClose;
        }
    }
}
