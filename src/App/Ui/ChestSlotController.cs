/*
 * Drives one chest slot on screen. Load stores a CRChestSlotData, ApplyData writes its icon, timer
 * and state text to the ChestSlotView, and the state then picks either an animated or an immediate
 * visual. While the slot is unlocking, Update recomputes the gem price every frame and turns the
 * slot to Open once the time is up. Button clicks branch on the state into a detail popup, a free
 * open or a paid open, with server calls made through Root.Instance.Session.User.Actions. After
 * each such change it calls the shared ICRArenaContent so the other slots can switch between
 * Locked and LockedForGems.
 */
using Lib.Ui;
using UnityEngine;

namespace App.Ui
{
    public class ChestSlotController : Controller
    {
        /// <summary>
        /// Supplies the detail popup prefab that both popup methods instantiate.
        /// </summary>
        [SerializeField] private ChestSlotSettings settings;

        /// <summary>
        /// Null until Load runs. Update, RefreshLockedState and LanguageChanged read it without a
        /// check, so Load must come first.
        /// </summary>
        public CRChestSlotData Data { get; private set; }

        private ChestSlotView view;

        /// <summary>
        /// The shared owner of all slots, set through SetCRArenaContent. It is asked whether any
        /// chest is unlocking and is told to refresh locked slots after changes.
        /// </summary>
        private ICRArenaContent crArenaContent;

        /// <summary>
        /// The gem price last shown. It is OpenNowPrice for a slot that is not unlocking and the
        /// time-scaled price while unlocking. OpenNow also charges this amount.
        /// </summary>
        private int speedUpHcCost;

        /// <summary>
        /// Points at SetButtonText of the popup opened most recently, so Update can keep that
        /// popup's button price in step with the slot text.
        /// </summary>
        private System.Action<string> onSpeedUpCostUpdate;

        protected override void Awake()
        {
            // The view must sit on the same GameObject. The button is wired once, and
            // OnButtonClick branches on the state current at click time.
            view = GetComponent<ChestSlotView>();
            view.SetButtonAction(OnButtonClick);
        }

        public void SetCRArenaContent(ICRArenaContent contentCntr)
        {
            crArenaContent = contentCntr;
        }

        public void Load(CRChestSlotData data, bool useAnimatedState)
        {
            // Data is assigned before ApplyData because ApplyData reads Data.ArenaIndex, not its
            // argument.
            Data = data;
            ApplyData(data);

            // The animated path is used for live changes (timer expiry, start of unlocking).
            // Reloads from a language change or a lock refresh use immediate states.
            if (useAnimatedState)
            {
                SetVisualStateWithTransition(data.State);
            }
            else
            {
                SetVisualState(data.State);
            }
        }

        /// <summary>
        /// While any chest is unlocking, a Locked slot becomes LockedForGems, whose popup offers
        /// only a gem open. When none is unlocking, it goes back to Locked. Other states are left
        /// alone.
        /// </summary>
        public void RefreshLockedState()
        {
            if (Data.State == CRArenaDefs.ChestSlotState.Locked && crArenaContent.IsSomeChestUnlocking())
            {
                Data.State = CRArenaDefs.ChestSlotState.LockedForGems;
                // Reloads without animation. For LockedForGems only the lock label changes; for
                // Locked the locked trigger also fires.
                Load(Data, false);
            }
            else if (Data.State == CRArenaDefs.ChestSlotState.LockedForGems && !crArenaContent.IsSomeChestUnlocking())
            {
                Data.State = CRArenaDefs.ChestSlotState.Locked;
                Load(Data, false);
            }
        }

        public override void Reset()
        {
            view.Reset();
        }

        /// <summary>
        /// Reloading rebuilds the state text from strings in the new locale.
        /// </summary>
        public override void LanguageChanged(string localeId)
        {
            Load(Data, false);
        }

        /// <summary>
        /// Uses the view's "to_" transition triggers. LockedForGems has no animation and only swaps
        /// the lock label.
        /// </summary>
        private void SetVisualStateWithTransition(CRArenaDefs.ChestSlotState state)
        {
            switch (state)
            {
                case CRArenaDefs.ChestSlotState.Unlocking:
                    view.PlayUnlockingAnim();
                    break;

                case CRArenaDefs.ChestSlotState.Open:
                    view.PlayToOpenAnim();
                    break;

                case CRArenaDefs.ChestSlotState.Locked:
                    view.PlayToLockedAnim();
                    view.LockForGems(false);
                    break;

                case CRArenaDefs.ChestSlotState.LockedForGems:
                    view.LockForGems(true);
                    break;

                case CRArenaDefs.ChestSlotState.Empty:
                    view.SetToEmptyState();
                    break;
            }
        }

