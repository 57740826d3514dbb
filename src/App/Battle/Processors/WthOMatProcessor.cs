/*
 * Links one controller, chosen by playerIndex, to the battle UI model. Button presses arrive
 * through the controller event and are queued under a lock. On the next Run, each queued press
 * triggers InternalUse on the matching unit button if that button is available. Run also sends
 * changed button availability and floored energy back to the controller, and sends both without
 * condition on its first five calls. On a loss or a victory, processing stops, energy and all six
 * button states are sent as off, and the controller's listeners are cleared.
 */
using App.WthOMat;
using System;
using System.Collections.Generic;

namespace App.Battle.Processors
{
    using Battle.Components;
    using Lib.ECS;

    public class WthOMatProcessor : GameProcessor
    {
        private IWthOMatController controller;
        private IBattleUiModel model;
        private int energy;
        private bool gameOver;

        /// <summary>
        /// This holds six entries and is indexed by the model's button count, so the model must
        /// have at most six unit buttons.
        /// </summary>
        private List<bool> buttonStates = new List<bool> { false, false, false, false, false, false };
        private List<int> buttonsPressed = new List<int>();
        private int initializer = 5;

        public WthOMatProcessor(int playerIndex, BattleLogic logic, ComponentLookup lookup, IBattleUiModel model) : base(lookup, Filter.CreateFilter(lookup.Projectile))
        {
            this.model = model;

            // Index 0 takes the first player's controller, and any other value takes the second.
            switch (playerIndex)
            {
                case 0:
                    controller = ((WthOMatRoot)Root.Instance).Player1Controller;
                    break;
                default:
                    controller = ((WthOMatRoot)Root.Instance).Player2Controller;
                    break;
            }

            controller.OnButtonPressed += OnButtonPress;
            logic.Events.OnLoss += OnGameOver;
            logic.Events.OnVictory += OnGameOver;
        }

        private void OnButtonPress(int buttonPressed)
        {
            if (gameOver)
            {
                return;
            }

            // The same lock guards the queue in Run, so presses added while it is being applied
            // are not lost or read mid-change.
            lock (buttonsPressed)
            {
                this.buttonsPressed.Add(buttonPressed);
            }
        }

        private bool UpdateButtonStates()
        {
            bool returnValue = false;

            for (int i = 0; i < this.model.UnitButtons.Count; i++)
            {
                if (this.model.UnitButtons[i].Available != this.buttonStates[i])
                {
                    returnValue = true;
                    this.buttonStates[i] = this.model.UnitButtons[i].Available;
                }
            }

            return returnValue;
        }

        protected override void Run(IRunContext context)
        {
            if (gameOver)
            {
                return;
            }

            lock (buttonsPressed)
            {
                foreach (int buttonIndex in this.buttonsPressed)
                {
                    // Out-of-range indices are ignored. A press on an unavailable button is
                    // dropped, not kept for later.
                    if (buttonIndex < this.model.UnitButtons.Count)
                    {
                        if (this.model.UnitButtons[buttonIndex].Available)
                        {
                            this.model.UnitButtons[buttonIndex].InternalUse();
                        }
                    }
                }
                // The queue is replaced while still locked, so each press is applied once.
                this.buttonsPressed = new List<int>();
            }

            if (UpdateButtonStates())
            {
                this.controller.SetButtonsStates(this.buttonStates);
            }

            // Only a change in the whole number is sent. Going from 3.2 to 3.9 sends nothing, and
            // reaching 4.0 sends 4.
            if ((int)Math.Floor(model.Energy.Value) != energy)
            {
                energy = (int)Math.Floor(model.Energy.Value);
                controller.SetEnergy(energy);
            }

            // The first five Runs send the full state even when nothing changed, which covers the
            // starting energy of 0 that the check above would not send.
            if (initializer > 0)
            {
                this.controller.SetButtonsStates(this.buttonStates);
                this.controller.SetEnergy((int)Math.Floor(model.Energy.Value));
                initializer--;
            }
        }

        /// <summary>
        /// Raised for both loss and victory, so both the event handler and Run ignore input from
        /// then on.
        /// </summary>
        private void OnGameOver(MissionRecord record)
        {
            gameOver = true;
            controller.SetEnergy(0);
            controller.SetButtonsStates(new List<bool> { false, false, false, false, false, false });
            this.controller.ClearListeners();
        }
    }
}
