/*
 * Turns entity-level signals from the battle logic into events that carry IVisualUnit handles for
 * the presentation side. These signals come from the entity manager, component lists, hit
 * calculator, damage and heal applicators, effect processor and moving processor. The constructor
 * hooks every source once. Each handler first checks that the event has a subscriber, and most
 * also check that the entity has a Visual component, before looking up its visual. A few public
 * methods are called directly by game code instead of through a subscription. A single buffer is
 * shared by every cast event, and GetOwner maps an entity's team to the player or enemy entity id,
 * which decides who owns skills and effects.
 */
using System;
using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Processors;

namespace App.Battle {
    public class EventReporter {
        /// <summary>
        /// Length of visualBuffer and the cap on reported AoE targets; a cast hitting 14 targets is
        /// reported with count 10, so only the first 10 entries of the target list reach listeners.
        /// </summary>
        public const int MaxAoECastTargets = 10;

        private readonly BattleLogic logic;
        /// <summary>
        /// Used only by SplashHit to turn a logic position into a visual one; with a scale of 2, a
        /// logic aim spot of 3 is reported as 6. The positional effect events pass logic positions
        /// unscaled.
        /// </summary>
        private readonly float logicToVisualScale;
        /// <summary>
        /// One array reused by every OnUnitCast raise; only the first count entries belong to the
        /// current cast, later slots keep older visuals, and the next cast overwrites it, so a
        /// listener that keeps targets must copy them during the call.
        /// </summary>
        private readonly IVisualUnit[] visualBuffer;

        public event Action<MissionRecord> OnVictory;
        public event Action<MissionRecord> OnLoss;
        public event Action<MissionRecord> OnQuit;
        public event Action<IVisualUnit, IVisualUnit> OnUnitCreated;
        public event Action<IVisualUnit, List<IVisualUnit>> OnFriendTeamCreated;
        public event Action<IVisualUnit, IVisualUnit, EffectStats> OnEffectStarted;
        public event Action<IVisualUnit, IVisualUnit, EffectStats> OnEffectEnded;
        /// <summary>
        /// The int is the effect entity id and the float its logic Position component, not a visual
        /// coordinate.
        /// </summary>
        public event Action<int, float, EffectStats> OnPositionalEffectStarted;
        public event Action<IVisualUnit, IVisualUnit, EffectStats, EffectProgressComponentList.EffectProgress> OnEffectProgressed;
        public event Action<int, float, EffectStats> OnPositionalEffectMoved;
        public event Action<int, EffectStats> OnPositionalEffectEnded;
        public event Action<IVisualUnit> OnProjectileCreated;
        public event Action<IVisualUnit> OnCharacterCreated;
        public event Action<IVisualUnit> OnEntityDestroyed;

        public event Action<IVisualUnit, IVisualUnit> OnHit;
        public event Action<IVisualUnit, float> OnSplashHit;
        public event Action<IVisualUnit> OnUnitDamaged;
        public event Action<IVisualUnit> OnUnitCriticallyDamaged;
        public event Action<IVisualUnit> OnUnitHealed;
        public event Action<IVisualUnit> OnUnitDying;
        public event Action<IVisualUnit, IVisualUnit> OnUnitAttacking;
        public event Action<IVisualUnit, float> OnUnitTimeSpeedChanged; // Time speed.
        public event Action<IVisualUnit, float> OnEnergyKillCharge;
        public event Action<IVisualUnit, string> OnPerkButtonAdded;
        public event Action<IVisualUnit> OnPerkButtonRemoved;
        public event Action<IVisualUnit, string> OnTaunt;

        public event Action<IVisualUnit> OnFearApplied;
        public event Action<IVisualUnit> OnFearRemoved;
        public event Action<IVisualUnit, float> OnSlowApplied;
        public event Action<IVisualUnit> OnSlowRemoved;
        public event Action<IVisualUnit, float> OnBerserkApplied;
        public event Action<IVisualUnit> OnBerserkRemoved;
        public event Action<IVisualUnit, float> OnHasteApplied;
        public event Action<IVisualUnit> OnHasteRemoved;
        public event Action<IVisualUnit> OnInvulnerableApplied;
        public event Action<IVisualUnit> OnInvulnerableRemoved;
        public event Action<IVisualUnit> OnUnstoppableApplied;
        public event Action<IVisualUnit> OnUnstoppableRemoved;
        public event Action<IVisualUnit> OnPoisonApplied;
        public event Action<IVisualUnit> OnPoisonRemoved;
        public event Action<IVisualUnit> OnDazedApplied;
        public event Action<IVisualUnit> OnDazedRemoved;
        public event Action<IVisualUnit> OnZombieApplied;
        public event Action<IVisualUnit> OnZombieRemoved;
        public event Action<IVisualUnit> OnMindControlApplied;
        public event Action<IVisualUnit> OnMindControlRemoved;
        public event Action<IVisualUnit> OnChickenApplied;
        public event Action<IVisualUnit> OnChickenRemoved;
        public event Action<IVisualUnit> OnStealthApplied;
        public event Action<IVisualUnit> OnStealthRemoved;

