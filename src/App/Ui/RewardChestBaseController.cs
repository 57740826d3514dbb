/*
 * Runs the chest-opening reward window. Init pops the chest data, loads the chest prefab
 * asynchronously and wires the chest button. The first tap plays the open animation, and later
 * taps or chest animation events reveal cards one at a time through ShowRewards. Each
 * card-revealed callback raises a counter. When it reaches the number of cards, ShowResources
 * bumps each resource panel in turn, may offer the ad panel, and enables continue. ShowChest must
 * wait for chestPrefabLoaded, because chestGO exists only after the load callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
    public class RewardChestBaseController : Lib.Ui.WindowController
    {
        [SerializeField] private WinChestWatchAd chestWatchAdCntr;
        [SerializeField] protected RectTransform cardAnimStartPos;

        protected bool isResourcesAnimRunning = false;
        protected int currentRewardIndex = 0;
        protected List<ChestCardController> rewardItems = new List<ChestCardController>();
        protected List<GameObject> resourceItems = new List<GameObject>();
        protected GameObject chestGO = null;
        protected GameObject chestRes = null;
        protected bool canContinue = false;
        protected int cardRevealedCounter = 0;
        protected AnimationHelpController chestAnimHelpCntr;
        protected bool chestPrefabLoaded = false;
        protected bool chestOpenedFlag = false;
        protected float resourceAnimWaitDuration = 0.2f;

        public Data.ChestData ChestData { get; private set; }
        public RewardChestBaseView RewardChestView { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            RewardChestView = GetComponent<RewardChestBaseView>();
        }

        public override void Init(object param)
        {
            // The as cast gives null for any other type, and Init then reads ChestId from it, so a
            // ChestData must be stored under this key.
            ChestData = Root.Instance.PersistentData.PopData(RCUiConfig.DataKey.ChestData) as Data.ChestData;
            if (chestWatchAdCntr != null)
            {
                chestWatchAdCntr.InjectUiContext(Context);
                // The ad panel starts hidden, and ShowResources reactivates it only when every
                // offer condition holds.
                chestWatchAdCntr.gameObject.SetActive(false);
            }

            StartCoroutine(LoadChest(ChestData.ChestId));

            if (RewardChestView.BtnChest != null)
            {
                RewardChestView.BtnChest.onClick.AddListener(() => { OnChestClick(); });
            }
        }

        protected void ShowRewards()
        {
            // With no cards, this raises the counter to 1, which is at least 0, so resources show
            // at once and the branch below is skipped because 0 < 0 fails.
            if (rewardItems.Count == 0)
            {
                OnCardRevealedFinished(1);
            }

            if (currentRewardIndex < rewardItems.Count)
            {
                if (rewardItems[currentRewardIndex].IsNewCard)
                {
                    RewardChestView.ShowTapHint(false);
                }
                else
                {
                    // Here currentRewardIndex is below Count, so this always shows the hint.
                    RewardChestView.ShowTapHint(!(currentRewardIndex == rewardItems.Count));
                }

                rewardItems[currentRewardIndex].PlayShowAnim(0f, OnNewCardDrop);
                // With 3 cards, after the first reveal the index is 1 and the badge shows 2.
                currentRewardIndex++;
                RewardChestView.SetRemainingCards(rewardItems.Count - currentRewardIndex);
            }
        }

        protected IEnumerator ShowResources()
        {
            isResourcesAnimRunning = true;
            RewardChestView.ShowTapHint(false);
            for (int i = 0; i < resourceItems.Count; i++)
            {
                resourceItems[i].SetActive(true);
                resourceItems[i].GetComponent<Animator>().SetTrigger("Bump");

                if (resourceItems[i].name.Equals("PnlXP"))
                {
                    // Invoke looks up a method by this name on this component.
                    Invoke("StartXpBarAnimation", 0f);
                }

                // Each panel waits resourceAnimWaitDuration, so four panels take about 0.8 s.
                yield return StartCoroutine(WaitCoroutine.Start(resourceAnimWaitDuration));
            }

            // The ad offer needs coins above zero, a ready ad, a doublable reward, the enabling
            // mission finished and an assigned ad controller. When shown, it hides the chest.
            if (ChestData.SC > 0 && Root.Instance.AdController.IsReady()
                && Context.User.DoublableReward != null
                && Context.User.IsMissionFinished(Context.User.Data.Globals.VideoAdsEnabler)
                && chestWatchAdCntr != null)
            {
                chestWatchAdCntr.gameObject.SetActive(true);
                RewardChestView.ShowAdPanel();
                chestGO.SetActive(false);
            }
            RewardChestView.ShowContinueBtn(true);
            // Set last, so continuing is possible only after every resource panel has appeared.
            canContinue = true;
        }

        protected void OnCardRevealedFinished(int index)
        {
            // Only index 1 counts as a revealed card. The running flag stops a second
            // ShowResources when extra reveal events arrive.
            if (index == 1)
            {
                cardRevealedCounter++;
                if (!isResourcesAnimRunning && cardRevealedCounter >= rewardItems.Count)
                {
                    StartCoroutine(ShowResources());
                }
            }
        }

        protected void OnNewCardDrop(int index)
        {
            // After a card lands, the tap hint returns while unrevealed cards remain.
            if (cardRevealedCounter < rewardItems.Count)
            {
                RewardChestView.ShowTapHint(true);
            }
        }

        protected IEnumerator ShowChest()
        {
            // Polls once per frame until OnChestPrefabLoaded sets the flag.
            while (!chestPrefabLoaded)
            {
                yield return 0;
            }

            chestGO.SetActive(true);
            RewardChestView.BtnChest.gameObject.SetActive(true);
            RewardChestView.ShowTitle(true);
        }

        protected void SortUnitsByRarity()
        {
            // Sorts in ascending rarity index, so the highest rarity comes last. List.Sort is
            // unstable, so cards of equal rarity may swap.
            rewardItems.Sort(delegate (ChestCardController x, ChestCardController y)
            {
                var rarity_x = UiHelper.RarityIndex(Context.User.Data.Units[x.Id].Rarity);
                var rarity_y = UiHelper.RarityIndex(Context.User.Data.Units[y.Id].Rarity);
                if (rarity_x > rarity_y) return 1;
                if (rarity_x == rarity_y) return 0;
                return -1;
            });

            for (int i = 0; i < rewardItems.Count; i++)
            {
                // Moves the transforms into sorted order so the hierarchy matches the list.
                rewardItems[i].transform.SetSiblingIndex(i);
            }
        }

        void OnChestClick()
        {
            // The first tap plays the open animation, and later taps reveal cards. The sound plays
            // on every tap.
            if (!chestOpenedFlag)
            {
                RewardChestView.PlayChestOpen();
                chestOpenedFlag = true;
            }
            else
            {
                ShowRewards();
            }
            Context.SoundManager.PlaySfx("ChestOpen");
        }

        /// <summary>
        /// Animation events on the chest prefab send these indices through AnimationHelpController.
        /// Index 0 also marks the chest as opened.
        /// </summary>
        void OnChestEvent(int index)
        {
            if (index == 0)
            {
                Context.SoundManager.PlaySfx("ChestImpact");
                chestOpenedFlag = true;
            }
            else if (index == 1)
            {
                //Chest is ready to reveal cards
                if (RewardChestView.BtnChest.interactable)
                {
                    // Reveals only while the tap hint has left the chest button interactable.
                    ShowRewards();
                }
            }
            else if (index == 2)
            {
                Context.SoundManager.PlaySfx("ChestBump");
            }
            else if (index == 3)
            {
                //Force to enable click on chest
                chestOpenedFlag = true;
            }
        }

        IEnumerator LoadChest(string chestId)
        {
            // The loader runs on Root's coroutine host, and this coroutine only waits for it.
            yield return Root.Instance.StartCoroutine(Context.ResourceManager.LoadPrefab(string.Concat("Prefabs/Battle/Other/RewardChest_", chestId), OnChestPrefabLoaded, false));
        }

        void OnChestPrefabLoaded(GameObject obj)
        {
            chestRes = obj;
            // The flag is set before instantiation, but ShowChest's loop checks it only on a later
            // frame. The chest stays inactive until ShowChest runs.
            chestPrefabLoaded = true;
            chestGO = Instantiate(chestRes);
            chestAnimHelpCntr = chestGO.GetComponent<AnimationHelpController>();
            chestAnimHelpCntr.OnEventWithIndex = OnChestEvent;
            RewardChestView.AddChest(chestGO);
            chestGO.SetActive(false);
        }
    }
}