        /// <summary>
        /// Counterpart of SetVisualStateWithTransition that jumps straight to the end state through
        /// the plain triggers.
        /// </summary>
        private void SetVisualState(CRArenaDefs.ChestSlotState state)
        {
            switch (state)
            {
                case CRArenaDefs.ChestSlotState.Unlocking:
                    view.SetToUnlockingState();
                    break;

                case CRArenaDefs.ChestSlotState.Open:
                    view.SetToFinishedState();
                    break;

                case CRArenaDefs.ChestSlotState.Locked:
                    view.SetToLockedState();
                    view.LockForGems(false);
                    break;

                case CRArenaDefs.ChestSlotState.LockedForGems:
                    view.LockForGems(true);
                    break;

                case CRArenaDefs.ChestSlotState.Empty:
                    view.SetToEmptyState();
                    break;
            }
        }

        private void ApplyData(CRChestSlotData data)
        {
            // Full price by default. It is replaced below by the time-scaled price when the slot
            // is unlocking.
            speedUpHcCost = data.OpenNowPrice;

            view.SetTotalOpenTime(data.ChestData.OpeningDuration);

            // Empty slots carry no type, so the icon is left as it was.
            if (!string.IsNullOrEmpty(data.ChestType))
            {
                view.SetChestIcon(data.ChestType);
            }

            // Only a real start time arms the timer. Empty slots use 0, and expired or opened
            // slots use -1.
            if (data.OpenningStartTime > 0)
            {
                view.OpenTimer.Init(data.OpenningStartTime, data.TotalOpenTime);
            }

            switch (data.State)
            {
                case CRArenaDefs.ChestSlotState.Locked:
                    // The arena number is one-based. For example, ArenaIndex 0 shows the STR_PVP
                    // text followed by 1.
                    view.SetStateText(Root.Instance.Text.GetText("STR_PVP") + " " + (Data.ArenaIndex + 1), TMPro.TextAlignmentOptions.Bottom);
                    break;

                case CRArenaDefs.ChestSlotState.Open:
                    view.SetStateText("<size=32>" + Root.Instance.Text.GetText("STR_OPEN"), TMPro.TextAlignmentOptions.Bottom);
                    break;

                case CRArenaDefs.ChestSlotState.Unlocking:
                    speedUpHcCost = GetSpeedUpHcCost(TimeUtils.UnixTimeNowMilliseconds());
                    // Two-line text: the open-now label, then a gem sprite and the price, prefixed
                    // by the affordability color tag.
                    view.SetStateText(Root.Instance.Text.GetText("STR_OPEN_NOW") + System.Environment.NewLine + "<size=50><sprite name=\"ico_gems\"><size=30>" + GetGemCostColor() + speedUpHcCost, TMPro.TextAlignmentOptions.Midline);
                    break;
            }
        }

        private void Update()
        {
            // Does work each frame only for an unlocking slot that has a start time.
            if (Data.State == CRArenaDefs.ChestSlotState.Unlocking && Data.OpenningStartTime > 0)
            {
                var now = TimeUtils.UnixTimeNowMilliseconds();
                var currentTime = now - Data.OpenningStartTime;
                var newHcCost = GetSpeedUpHcCost(now);

                // Text is rebuilt only when the rounded price changes, not on every frame.
                if (newHcCost != speedUpHcCost)
                {
                    speedUpHcCost = newHcCost;
                    var txt = Root.Instance.Text.GetText("STR_OPEN_NOW") + System.Environment.NewLine + "<size=50><sprite name=\"ico_gems\"><size=30>" + GetGemCostColor() + speedUpHcCost;
                    view.SetStateText(txt, TMPro.TextAlignmentOptions.Midline);

                    // Also updates an open popup's button, using the single-line form of the text.
                    if (onSpeedUpCostUpdate != null)
                    {
                        onSpeedUpCostUpdate(Root.Instance.Text.GetText("STR_OPEN_NOW") + " <sprite name=\"ico_gems\">" + GetGemCostColor() + speedUpHcCost);
                    }
                }

                // The comparison is strictly greater, so at exactly TotalOpenTime the slot still
                // counts as unlocking. Setting the start time to -1 stops this branch on later
                // frames.
                if (currentTime > Data.TotalOpenTime)
                {
                    Data.State = CRArenaDefs.ChestSlotState.Open;
                    Data.OpenningStartTime = -1;

                    // Animated reload to Open. The shared content then re-evaluates the other
                    // slots, which can now leave LockedForGems.
                    Load(Data, true);
                    crArenaContent.RefreshLockedChests();
                }
            }
        }

