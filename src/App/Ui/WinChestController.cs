/*
 * Runs the post-battle chest window. Init loads the chest prefab, builds one card per unit drop,
 * sorts the cards by rarity and queues the resource panels. Chest taps and chest animation events
 * reveal the cards one at a time. Each card reports a finished reveal through event index 1, and
 * when the count reaches the number of cards the resource panels animate in and OK becomes able to
 * leave. OK then sends the player on to the next tutorial mission, an asset download, the level-up
 * window or the map, depending on the battle mode and state. Reveal progress lives in
 * currentRewardIndex, cardRevealedCounter and the flags below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Battle;
using App.Db;
using App.Tut;
using App.Ui.Data;
using Lib.Ui;
using UnityEngine;
using UnityEngine.Events;

namespace App.Ui
{
    public class WinChestController : WindowController
    {
        public class ChestParams
        {
            public App.Vis.BattleVisual.BattleResult BattleResult;
            public List<string> OwnedUnits;
            public bool IsPvpLeague;
        }

        [SerializeField]
        private GameObject itemCardRes;

        [SerializeField]
        private GameObject unitCardRes;

        [SerializeField]
        private UnitXpBarController playerXpBarController;

        [SerializeField]
        private RectTransform cardAnimStartPos;

        [SerializeField]
        private AnimationHelpController pvpLeagueAnimHelpCntr;

        /// <summary>
        /// Not read by any code shown here.
        /// </summary>
        private const float WAIT_FOR_HINT = 3;

        private AnimationHelpController chestAnimHelpCntr;

        private WinChestView winChestView;

        private List<ChestCardController> rewardItems = new List<ChestCardController>();

        private List<GameObject> resourceItems = new List<GameObject>();

        /// <summary>
        /// Pause between resource panels; an early OK tap sets it to 0 to rush the remaining
        /// panels.
        /// </summary>
        private float resourceAnimWaitDuration = 0.2f;

        private GameObject chestRes;

        private GameObject chestGO;

        /// <summary>
        /// Level shown at the start of the XP bar, rebuilt in SetXpBar; it stays 0 when no bar is
        /// set up, which disables CheckIfLevelUp.
        /// </summary>
        private int tmpPlayerLevel;

        /// <summary>
        /// Set by the first chest tap or by chest event 3; afterwards taps reveal cards instead of
        /// opening.
        /// </summary>
        private bool chestOpenedFlag;

        private bool isResourcesAnimRunning;

        private int currentRewardIndex;

        private ChestData chestData;

        private ChestParams chestParams;

        private int cardRevealedCounter;

        private bool chestPrefabLoaded;

        /// <summary>
        /// Becomes true only after every resource panel has appeared; until then OK only speeds
        /// things up.
        /// </summary>
        private bool canContinue;

        public override void Init(object param)
        {
            DestroyOnSceneLoad = false;
            winChestView = View as WinChestView;
            chestParams = param as ChestParams;
            // SetProfile must run after this line and chestParams because it reads both.
            chestData = Root.Instance.PersistentData.PopData(RCUiConfig.DataKey.ChestData) as ChestData;
            SetProfile();
            // The load runs as a coroutine, so the chest object may not exist yet; ShowChest waits
            // on chestPrefabLoaded for that reason.
            StartCoroutine(LoadChest(chestData.ChestId));
            winChestView.Initialize();

            if(chestParams.IsPvpLeague)
            {
                var arenaId = Root.Instance.DataSaver.GetString(RCUiConfig.DataKey.LastPlayedArenaId);
                // Uses league index 0 when there is no index table or no entry for the last played
                // arena.
                var leagueIndex = Context.User.LeagueIndexes == null || !Context.User.LeagueIndexes.ContainsKey(arenaId) ? 0 : Context.User.LeagueIndexes[arenaId];
                var leagueDef = Root.Instance.Session.Data.Leagues[arenaId][leagueIndex];
                winChestView.SetSubTitle(Context.TextManager.GetText("STR_ARENA_TIER_UP_TITLE", "leagueName", TextUtils.GetLeagueName(leagueDef.League, Context)));
                winChestView.SetLeagueIcon(leagueDef.League);
                // In league mode the chest stays hidden until the league animation ends and
                // ShowChest shows it.
                winChestView.BtnChest.gameObject.SetActive(false);
                pvpLeagueAnimHelpCntr.OnAnimEnd = OnPvpLeagueAnimEnd;
            }

            // Only drop ids found in the unit data get a card; others are logged and skipped, and
            // their counts are not shown anywhere.
            foreach (var pair in chestData.Drops)
            {
                if (Context.User.Data.Units.ContainsKey(pair.Key))
                {
                    var unit = Context.User.Data.Units[pair.Key];
                    var unitCardRes = Instantiate(this.unitCardRes);
                    // A unit counts as new when it was missing from the owned list passed in,
                    // which was captured before the rewards were applied.
                    var isNewCard = !chestParams.OwnedUnits.Contains(pair.Key);
                    var card = unitCardRes.GetComponent<UnitChestCardController>();
                    card.InjectUiContext(Context);
                    card.StartAnimPos = cardAnimStartPos;
                    card.Init(pair.Key, pair.Value, ChestCardController.CardType.UNIT, isNewCard, OnCardRevealedFinished);

                    var cardInfo = Context.User.Cards[pair.Key];
                    BaseCardContentLoader.FillCard(cardInfo, card.CardCntr);
                    // For example, a drop of 3 shows "3x".
                    card.CardCntr.View.CardCounter.text = pair.Value + "x";
                    // Cards start hidden; PlayShowAnim in ShowRewards brings them in one by one.
                    card.Hide();

                    rewardItems.Add(card);
                    winChestView.AddChestItem(unitCardRes);
                }
                else
                    Dbg.Log.Error("Wrong Item ID: " + pair.Key);
            }

            SortUnitsByRarity();

            winChestView.SetResourcesReward(chestData.SC, chestData.HC, chestData.UserXp, chestData.Trophies);

            // Panels are revealed in this order, coins, gems, trophies and XP, and only for
            // amounts above zero.
            if (chestData.SC > 0)
                resourceItems.Add(winChestView.PnlCoins);
            if (chestData.HC > 0)
                resourceItems.Add(winChestView.PnlGems);
            if (chestData.Trophies > 0)
                resourceItems.Add(winChestView.PnlTrophy);
            if (chestData.UserXp > 0)
                resourceItems.Add(winChestView.PnlXP);

            winChestView.BtnChest.onClick.AddListener(() => OnChestClick());

            winChestView.BtnOK.onClick.AddListener(() => OnOkClick());
        }

        /// <summary>
        /// Before canContinue is set, a tap only zeroes the waits and returns. Both the local pause
        /// and WaitCoroutine's shared duration are zeroed, so the remaining panels appear without
        /// delay.
        /// </summary>
        private void OnOkClick()
        {
            if (!canContinue)
            {
                resourceAnimWaitDuration = 0;
                WaitCoroutine.WaitDuration = 0f;
                return;
            }

            var tut = Root.Instance.UiManager.Tutorial.FlowV2;
            winChestView.BtnOK.gameObject.SetActive(false);

            rewardItems.ForEach(x =>
            {
                if (x as UnitChestCardController != null)
                    (x as UnitChestCardController).CardCntr.View.CardShineGo.SetActive(false);
            });

            // Without a battle result the window just closes.
            if (chestParams.BattleResult != null)
            {
                if (chestParams.BattleResult.Mode == BattleModes.Pve)
                {
                    // PvE order: the next tutorial mission comes first, then a pending asset
                    // download in the FlowV3 experiment, then the map unless the level-up window
                    // opens instead.
                    if (tut.CanStartNextTutMission())
                        tut.StartFlow(false);
                    else
                    {
                        var loadParam = new LoadSceneParam();

                        if (Root.Instance.Experimentation.Passes("FlowV3")
                            && Root.Instance.Res.ABundles.GetAssetBundlesForUpdate(new App.Res.Ab.DownloadGroupResolver(Root.Instance.Session, Root.Instance.Res.ABundles)).Count > 0)
                        {
                            loadParam.UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.FadeInFadeOut);
                            loadParam.OnFinished = () => Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
                            Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.DownloadAssets, loadParam);
                        }
                        else if (!CheckIfLevelUp())
                        {
                            loadParam.UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.LoadingTransparent);
                            loadParam.OnFinished = () => Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
                            loadParam.MainFrameSection = "Battle";
                            Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, loadParam);
                        }
                    }
                }
                else
                {
                    if (!CheckIfLevelUp())
                    {
                        var loadParam = new LoadSceneParam();
                        loadParam.UsedTransition = new LoadSceneParam.Transition(RCUiConfig.Transition.LoadingTransparent);
                        loadParam.OnFinished = () => Root.Instance.UiManager.WindowManager.CloseWindow(Name, false);
                        loadParam.MainFrameSection = "Battle";
                        // Non-PvE results reopen the arena window for the arena that was just
                        // played.
                        loadParam.OpenWindow = new LoadSceneParam.WindowToOpen()
                        {
                            Name = RCUiConfig.Window.ArenaWindow,
                            Param = new ArenaContentController.ArenaContentControllerParams() { Arena = chestParams.BattleResult.ArenaId },
                            AddBg = true
                        };
                        Root.Instance.UiManager.LoadScene(RCUiConfig.Scene.Map, loadParam);
                    }
                }
            }
            else
                Context.WindowManager.CloseWindow(Name, false);
        }

        /// <summary>
        /// The first tap plays the opening animation; every later tap shows the next card. The
        /// sound plays either way.
        /// </summary>
        private void OnChestClick()
        {
            if (!chestOpenedFlag)
            {
                winChestView.PlayChestOpen();
                chestOpenedFlag = true;
            }
            else
            {
                ShowRewards();
            }

            Context.SoundManager.PlaySfx("ChestOpen");
        }

        private void OnPvpLeagueAnimEnd()
        {
            StartCoroutine(ShowChest());
        }

        /// <summary>
        /// Animation event indexes from the chest prefab: 0 impact sound, 1 first reveal when the
        /// chest button is interactable, 2 bump sound, 3 marks the chest open so taps show cards.
        /// </summary>
        private void OnChestEvent(int index)
        {
            if (index == 0)
            {
                Context.SoundManager.PlaySfx("ChestImpact");
            }
            else if (index == 1)
            {
                if (winChestView.BtnChest.interactable)
                    ShowRewards();
            }
            else if (index == 2)
            {
                Context.SoundManager.PlaySfx("ChestBump");
            }
            else if (index == 3)
            {
                chestOpenedFlag = true;
            }
        }

        private void ShowRewards()
        {
            // With no unit cards this counts one finished reveal. Then 1 >= 0 starts the resources
            // at once, and the running flag stops later taps from starting them again.
            if (rewardItems.Count == 0) // No unit reward
                OnCardRevealedFinished(1);

            if (currentRewardIndex < rewardItems.Count)
            {
                // New cards keep the hint hidden until OnNewCardDrop shows it after the drop.
                if (rewardItems[currentRewardIndex].IsNewCard)
                    winChestView.ShowTapHint(false);
                else
                    winChestView.ShowTapHint(!(currentRewardIndex == rewardItems.Count));

                rewardItems[currentRewardIndex].PlayShowAnim(0f, OnNewCardDrop);
                // For example, with 3 cards the first call shows card 0 and sets the remaining
                // count to 2.
                currentRewardIndex++;
                winChestView.SetRemainingCards(rewardItems.Count - currentRewardIndex);
            }
        }

        private IEnumerator ShowResources()
        {
            // Set before anything else so further finished events do not start a second run.
            isResourcesAnimRunning = true;
            // OK appears while panels are still animating so a tap can rush them.
            winChestView.ShowOkBtn(true);
            for (int i = 0; i < resourceItems.Count; i++)
            {
                resourceItems[i].SetActive(true);
                resourceItems[i].GetComponent<Animator>().SetTrigger("Bump");

                // The XP panel is matched by its object name, so renaming it stops the XP bar from
                // animating.
                if (resourceItems[i].name.Equals("PnlXP"))
                {
                    Invoke("StartXpBarAnimation", 0);
                }

                yield return StartCoroutine(WaitCoroutine.Start(resourceAnimWaitDuration));
            }
            canContinue = true;
        }

        /// <summary>
        /// Only event index 1 counts; index 0 from the same helpers is the turn-over event.
        /// </summary>
        private void OnCardRevealedFinished(int index)
        {
            if (index == 1)
            {
                cardRevealedCounter++;

                if (!isResourcesAnimRunning && cardRevealedCounter >= rewardItems.Count)
                    StartCoroutine(ShowResources());
            }
        }

        private void OnNewCardDrop(int index)
        {
            if (cardRevealedCounter < rewardItems.Count)
                winChestView.ShowTapHint(true);
        }

        private IEnumerator LoadChest(string chestId)
        {
            // Runs on Root.Instance instead of this component; the callback receives the loaded
            // prefab.
            yield return Root.Instance.StartCoroutine(Context.ResourceManager.LoadPrefab("Prefabs/Battle/Other/RewardChest_" + chestId, OnChestPrefabLoaded));
        }

        private IEnumerator ShowChest()
        {
            while (!chestPrefabLoaded)
                yield return 0;

            chestGO.SetActive(true);
            winChestView.BtnChest.gameObject.SetActive(true);
        }

        private void OnChestPrefabLoaded(GameObject obj)
        {
            chestRes = obj;
            chestPrefabLoaded = true;
            chestGO = Instantiate(chestRes);
            chestAnimHelpCntr = chestGO.GetComponent<AnimationHelpController>();
            // Assigning with "=" replaces any earlier handler on the chest helper.
            chestAnimHelpCntr.OnEventWithIndex = OnChestEvent;
            winChestView.AddChest(chestGO);

            if(chestParams.IsPvpLeague)
                chestGO.SetActive(false);
        }

        private void SetProfile()
        {
            // The XP bar and the photo are set up only after a battle with XP earned and a
            // finished tutorial; otherwise the profile is hidden.
            if (chestParams.BattleResult != null && chestData.UserXp > 0 && Root.Instance.UiManager.Tutorial.FlowV2.IsTutV2Finished())
            {
                SetXpBar();

                if (Context.User.Customization.ProfilePhotoUrl != null)
                    StartCoroutine(LoadProfilePhoto());
            }
            else
            {
                winChestView.HideProfile();
            }
        }

        /// <summary>
        /// A non-zero tmpPlayerLevel that differs from the current level means the reward crossed a
        /// level. BattleResult must be non-null here, which OnOkClick checks first.
        /// </summary>
        private bool CheckIfLevelUp()
        {
            if (tmpPlayerLevel > 0 && tmpPlayerLevel != Context.User.Level)
            {
                var openAfter = SummonerLevelUpController.OpenAfter.PVE;

                if (chestParams.BattleResult.Mode == BattleModes.Pvp)
                    openAfter = SummonerLevelUpController.OpenAfter.PVP;

                Context.WindowManager.OpenWindow(RCUiConfig.Window.NewSummonerLevelUpWindow, openAfter);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks back from the current level to the level before the reward. For example, with 150
        /// XP earned, 50 current XP and level 5, leftOver starts at 100. The loop drops to level 4,
        /// subtracts UserLevels[3].XPNeeded (say 200) to reach -100, then exits, and the bar starts
        /// at level 4 with 100. Level 1 is the floor; at level 1 the loop keeps subtracting the
        /// first entry.
        /// </summary>
        private void SetXpBar()
        {
            playerXpBarController.InjectUiContext(Context);
            var xpEarned = chestData.UserXp;
            tmpPlayerLevel = Context.User.Level;

            if (tmpPlayerLevel < Context.User.Data.Globals.MaxSummonerLevel)
            {
                var leftOver = xpEarned;
                leftOver -= Context.User.CurrentXp;
                while (leftOver > 0)
                {
                    if (tmpPlayerLevel - 1 >= 1)
                        tmpPlayerLevel--;

                    leftOver -= Context.User.Data.UserLevels[tmpPlayerLevel - 1].XPNeeded;
                }

                leftOver = Mathf.Abs(leftOver);
                winChestView.SetLevel(Context.TextManager.GetText("STR_LEVEL") + " " + tmpPlayerLevel);
                playerXpBarController.Init(leftOver, xpEarned, tmpPlayerLevel);

                // Always true here, because SetProfile only calls this method when UserXp is above
                // zero.
                if (xpEarned > 0)
                {
                    playerXpBarController.OnLevelUp = OnLevelUp;
                    playerXpBarController.OnFinished = OnXpBarFinished;
                }
            }
            else
            {
                playerXpBarController.SetFullBar();
                winChestView.SetLevel(Context.TextManager.GetText("STR_LEVEL") + " " + Context.User.Data.Globals.MaxSummonerLevel);
            }
        }

        private void StartXpBarAnimation()
        {
            playerXpBarController.StartAnimation();
        }

        private void OnLevelUp(int level)
        {
            winChestView.SetLevel(Context.TextManager.GetText("STR_LEVEL") + " " + level);
        }

        private void OnXpBarFinished()
        {
        }

        /// <summary>
        /// Sorts by ascending rarity index, then matches sibling order so the on-screen order
        /// equals the reveal order. List.Sort is not stable, so cards of equal rarity may swap
        /// places.
        /// </summary>
        private void SortUnitsByRarity()
        {
            rewardItems.Sort((x, y) =>
            {
                var rarity1 = UiHelper.RarityIndex(Context.User.Data.Units[x.Id].Rarity);
                var rarity2 = UiHelper.RarityIndex(Context.User.Data.Units[y.Id].Rarity);

                if (rarity1 > rarity2)
                    return 1;
                if (rarity1 == rarity2)
                    return 0;

                return -1;
            }
            );

            for (var i = 0; i < rewardItems.Count; i++)
            {
                rewardItems[i].transform.SetSiblingIndex(i);
            }
        }

        private IEnumerator LoadProfilePhoto()
        {
            // The sprite is cached on the customization data, so the photo is downloaded at most
            // once while it stays set. The pivot is the bottom-left corner and the sprite covers
            // the whole texture.
            if (Context.User.Customization.ProfilePhoto == null)
            {
                WWW www = new WWW(Context.User.Customization.ProfilePhotoUrl);
                yield return www;
                Context.User.Customization.ProfilePhoto = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
            }

            winChestView.SetPlayerPhoto(Context.User.Customization.ProfilePhoto);
        }
    }
}