        public event Action<IVisualUnit> OnUnitOutOfBounds;
        public event Action<IVisualUnit, AuraTypes, UnitStatuses> OnAuraAdded;
        public event Action<IVisualUnit, AuraTypes, UnitStatuses> OnAuraRemoved;

        /// <summary>
        /// Arguments are the cast effect name, the caster's visual, the shared visualBuffer and how
        /// many of its entries are valid.
        /// </summary>
        public event Action<string, IVisualUnit, IVisualUnit[], int> OnUnitCast;
        public event Action<string> OnPlayerSkillUsed;
        public event Action<List<int>> OnPlayerFriendSummoned;
        public event Action OnPlayerEnergyFull;
        public event Action<string> OnEnemySkillUsed;
        public event Action<IVisualUnit, string> OnItemLooted;

        /// <summary>
        /// All subscriptions are made here and this class never removes them, so each source keeps
        /// a reference to this reporter.
        /// </summary>
        public EventReporter(BattleLogic logic, HitCalculator hits, EffectProgressProcessor effects, MovingProcessor movingProcessor, float logicToVisualScale) {
            this.logic = logic;
            this.logicToVisualScale = logicToVisualScale;
            visualBuffer = new IVisualUnit[MaxAoECastTargets];

            // Base events.
            logic.Manager.OnEntityDestroyed += EntityDestroyed;
            // Adding the Visual component is what produces the creation events and the catch-up
            // slow event; see VisualAdded.
            logic.Lookup.Visual.OnAdded += VisualAdded;
            // Losing the Health component signals either a dying unit or, for the player or enemy
            // entity, the end of the match.
            logic.Lookup.Health.OnRemoved += HealthRemoved;
            logic.Lookup.Charging.OnChargedUp += EnergyFull;
            logic.Lookup.Attacking.OnAdded += UnitAttacking;
            hits.DamageApplicator.OnDamaged += UnitDamaged;
            hits.DamageApplicator.OnCriticallyDamaged += UnitCriticallyDamaged;
            hits.HealApplicator.OnHealed += UnitHealed;
            hits.OnHit += Hit;
            hits.OnSplashHit += SplashHit;
            movingProcessor.OnUnitOutOfBounds += UnitOutOfBounds;

            // Mechanic events.
            logic.Lookup.StatusSlow.OnAdded += SlowApplied;
            logic.Lookup.StatusSlow.OnRemoved += SlowRemoved;
            logic.Lookup.StatusFear.OnAdded += FearApplied;
            logic.Lookup.StatusFear.OnRemoved += FearRemoved;
            // Berserk and haste, like slow, send the list's single shared Factor rather than a
            // value stored per entity.
            logic.Lookup.StatusBerserk.OnAdded += entity => {
                if (OnBerserkApplied != null && HasVisual(entity)) {
                    OnBerserkApplied(logic.Lookup.Visual[entity], logic.Lookup.StatusBerserk.Factor);
                }
            };
            logic.Lookup.StatusBerserk.OnRemoved += entity => {
                if (OnBerserkRemoved != null && HasVisual(entity)) {
                    OnBerserkRemoved(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusHaste.OnAdded += entity => {
                if (OnHasteApplied != null && HasVisual(entity)) {
                    OnHasteApplied(logic.Lookup.Visual[entity], logic.Lookup.StatusHaste.Factor);
                }
            };
            logic.Lookup.StatusHaste.OnRemoved += entity => {
                if (OnHasteRemoved != null && HasVisual(entity)) {
                    OnHasteRemoved(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusDazed.OnAdded += entity => {
                if (OnDazedApplied != null && HasVisual(entity)) {
                    OnDazedApplied(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusDazed.OnRemoved += entity => {
                if (OnDazedRemoved != null && HasVisual(entity)) {
                    OnDazedRemoved(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusUnstoppable.OnAdded += entity => {
                if (OnUnstoppableApplied != null && HasVisual(entity)) {
                    OnUnstoppableApplied(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusUnstoppable.OnRemoved += entity => {
                if (OnUnstoppableRemoved != null && HasVisual(entity)) {
                    OnUnstoppableRemoved(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusInvulnerable.OnAdded += entity => {
                if (OnInvulnerableApplied != null && HasVisual(entity)) {
                    OnInvulnerableApplied(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusInvulnerable.OnRemoved += entity => {
                if (OnInvulnerableRemoved != null && HasVisual(entity)) {
                    OnInvulnerableRemoved(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusChicken.OnAdded += entity => {
                if (OnChickenApplied != null && HasVisual(entity)) {
                    OnChickenApplied(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusChicken.OnRemoved += entity => {
                if (OnChickenRemoved != null && HasVisual(entity)) {
                    OnChickenRemoved(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusPoison.OnAdded += entity => {
                if (OnPoisonApplied != null && HasVisual(entity)) {
                    OnPoisonApplied(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusPoison.OnRemoved += entity => {
                if (OnPoisonRemoved != null && HasVisual(entity)) {
                    OnPoisonRemoved(logic.Lookup.Visual[entity]);
                }
            };
            // The index points at the newly added entry in the entity's aura list, so only that
            // one aura is reported.
            logic.Lookup.Aura.OnAuraAdded += (entity, index) => {
                if (OnAuraAdded != null && HasVisual(entity)) {
                    OnAuraAdded(logic.Lookup.Visual[entity], logic.Lookup.Aura[entity][index].AuraType, logic.Lookup.Aura[entity][index].Status);
                }
            };
            // Reads the entity's aura list inside the removal callback and raises once per entry
            // still in it; an entity holding two auras produces two OnAuraRemoved calls.
            logic.Lookup.Aura.OnRemoved += entity => {
                if (OnAuraRemoved != null && HasVisual(entity)) {
                    for (int i = 0; i < logic.Lookup.Aura[entity].Count; i++) {
                        OnAuraRemoved(logic.Lookup.Visual[entity], logic.Lookup.Aura[entity][i].AuraType, logic.Lookup.Aura[entity][i].Status);
                    }
                }
            };

            // Single-target and AoE casts both end up as OnUnitCast, differing only in how many
            // buffer entries are filled.
            effects.OnUnitAoECast += UnitCastAoE;
            effects.OnUnitCast += UnitCast;

            logic.Lookup.StatusZombie.OnAdded += entity => {
                if (OnZombieApplied != null && HasVisual(entity)) {
                    OnZombieApplied(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusZombie.OnRemoved += entity => {
                if (OnZombieRemoved != null && HasVisual(entity)) {
                    OnZombieRemoved(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusMindControl.OnAdded += entity => {
                if (OnMindControlApplied != null && HasVisual(entity)) {
                    OnMindControlApplied(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusMindControl.OnRemoved += entity => {
                if (OnMindControlRemoved != null && HasVisual(entity)) {
                    OnMindControlRemoved(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusStealth.OnAdded += entity => {
                if (OnStealthApplied != null && HasVisual(entity)) {
                    OnStealthApplied(logic.Lookup.Visual[entity]);
                }
            };
            logic.Lookup.StatusStealth.OnRemoved += entity => {
                if (OnStealthRemoved != null && HasVisual(entity)) {
                    OnStealthRemoved(logic.Lookup.Visual[entity]);
                }
            };

            // Effect events.
            logic.Lookup.EffectProgress.OnAdded += EffectAdded;
            // The effect processor passes entity ids that may be -1; the handlers below turn those
            // into null visuals or skip them.
            effects.OnEffectProgress += EffectProgress;
            effects.OnEffectMovement += EffectMoved;
            effects.OnEffectEnded += EffectStopped;

            // The reported scale depends on both the Time values and the animation state, so a
            // change to either recomputes it; the animation handler reads the current Time
            // component.
            logic.Lookup.Time.OnChanged += UpdateTimeScale;
            logic.Lookup.Animation.OnChanged += (entity, animation) => UpdateTimeScale(entity, logic.Lookup.Time[entity]);
        }

        /// <summary>
        /// Picks the Attack scale for ToIdle, ToAttacking and ToSpecial, the Movement scale for
        /// ToRunning, and 1 for any other state; with Attack 1.5 and Movement 0.8, a unit entering
        /// ToRunning is sent 0.8 and one in another state is sent 1.
        /// </summary>
        private void UpdateTimeScale(int entity, TimeComponentList.Times times) {
            if (OnUnitTimeSpeedChanged != null && HasVisual(entity)) {
                float attackTimeScale = 1f;
                switch (logic.Lookup.Animation[entity].CurrentState)
                {
                    case AnimationStates.ToIdle:
                    case AnimationStates.ToAttacking:
                    case AnimationStates.ToSpecial:
                        attackTimeScale = times.Attack;
                        break;
                    case AnimationStates.ToRunning:
                        attackTimeScale = times.Movement;
                        break;
                }
                OnUnitTimeSpeedChanged(logic.Lookup.Visual[entity], attackTimeScale);
            }
        }

        /// <summary>
        /// Guards the Visual lookups below, since entities without a visual, such as logic-only
        /// ones, can raise the same component events.
        /// </summary>
        private bool HasVisual(int entity) {
            return logic.Manager.EntityHas(entity, logic.Lookup.Visual.Id);
        }

        private void UnitOutOfBounds(int entity) {
            if (OnUnitOutOfBounds != null && HasVisual(entity)) {
                OnUnitOutOfBounds(logic.Lookup.Visual[entity]);
            }
        }

        /// <summary>
        /// Sends the attacker's visual together with the visual of the entity held in its Target
        /// component.
        /// </summary>
        private void UnitAttacking(int entity) {
            if (OnUnitAttacking != null) {
                OnUnitAttacking(logic.Lookup.Visual[entity], logic.Lookup.Visual[logic.Lookup.Target[entity]]);
            }
        }

        private void SlowApplied(int entity) {
            if (OnSlowApplied != null && HasVisual(entity)) {
                // Sends the shared slow Factor, as does the late-visual path in VisualAdded.
                OnSlowApplied(logic.Lookup.Visual[entity], logic.Lookup.StatusSlow.Factor);
            }
        }

        private void SlowRemoved(int entity) {
            if (OnSlowRemoved != null && HasVisual(entity)) {
                OnSlowRemoved(logic.Lookup.Visual[entity]);
            }
        }

        private void FearApplied(int entity) {
            if (OnFearApplied != null && HasVisual(entity)) {
                OnFearApplied(logic.Lookup.Visual[entity]);
            }
        }

        private void FearRemoved(int entity) {
            if (OnFearRemoved != null && HasVisual(entity)) {
                OnFearRemoved(logic.Lookup.Visual[entity]);
            }
        }

        /// <summary>
        /// Raised by the Charging list for any charged entity, but only the player entity's charge
        /// is forwarded.
        /// </summary>
        public void EnergyFull(int source) {
            if (source == logic.PlayerId) {
                if (OnPlayerEnergyFull != null) {
                    OnPlayerEnergyFull();
                }
            }
        }

        /// <summary>
        /// Ownership comes from the team via GetOwner; a source on neither the player's nor the
        /// enemy's team raises neither event.
        /// </summary>
        public void SkillUsed(int source, string type) {
            if (GetOwner(source) == logic.PlayerId) {
                if (OnPlayerSkillUsed != null) {
                    OnPlayerSkillUsed(type);
                }
            }
            else if (GetOwner(source) == logic.EnemyId) {
                if (OnEnemySkillUsed != null) {
                    OnEnemySkillUsed(type);
                }
            }
        }

        public void EnergyKillCharge(int source, float amount) {
            if (OnEnergyKillCharge != null && HasVisual(source)) {
                OnEnergyKillCharge(logic.Lookup.Visual[source], amount);
            }
        }

        public void PerkButtonAdded(int source, string iconName) {
            if (OnPerkButtonAdded != null && HasVisual(source)) {
                OnPerkButtonAdded(logic.Lookup.Visual[source], iconName);
            }
        }

        public void Taunt(int source, string taunt) {
            if (OnTaunt != null && HasVisual(source)) {
                OnTaunt(logic.Lookup.Visual[source], taunt);
            }
        }

        public void PerkButtonRemoved(int source) {
            if (OnPerkButtonRemoved != null && HasVisual(source)) {
                OnPerkButtonRemoved(logic.Lookup.Visual[source]);
            }
        }

        /// <summary>
        /// Logic-only effects are never shown. An owned, non-positional effect is reported against
        /// the visual of the owning side's entity (player or enemy id) and its target's visual.
        /// Anything positional, or on a team with no owner, is reported by effect id and logic
        /// position instead.
        /// </summary>
        private void EffectAdded(int source) {
            if (logic.Lookup.EffectStats[source].LogicOnly) {
                return;
            }

            if (GetOwner(source) != -1 && !logic.Lookup.EffectStats[source].Positional) {
                if (OnEffectStarted != null) {
                    OnEffectStarted(logic.Lookup.Visual[GetOwner(source)], logic.Lookup.Visual[logic.Lookup.Target[source]], logic.Lookup.EffectStats[source]);
                }
            }
            else {
                if (OnPositionalEffectStarted != null) {
                    OnPositionalEffectStarted(source, logic.Lookup.Position[source], logic.Lookup.EffectStats[source]);
                }
            }
        }

        /// <summary>
        /// A source or target of -1 is sent as a null visual, and the LogicOnly check is only made
        /// when there is a source to read it from.
        /// </summary>
        private void EffectProgress(int source, int target, EffectStats stats, EffectProgressComponentList.EffectProgress progress) {
            if (source != -1 && logic.Lookup.EffectStats[source].LogicOnly) {
                return;
            }

            if (OnEffectProgressed != null) {
                OnEffectProgressed(source != -1 ? logic.Lookup.Visual[source] : null, target != -1 ? logic.Lookup.Visual[target] : null, stats, progress);
            }
        }

        /// <summary>
        /// Only positional effects report movement; the position is passed on in logic units.
        /// </summary>
        private void EffectMoved(int source, float pos, EffectStats stats) {
            if (logic.Lookup.EffectStats[source].LogicOnly) {
                return;
            }
            if (stats.Positional && OnPositionalEffectMoved != null) {
                OnPositionalEffectMoved(source, pos, stats);
            }
        }

        /// <summary>
        /// The LogicOnly flag is read from the component, but the positional choice uses the stats
        /// argument, whereas EffectAdded reads both from the component.
        /// </summary>
        private void EffectStopped(int source, int target, EffectStats stats) {
            if (logic.Lookup.EffectStats[source].LogicOnly) {
                return;
            }

            if (GetOwner(source) != -1 && !stats.Positional) {
                if (OnEffectEnded != null) {
                    // The owning side's entity is used as the visual source here, as in EffectAdded.
                    // A target of -1 is sent as null.
                    OnEffectEnded(logic.Lookup.Visual[GetOwner(source)], target != -1 ? logic.Lookup.Visual[target] : null, stats);
                }
            }
            else {
                if (OnPositionalEffectEnded != null) {
                    OnPositionalEffectEnded(source, stats);
                }
            }
        }

        /// <summary>
        /// Copies the current Health into the visual before raising, so listeners read the updated
        /// value; the visual's Health is only refreshed when OnUnitDamaged has a subscriber.
        /// </summary>
        private void UnitDamaged(int damagedEntity) {
            if (OnUnitDamaged != null) {
                logic.Lookup.Visual[damagedEntity].Health = logic.Lookup.Health[damagedEntity];
                OnUnitDamaged(logic.Lookup.Visual[damagedEntity]);
            }
        }

        /// <summary>
        /// Same refresh-then-raise order as UnitDamaged, for critical hits.
        /// </summary>
        private void UnitCriticallyDamaged(int damagedEntity) {
            if (OnUnitCriticallyDamaged != null) {
                logic.Lookup.Visual[damagedEntity].Health = logic.Lookup.Health[damagedEntity];
                OnUnitCriticallyDamaged(logic.Lookup.Visual[damagedEntity]);
            }
        }

        /// <summary>
        /// Same refresh-then-raise order as UnitDamaged, for heals.
        /// </summary>
        private void UnitHealed(int healedEntity) {
            if (OnUnitHealed != null) {
                logic.Lookup.Visual[healedEntity].Health = logic.Lookup.Health[healedEntity];
                OnUnitHealed(logic.Lookup.Visual[healedEntity]);
            }
        }

        /// <summary>
        /// The position is the attacker's aim spot in logic units, scaled here into visual units.
        /// </summary>
        private void SplashHit(int attacker, float position) {
            if (OnSplashHit != null) {
                OnSplashHit(logic.Lookup.Visual[attacker], position * logicToVisualScale);
            }
        }

        private void Hit(int attacker, int target) {
            if (OnHit != null) {
                OnHit(logic.Lookup.Visual[attacker], logic.Lookup.Visual[target]);
            }
        }

        /// <summary>
        /// Checks Projectile, then Stats, then Character, and only for events that have
        /// subscribers, so an entity matches at most one creation event. For units and characters,
        /// the current Health is copied into both Health and MaxHealth, and units also receive the
        /// visual of the owning side's entity. The slow check afterwards is separate, so an entity
        /// that was already slowed before its visual existed still gets OnSlowApplied.
        /// </summary>
        private void VisualAdded(int entity) {
            if (OnProjectileCreated != null && logic.Manager.EntityHas(entity, logic.Lookup.Projectile.Id)) {
                OnProjectileCreated(logic.Lookup.Visual[entity]);
            }
            else if (OnUnitCreated != null && logic.Manager.EntityHas(entity, logic.Lookup.Stats.Id)) {
                logic.Lookup.Visual[entity].Health = logic.Lookup.Health[entity];
                logic.Lookup.Visual[entity].MaxHealth = logic.Lookup.Health[entity];
                OnUnitCreated(logic.Lookup.Visual[entity], logic.Lookup.Visual[GetOwner(entity)]);
            }
            else if (OnCharacterCreated != null && logic.Manager.EntityHas(entity, logic.Lookup.Character.Id)) {
                logic.Lookup.Visual[entity].Health = logic.Lookup.Health[entity];
                logic.Lookup.Visual[entity].MaxHealth = logic.Lookup.Health[entity];
                OnCharacterCreated(logic.Lookup.Visual[entity]);
            }

            if (OnSlowApplied != null && logic.Manager.EntityHas(entity, logic.Lookup.StatusSlow.Id)) {
                OnSlowApplied(logic.Lookup.Visual[entity], logic.Lookup.StatusSlow.Factor);
            }
        }

        /// <summary>
        /// Entities without a visual are destroyed silently.
        /// </summary>
        private void EntityDestroyed(int entity) {
            if (OnEntityDestroyed != null && HasVisual(entity)) {
                OnEntityDestroyed(logic.Lookup.Visual[entity]);
            }
        }

        /// <summary>
        /// Tried in order: a unit with Stats is reported as dying, the player entity records a loss
        /// and the enemy entity records a win. The record is only updated when the matching event
        /// has a subscriber. Because these are else-ifs, an entity with Stats falls through to the
        /// id checks only when OnUnitDying is null.
        /// </summary>
        private void HealthRemoved(int entity) {
            if (OnUnitDying != null && logic.Manager.EntityHas(entity, logic.Lookup.Stats.Id)) {
                OnUnitDying(logic.Lookup.Visual[entity]);
            }
            else if (entity == logic.PlayerId) {
                if (OnLoss != null) {
                    logic.Recording.GameLost();
                    OnLoss(logic.Recording);
                }
            }
            else if (entity == logic.EnemyId) {
                if (OnVictory != null) {
                    logic.Recording.GameWon();
                    OnVictory(logic.Recording);
                }
            }
        }

        /// <summary>
        /// A single target goes into slot 0 and is reported with count 1, leaving the rest of the
        /// buffer untouched.
        /// </summary>
        private void UnitCast(string castEffect, int source, int target) {
            if (OnUnitCast != null) {
                visualBuffer[0] = logic.Lookup.Visual[target];
                OnUnitCast(castEffect, logic.Lookup.Visual[source], visualBuffer, 1);
            }
        }

        /// <summary>
        /// Fills the buffer in target order, with the index increment inside the subscript; for 3
        /// targets, slots 0 to 2 are written and count ends at 3.
        /// </summary>
        private void UnitCastAoE(string castEffect, int source, List<int> targets) {
            if (OnUnitCast != null) {
                int count = 0;
                while (count < targets.Count && count < MaxAoECastTargets) {
                    visualBuffer[count] = logic.Lookup.Visual[targets[count++]];
                }
                OnUnitCast(castEffect, logic.Lookup.Visual[source], visualBuffer, count);
            }
        }

        // Helpers /////////////////////////////////////////////////////////////////////
        private int GetOwner(int entity)
        {
            // The player's team is compared first, then the enemy's; if the entity shares neither
            // team, the result is -1, which callers treat as unowned.
            if (logic.Lookup.Team[entity] == logic.Lookup.Team[logic.PlayerId])
            {
                return logic.PlayerId;
            }
            if (logic.Lookup.Team[entity] == logic.Lookup.Team[logic.EnemyId])
            {
                return logic.EnemyId;
            }
            return -1;
        }

        /// <summary>
        /// Sends the mission record as it stands, without calling GameWon or GameLost on it.
        /// </summary>
        public void RaiseOnQuit() {
            if (OnQuit != null) {
                OnQuit(logic.Recording);
            }
        }
    }
}
