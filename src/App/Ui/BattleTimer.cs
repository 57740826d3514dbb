/*
 * Drives the battle clock from the session scheduler's elapsed time and fires three one-time
 * popups as the match goes on. Init reads the match length, registers for UI events and starts a
 * repeating UpdateTimer. Each tick refreshes the label, then checks, in order, the end-of-match
 * countdown, the energy boost, and, once remaining time goes negative, the "Battle Ended" message.
 * A bool flag per popup keeps each one to a single showing. All popups are instantiated under the
 * scene centre transform.
 */
using System;
using App.Vis;
using Lib.Ui.Evt;
using TMPro;
using UnityEngine;
using Event = Lib.Ui.Evt.Event;
using Types = Lib.Ui.Evt.Types;

namespace App.Ui
{
    public class BattleTimer : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI timer;
        [SerializeField] private int countDownSeconds;
        [SerializeField] private GameObject boostMessagePrefab;
        [SerializeField] private GameObject countDownMessagePrefab;
        [SerializeField] private Color boostEnergyBarColor;
        [SerializeField] private Transform gameSceneCenterTr;

        /// <summary>
        /// One-shot guards: each is set to true inside its Show method and never reset, so each
        /// popup appears at most once for this component.
        /// </summary>
        private bool boostMessageDisplayed;
        private bool countDownMessageDisplayed;
        private bool battleEndedMessageDisplayed;
        private float battleDurationSec;
        private IBattleSession battleSession;
        private NewEnergyBar energyBar;

        public void Init(IBattleSession session, NewEnergyBar bar)
        {
            this.energyBar = bar;
            battleSession = session;
            // MatchDuration is in milliseconds; for example, 180000 gives 180 seconds.
            battleDurationSec = battleSession.BattleConfig.GlobalParams.TimeLimits.MatchDuration / 1000f;
            
            Event.Register(OnEventReceived);
            
            // Initialize the timer with the already elapsed time.
            battleSession.BattleScheduler.Schedule(UpdateTimer, 1.0f, true);
            // Runs once right away, so the label is filled before the scheduler's first call.
            UpdateTimer();
        }

        public void SetActive(bool active)
        {
            SetTimerActive(active);
        }
        
        private void UpdateTimer()
        {
            if (BattleRunning())
            {
                SetBattleTimer(BattleRemainingTimeSec());
                
                // With countDownSeconds = 10 and a 180 s match, this fires on the first tick where
                // remaining ≤ 10, about 170 s elapsed. The countdown popup then takes over the
                // display, so the timer panel is hidden.
                if (CanDisplayCountDownMessage())
                {
                    ShowCountDownMessage();
                    SetTimerActive(false);
                }

                // Checked on the same tick after the countdown, so both popups can appear in one
                // tick if the boost start falls inside the countdown window.
                if (CanDisplayBoostMessage())
                {
                    ShowBoostTimeMessage();
                    energyBar.ActivateGlow(boostEnergyBarColor);
                }
            }
            else if (CanDisplayBattleEndedMessage())
            {
                ShowBattleEndedMessage();
            }
        }

        private void ShowBoostTimeMessage()
        {
            boostMessageDisplayed = true;
            var boostTimeMessage = CreateBattleTimeMessage<BattleBoostTimeMessage>(boostMessagePrefab);
            string message = $"<size=100><sprite name=\"ico_crown\"></size><color=#FFD800FF>x2 Energy";
            boostTimeMessage.Open(message);
        }

        private void ShowCountDownMessage()
        {
            countDownMessageDisplayed = true;
            var countDownTimeMessage = CreateBattleTimeMessage<BattleCountDownTimeMessage>(countDownMessagePrefab);
            // Passes the method itself, so the popup reads the live remaining time each frame and
            // not a snapshot.
            countDownTimeMessage.Init(BattleRemainingTimeSec);
            countDownTimeMessage.Open(string.Empty);
        }
        
        private void ShowBattleEndedMessage()
        {
            battleEndedMessageDisplayed = true;
            // Uses the boost prefab and type, so this popup also closes itself after that prefab's
            // set duration.
            var battleEndTimeMessage = CreateBattleTimeMessage<BattleBoostTimeMessage>(boostMessagePrefab);
            battleEndTimeMessage.Open("Battle Ended");
        }

        private void SetBattleTimer(float secRemaining)
        {
            // Remaining time is clamped at zero. At exactly zero only the text component is
            // disabled, and the text is not cleared.
            secRemaining = Math.Max(0, BattleRemainingTimeSec());
            
            if (Math.Abs(secRemaining) < Mathf.Epsilon)
            {
                timer.enabled = false;
            }
            else
            {
                timer.text = TimeUtils.FormatTime(secRemaining, TimeUtils.TimeMode.DIGITAL_BATTLE);
            }
        }
        
        private T CreateBattleTimeMessage<T>(GameObject messagePrefab) where T : BattleMessage
        {
            GameObject boostMessageInstance = Instantiate(messagePrefab);
            // SetParent keeps the world position by default, so the local position and scale are
            // reset afterwards to centre the popup and keep it at unit size. SetAsLastSibling
            // draws it above its siblings.
            boostMessageInstance.transform.SetParent(gameSceneCenterTr);
            boostMessageInstance.transform.SetAsLastSibling();
            boostMessageInstance.transform.localPosition = Vector3.zero;
            boostMessageInstance.transform.localScale = Vector3.one;
            T battleTimeMessage = boostMessageInstance.GetComponent<T>();
            return battleTimeMessage;
        }

        private bool BattleRunning()
        {
            // Zero still counts as running, so the ended popup waits for the first tick after time
            // has run out.
            return BattleRemainingTimeSec() >= 0;
        }

        private bool CanDisplayBoostMessage()
        {
            return !boostMessageDisplayed &&
                   BattleElapsedTimeSec() > BoostStartTimeSec();
        }

        private bool CanDisplayCountDownMessage()
        {
            return !countDownMessageDisplayed &&
                   BattleRemainingTimeSec() <= countDownSeconds;
        }

        private bool CanDisplayBattleEndedMessage()
        {
            return !battleEndedMessageDisplayed;
        }
        
        private float BattleRemainingTimeSec()
        {
            return battleDurationSec - BattleElapsedTimeSec();
        }

        private float BattleElapsedTimeSec()
        {
            return battleSession.BattleScheduler.BattleElapsedTime() / 1000;
        }

        private float BoostStartTimeSec()
        {
            return Root.Instance.Session.Data.TimePhases.BoostStart;
        }
        
        public void OnEventReceived(Event evt)
        {
            if (evt.Type == Types.BattleFinished)
            {
                SetTimerActive(false);
            }
        }
        
        private void SetTimerActive(bool active)
        {
            // Toggles the timer's parent object, so the whole panel around the label is shown or
            // hidden.
            timer.transform.parent.gameObject.SetActive(active);
        }
        
        private void OnDestroy()
        {
            // Unregistering is skipped while the app quits, when the event system may already be
            // gone.
            if (!Root.IsQuitting)
            {
                Event.Unregister(OnEventReceived);
            }
        }
    }
}