        /// <summary>
        /// The price scales with the fraction of time remaining, rounds up, and is never below 1.
        /// Example: OpenNowPrice 20, TotalOpenTime 10,800,000 ms and 2,700,000 ms elapsed give rate
        /// 0.75 and cost 15. Once the time has passed, the rate is negative and the result is 1.
        /// </summary>
        private int GetSpeedUpHcCost(long currentTimeMs)
        {
            var rate = 1f - (float) (currentTimeMs - Data.OpenningStartTime) / Data.TotalOpenTime;
            return System.Math.Max(1, (int) System.Math.Ceiling(Data.OpenNowPrice * rate));
        }

        private void OnButtonClick()
        {
            // Empty slots have no case here, so clicks on them do nothing.
            switch (Data.State)
            {
                case CRArenaDefs.ChestSlotState.Locked:
                case CRArenaDefs.ChestSlotState.LockedForGems:
                    ShowUnlockPopup();
                    break;

                case CRArenaDefs.ChestSlotState.Open:
                    OpenChestForFree();
                    break;

                case CRArenaDefs.ChestSlotState.Unlocking:
                    ShowActivePopup();
                    break;
            }
        }

        /// <summary>
        /// Popup for a locked slot. By default it offers to start the timer and shows the opening
        /// duration. If another chest is already unlocking, it offers an immediate gem open
        /// instead, at speedUpHcCost, which for a locked slot is the full OpenNowPrice.
        /// </summary>
        private void ShowUnlockPopup()
        {
            var hasActiveChest = crArenaContent.IsSomeChestUnlocking();
            System.Action action = StartUnlocking;
            var buttonText = Root.Instance.Text.GetText("STR_START_UNLOCK") + " <sprite name=\"ico_time\">" + CRArenaUtils.MilisecToHours(Data.ChestData.OpeningDuration);
            var detailType = ChestDetail.DetailType.locked;

            if (hasActiveChest)
            {
                action = OpenNow;
                buttonText = Root.Instance.Text.GetText("STR_OPEN_NOW") + " <sprite name=\"ico_gems\">" + GetGemCostColor() + speedUpHcCost;
                detailType = ChestDetail.DetailType.anotherActive;
            }

            var chestDetail = Instantiate(settings.ChestDetailPrefab).GetComponent<ChestDetail>();

            // Rebinding here makes Update write later price changes into this popup.
            onSpeedUpCostUpdate = chestDetail.SetButtonText;
            
            // The popup is parented two levels above the slot.
            chestDetail.Open(new ChestDetail.Param()
            {
                ChestName = Root.Instance.Text.GetText(Data.ChestName) 
                    + " / " + Root.Instance.Text.GetText("STR_PVP") + " " + (Data.ArenaIndex + 1),
                ButtonText = buttonText,
                ChestSprite = view.ChestImage.sprite,
                Action = action,
                Coins = Data.ChestData.CoinsMinCount + " - " + Data.ChestData.CoinsMaxCount,
                HintCommon = Data.ChestData.HintCommon,
                HintRare = Data.ChestData.HintRare,
                HintEpic = Data.ChestData.HintEpic,
                HintLegendary = Data.ChestData.HintLegendary,
                Type = detailType
            },
            transform.parent.parent);
        }

        /// <summary>
        /// Popup for the unlocking slot. Its only action is a paid open at the current price, and
        /// unlike the locked popup it is also given OpenningStartTime and TotalOpenTime.
        /// </summary>
        private void ShowActivePopup()
        {
            var chestDetail = Instantiate(settings.ChestDetailPrefab).GetComponent<ChestDetail>();

            onSpeedUpCostUpdate = chestDetail.SetButtonText;

            chestDetail.Open(new ChestDetail.Param()
            {
                ChestName = Root.Instance.Text.GetText(Data.ChestName) 
                    + " / " + Root.Instance.Text.GetText("STR_PVP") + " " + (Data.ArenaIndex + 1),
                ButtonText = Root.Instance.Text.GetText("STR_OPEN_NOW") + " <sprite name=\"ico_gems\">" + GetGemCostColor() + speedUpHcCost,
                ChestSprite = view.ChestImage.sprite,
                Action = OpenNow,
                Coins = Data.ChestData.CoinsMinCount + " - " + Data.ChestData.CoinsMaxCount,
                HintCommon = Data.ChestData.HintCommon,
                HintRare = Data.ChestData.HintRare,
                HintEpic = Data.ChestData.HintEpic,
                HintLegendary = Data.ChestData.HintLegendary,
                OpenningStartTime = Data.OpenningStartTime,
                TotalOpenTime = Data.TotalOpenTime,
                Type = ChestDetail.DetailType.active
            },
            transform.parent.parent);
        }

