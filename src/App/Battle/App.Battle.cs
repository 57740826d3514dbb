/*
 * Holds battle data records, a processor that adjusts energy rules as a match runs, and a tracker
 * for spells the player aims by hand. EnergyTweaker runs every frame over the character entities.
 * It keeps per-character state between frames in small arrays passed by ref to its monitors, and
 * raises events whenever overdrive, the max-energy step or the recharge stage changes.
 * ManualTargetingTracker collects pending spell uses and chosen positions between frames, then in
 * Update pairs each position with the oldest pending use and hands it to BattleLogic.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Lib.ECS;
using App.Battle.Components;
using App.Battle.Processors;
using App.Net;
using PvpServer.Api;
using App.Ui;
using Newtonsoft.Json.Linq;
using App.Usr;
using Lib.Deeplink;

namespace App.Battle {
    public class BattleTimeLimits {
        public bool Enabled;
        public int MatchDuration;
        public int BoostStartMs;
        public int BoostDurationMs;
        public float BoostCoef;
        public List<float> CrownHealthRatios;
    }

    public class PlayerWeapon{
        public bool Enabled;
        public int Damage;
        public float Range;
        public string ProjectileId;
        public int AttackSpeedMs;
        public int AttackTimingMs;
        public int ProjectileSpeed;
    }

    public class EnergyTweaker : GameProcessor
    {
        public event Action<int> OverdriveOn;
        public event Action<int> OverdriveOff;
        public event Action<int, int> MaxEnergyChanged;
        public event Action<int, int> NonLinearEnergyStageChanged;

        private readonly BattleLogic logic;
        /// <summary>
        /// One slot per filtered character, indexed by its position in the filtered entity list, so
        /// that list's order must stay the same from frame to frame.
        /// </summary>
        private bool[] overdriveSwitches;
        private int[] nonlinearSettings;
        /// <summary>
        /// Slots start at 0 while the "before any step" state is -1, so the first frame always
        /// applies EnergyMax and raises MaxEnergyChanged once.
        /// </summary>
        private int[] energySteps;

        public EnergyTweaker(BattleLogic logic, ComponentLookup lookup) : base(lookup, Filter.CreateFilter(lookup.Character))
        {
            this.logic = logic;
            overdriveSwitches = new bool[2];
            nonlinearSettings = new int[2];
            energySteps = new int[2];
        }

        private bool IsGameOver(IRunContext context)
        {
            // Once either side's character has lost its Health component the match is over, and no
            // energy rule is touched.
            return !context.Manager.EntityHas(logic.PlayerId, Components.Health.Id) || !context.Manager.EntityHas(logic.EnemyId, Components.Health.Id);
        }

        protected override void Run(IRunContext context)
        {
            if (IsGameOver(context))
                return;
            
            var entities = context.Manager.FilteredEntities;
            for (int i = 0; i < context.Manager.FilteredCount; ++i)
            {
                MonitorOvedrive(entities[i], ref overdriveSwitches[i]);
                if(this.Components.GlobalParams.NonLinearEnergies != null)
                {
                    MonitorNonlinearity(entities[i], ref nonlinearSettings[i]);
                }
                if(this.Components.GlobalParams.EnergySteps != null)
                {
                    MonitorEnergySteps(context.TotalTime, entities[i], ref energySteps[i]);
                }
            }
        }

        private void MonitorEnergySteps(int timeElapsed, int playerId, ref int energyStep)
        {
            int actualStep = -1;
            for(int i = 0; i < this.Components.GlobalParams.EnergySteps.Count; ++i)
            {
                // ElapsedTime is in seconds and TotalTime in milliseconds. With steps at 60 s and
                // 120 s and 90000 ms elapsed, the last passed step is 0; before 60 s it stays -1.
                if(timeElapsed > this.Components.GlobalParams.EnergySteps[i].ElapsedTime * 1000)
                {
                    actualStep = i;
                }
            }

            if(energyStep != actualStep)
            {
                this.Components.Charging.SetMaxCharge(playerId, actualStep == -1 ? (int)this.Components.GlobalParams.EnergyMax : this.Components.GlobalParams.EnergySteps[actualStep].MaxEnergy);
                energyStep = actualStep;
                if(MaxEnergyChanged != null)
                {
                    // The arguments here are (step, player), the reverse order of
                    // NonLinearEnergyStageChanged.
                    MaxEnergyChanged(actualStep, playerId);
                }
            }
        }

        private void MonitorNonlinearity(int playerId, ref int currentStage)
        {
            // The stage slot starts at 0, so a charge ratio that falls in stage 0 on the first
            // frame sets no recharge speed until another stage is reached.
            int currentNonlinearStage = GetNonLinearEnergyStage(Components.Charging[playerId].CurrentCharge / Components.Charging[playerId].MaxCharge);

            if (currentNonlinearStage != currentStage)
            {
                this.Components.Charging.SetChargeSpeedMs(playerId, this.Components.GlobalParams.NonLinearEnergies[currentNonlinearStage].EnergyRechargeSpeedMs);

                currentStage = currentNonlinearStage;
                if(NonLinearEnergyStageChanged != null)
                {
                    NonLinearEnergyStageChanged(playerId, currentNonlinearStage);
                }
            }
        }

        private int GetNonLinearEnergyStage(float chargePercentage)
        {
            // Returns the first stage whose BelowEnergyPercent is at or above the charge ratio,
            // otherwise the last stage. With thresholds 0.3, 0.7 and 1.0, a ratio of 0.5 gives
            // stage 1.
            for(int i = 0; i < this.Components.GlobalParams.NonLinearEnergies.Count; ++i)
            {
                if(chargePercentage <= this.Components.GlobalParams.NonLinearEnergies[i].BelowEnergyPercent)
                {
                    return i;
                }
            }
            return this.Components.GlobalParams.NonLinearEnergies.Count - 1;
        }

        private void MonitorOvedrive(int playerId, ref bool playerSwitch)
        {
            // The switch makes the bonus apply once per crossing. Filling up multiplies every
            // unit's accelerate bonus by CooldownOverdriveBonus, and dropping below max divides
            // that factor back out.
            if (!playerSwitch && Components.Charging[playerId].CurrentCharge >= Components.Charging[playerId].MaxCharge)
            {
                playerSwitch = true;
                if (OverdriveOn != null)
                    OverdriveOn(playerId);
                for (int i = 0; i < logic.Players[playerId].UnitIds.Count; ++i)
                {
                    Components.Charging.MulAccelerateBonus(logic.Players[playerId].UnitIds[i], Components.GlobalParams.CooldownOverdriveBonus);
                }
            }
            else if (playerSwitch && Components.Charging[playerId].CurrentCharge < Components.Charging[playerId].MaxCharge)
            {
                playerSwitch = false;
                if (OverdriveOff != null)
                    OverdriveOff(playerId);
                for (int i = 0; i < logic.Players[playerId].UnitIds.Count; ++i)
                {
                    Components.Charging.DivAccelerateBonus(logic.Players[playerId].UnitIds[i], Components.GlobalParams.CooldownOverdriveBonus);
                }
            }
        }
    }

    public class Spells
    {
        public class LightningParams
        {
            public int Tier2Duration;
            public int Tier3Duration;
        }

        public LightningParams Lightning { get; set; }
    }

    public class ManualTargetingTracker
    {
        /// <summary>
        /// One pending use of a hand-aimed effect, remembering which button and which player pay
        /// for it and which side casts it.
        /// </summary>
        private class DelayedEffect
        {
            public int ButtonEntity;
            public int PlayerEntity;
            public CombatSide Team;
            public EffectStats Effect;
            public int TimeToTrigger;
        }

        public event Action<int> OnManualTargettingEffectStarted;
        public event Action OnManualTargettingEffectStopped;

        readonly Queue<DelayedEffect> activeEffects = new Queue<DelayedEffect>();
        /// <summary>
        /// Positions chosen by the player wait here until the next Update, so they are applied
        /// inside the frame loop.
        /// </summary>
        readonly Queue<float> effectsToAim = new Queue<float>();

        readonly ComponentLookup lookup;
        int elapsedTime;
        /// <summary>
        /// Set by Cancel and acted on at the start of the next Update.
        /// </summary>
        bool cancelling;

        public ManualTargetingTracker(ComponentLookup lookup)
        {
            this.lookup = lookup;
            this.cancelling = false;
        }

        public void SelectedPos(float pos)
        {
            effectsToAim.Enqueue(pos);
        }

        public void Cancel()
        {
            cancelling = true;
        }

        int GetNumberOfUses(EffectStats effect)
        {
            // Fire Pillar is queued once per logic level, so each level gives one more position to
            // pick; every other effect is queued once.
            if (effect.Type == "FirePillar")
                return effect.LogicLevel;

            return 1;
        }

        public void RegisterTargetingEventForEntity(int buttonEntity, int playerEntity, CombatSide team, EffectStats effect)
        {
            var numOfUses = GetNumberOfUses(effect);
            // The started event fires only when no uses were already pending, so stacking a second
            // effect does not restart targeting.
            if (!activeEffects.Any() && OnManualTargettingEffectStarted != null)
                OnManualTargettingEffectStarted(buttonEntity);

            while (numOfUses-- > 0) {
                activeEffects.Enqueue(new DelayedEffect {ButtonEntity = buttonEntity, PlayerEntity = playerEntity, Team = team, Effect = effect, TimeToTrigger = elapsedTime + 5000});
            }
        }

        public void Update(IRunContext context)
        {
            elapsedTime = context.TotalTime;

            // Cancellation runs before positions are consumed, so a position chosen in the same
            // frame as a cancel finds no pending use and is dropped.
            if (cancelling)
            {
                if (activeEffects.Any())
                {
                    activeEffects.Clear();
                    if (OnManualTargettingEffectStopped != null)
                        OnManualTargettingEffectStopped();
                }
                cancelling = false;
            }

            while (effectsToAim.Any())
            {
                var pos = effectsToAim.Dequeue();
                // Positions that arrive with no pending use are discarded.
                if (activeEffects.Any())
                    Trigger(pos);
            }
        }

        private void Trigger(float pos = 0)
        {
            var effect = activeEffects.Dequeue();
            // The cost is paid only when the last queued use is spent and a stopped handler is
            // subscribed. The button's charge resets, the player's charge drops by the effect's
            // cost, and a positive use count goes down by one.
            if (!activeEffects.Any() && OnManualTargettingEffectStopped != null)
            {
                OnManualTargettingEffectStopped();
                lookup.Charging.ResetCharge(effect.ButtonEntity);
                lookup.Charging.ReduceChargeByAmount(effect.PlayerEntity, lookup.EffectStats[effect.ButtonEntity].Cost);

                if (lookup.EffectStats[effect.ButtonEntity].Count > 0)
                {
                    lookup.EffectStats[effect.ButtonEntity].Count--;
                }
            }

            // Every queued use casts the effect, not only the last one. The chosen position is
            // divided by LogicToVisualScale before it reaches the battle logic.
            lookup.Logic.PlayerUsedEffect(effect.Team, pos / this.lookup.Logic.LogicToVisualScale, effect.Effect);
        }
    }
}