        private void OpenChestForFree()
        {
            Root.Instance.UiManager.ShowNetActionLoading();

            // The snapshot is saved before the request. OpenChest later hands its GetUserData
            // result to the reward window.
            App.Ui.Data.UserSnapshot.Save();

            // The second argument is false here and true in OpenNow, the gem-paid path.
            Root.Instance.Session.User.Actions.OpenChest(Data.SlotIndex, false, (resp) =>
            {
                OpenChest(resp.Reward);
            });
        }

        /// <summary>
        /// Starts the timer optimistically. The session's slot is changed locally and the view
        /// reloaded before the server replies. The reply's slot is then converted again, and only
        /// the timer's start and total are updated from it.
        /// </summary>
        private void StartUnlocking()
        {
            var chestSlot = Root.Instance.Session.User.ChestSlots.Find(x => x.SlotId == Data.SlotIndex);

            // locally...
            chestSlot.ChestStatus = Usr.Data.ChestSlot.Status.Unlocking;
            chestSlot.UnlockingFrom = TimeUtils.UnixTimeNowMilliseconds();
            // The converter turns AvailableFrom minus UnlockingFrom into TotalOpenTime, so the
            // total equals OpeningDuration.
            chestSlot.AvailableFrom = chestSlot.UnlockingFrom + Data.ChestData.OpeningDuration;

            Load(ChestsSlotDataConvertor.Convert(chestSlot, Root.Instance.Session.User.Data.SlotChests[Data.ChestId]), true);
            // Lets the other Locked slots switch to LockedForGems now that a chest is unlocking.
            crArenaContent.RefreshLockedChests();

            Root.Instance.UiManager.ShowNetActionLoading(true);

            Root.Instance.Session.User.Actions.StartUnlockingChest(Data.SlotIndex, (resp) =>
            {
                Root.Instance.UiManager.HideNetActionLoading();

                // refresh
                var chestSlot1 = Root.Instance.Session.User.ChestSlots.Find(x => x.SlotId == resp.SlotId);
                // Data is replaced without ApplyData, so the state text stays as the local reload
                // set it. Only the timer times are corrected.
                Data = ChestsSlotDataConvertor.Convert(chestSlot1, Root.Instance.Session.User.Data.SlotChests[Data.ChestId]);
                view.OpenTimer.SetStartEndTime(Data.OpenningStartTime, Data.TotalOpenTime);
            });
        }

        private void OpenNow()
        {
            // Charges the price currently displayed, in hard currency.
            var cost = new Db.Cost() { Hard = speedUpHcCost };

            if (Root.Instance.Session.User.CanPay(cost))
            {
                Root.Instance.UiManager.ShowNetActionLoading();
                App.Ui.Data.UserSnapshot.Save();

                Root.Instance.Session.User.Actions.OpenChest(Data.SlotIndex, true, (resp) =>
                {
                    OpenChest(resp.Reward);
                });
            }
            else
            {
                UiMessageBox.OpenNotEnoughResources(cost);
            }
        }

        private void OpenChest(Db.Reward reward)
        {
            Root.Instance.UiManager.HideNetActionLoading();

            // The definition is looked up before the Load below swaps Data for an empty slot,
            // which has no ChestId.
            var chestDef = Root.Instance.Session.User.Data.SlotChests[Data.ChestId];

            // opening popup...
            UiMessageBox.OpenNewChestWindow(reward, chestDef.ChestType, new ChestRewardController.ChestParams()
            {
                UserStatusData = App.Ui.Data.UserSnapshot.GetUserData()
            });

            // The slot becomes empty without animation, and the other slots are re-evaluated
            // afterwards.
            Load(ChestsSlotDataConvertor.GetEmptySlot(), false);
            crArenaContent.RefreshLockedChests();
        }

        /// <summary>
        /// Returns a TextMeshPro color tag to prefix the price: white when the user can pay
        /// speedUpHcCost, red otherwise.
        /// </summary>
        private string GetGemCostColor()
        {
            var color = "<#FFFFFFFF>";

            if (!Root.Instance.Session.User.CanPay(new Db.Cost() { Hard = speedUpHcCost }))
            {
                color = "<#DA2020FF>";
            }

            return color;
        }
    }
}
