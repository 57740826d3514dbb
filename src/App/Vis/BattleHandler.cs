/*
 * Turns battle events into visuals, sound, UI events and end-of-battle flow. Unit lifecycle
 * callbacks add units to or remove them from BattleVisual.Manager. Status, aura, cast and
 * positional callbacks start effects on BattleVisual.Effects under string keys, and the matching
 * removal callbacks cancel them by rebuilding the same key. When a battle ends, OnBattleWon or
 * OnBattleLost stores the mission record, disables touch input and schedules BattleFinished.
 * BattleFinished either opens a win/lose window or, during the tutorial flow, sends a
 * finish-mission request whose response is handled by OnFinishMissionResponse, which reads the
 * ownedUnits snapshot taken just before the request.
 */
using System;
using System.Collections.Generic;
using App.Battle;
using App.Battle.Components;
using App.Net.Api;
using App.Tut;
using App.Ui;
using App.Ui.Data;
using App.Vis;
using App.Vis.Eff;
using App.WthOMat;
using Lib.Anal;
using Lib.Ui;
using Lib.Ui.Evt;
using Lib.Vis;
using UnityEngine;
using UnityEngine.Events;
using Event = Lib.Ui.Evt.Event;

namespace App.Vis
{
    /// <summary>
    /// Most handlers cast their IVisualUnit argument to Visual with 'as' and use the result
    /// directly, so each unit passed in must be a Visual. Any other type gives null and throws a
    /// NullReferenceException at the first member access.
    /// </summary>
    public class BattleHandler
    {
        private BattleVisual BattleVisual { get; set; }
        private EventReporter Reporter { get; set; }

        /// <summary>
        /// Filled by BattleFinished from the user's card keys just before a tutorial finish-mission
        /// request is sent. OnFinishMissionResponse then passes it to the chest window as
        /// OwnedUnits, so it holds the cards owned before that mission's rewards. It stays empty if
        /// no such request has been made.
        /// </summary>
        private List<string> ownedUnits = new List<string>();
        public BattleHandler(BattleVisual battleVisual, EventReporter reporter)
        {
            BattleVisual = battleVisual;
            Reporter = reporter;
        }

        public void OnUnitAttacking(IVisualUnit attacker, IVisualUnit target)
        {
            BattleVisual.Effects.StartAttackEffect(attacker, target);
        }

        public void OnCharacterCreated(IVisualUnit unit)
        {
            BattleVisual.Manager.Add(unit);
        }

        public void OnProjectileCreated(IVisualUnit unit)
        {
            BattleVisual.Manager.Add(unit);
        }

        public void OnEnergyKillCharge(IVisualUnit unit, float charge)
        {
        }

        /// <summary>
        /// Every created unit is registered with the manager. The summon effect and summon sound
        /// play only when an owner is given, so units created with a null owner appear without
        /// them.
        /// </summary>
        public void OnUnitCreated(IVisualUnit unit, IVisualUnit owner)
        {
            BattleVisual.Manager.Add(unit);

            if (owner != null)
            {
                BattleVisual.Effects.StartSummonEffect(unit, owner);
                BattleVisual.SoundHandler.OnUnitSummoned(unit, owner);
            }
        }

        public void OnFriendSummoned(List<int> list)
        {
            UnityEngine.Debug.Log("OnFriendSummoned");
        }

        public void OnEntityDestroyed(IVisualUnit unit)
        {
            var removed = BattleVisual.Manager.Remove(unit);
        }

        /// <summary>
        /// The order matters here: the record is pushed, the delayed BattleFinished is scheduled,
        /// input is disabled, and then the BattleFinished UI event is sent at once, well before the
        /// result window opens.
        /// </summary>
        public void OnBattleWon(MissionRecord missionRecord)
        {
            // The last finished mission is saved only for PvE battles whose episode is not
            // "Tutorial". Tutorial missions and other modes leave the saved value as it was.
            if (BattleVisual.Context.BattleSession.BattleMode == BattleModes.Pve
                && !BattleVisual.Context.BattleSession.CurrentMission.EpisodeId.Equals("Tutorial"))
            {
                Root.Instance.DataSaver.Save("LastFinishedMission", BattleVisual.Context.BattleSession.CurrentMission.Id);
            }

            // Every entity in VisualEntities must be a Visual, and every projectile must be a
            // ProjectileVisual; otherwise the 'as' casts give null and throw.
            var projectiles = BattleVisual.Manager.VisualEntities.FindAll(x => (x as Visual).Type == Visual.VisType.Projectile);
            projectiles.ForEach(x => (x as ProjectileVisual).SwitchToManualMode());

            // On a win, the enemy-side units are selected and set to the ToDying animation state.
            var friends = BattleVisual.Manager.VisualEntities.FindAll(x => (x as Visual).Type == Visual.VisType.Unit && (x as Visual).Side == CombatSide.Enemy);
            friends.ForEach(x => x.SetAnimationState(AnimationStates.ToDying));

            // OnFinishMissionResponse later pops this entry instead of receiving the record, so
            // the push has to happen here before BattleFinished can send a finish request.
            Root.instance.PersistentData.PushData(RCUiConfig.DataKey.MissionRecord, missionRecord);

            // BattleFinished and the victory sound run through the battle scheduler with a delay
            // of 3f, not immediately.
            BattleVisual.Context.BattleSession.BattleScheduler.Schedule(() =>
            {
                BattleFinished(true, missionRecord);
                BattleVisual.SoundHandler.OnBattleWon();

            }, 3f);

            BattleVisual.Context.BattleEnv.TouchManager.Enabled = false;
            new Event(Types.BattleFinished, string.Empty, null).Send();

        }

        /// <summary>
        /// Mirrors OnBattleWon, except that it selects player-side units for the dying state, plays
        /// the loss sound and does not save LastFinishedMission.
        /// </summary>
        public void OnBattleLost(MissionRecord missionRecord)
        {
            var projectiles = BattleVisual.Manager.VisualEntities.FindAll(x => (x as Visual).Type == Visual.VisType.Projectile);
            projectiles.ForEach(x => (x as ProjectileVisual).SwitchToManualMode());

            var friends = BattleVisual.Manager.VisualEntities.FindAll(x => (x as Visual).Type == Visual.VisType.Unit && (x as Visual).Side == CombatSide.Player);
            friends.ForEach(x => x.SetAnimationState(AnimationStates.ToDying));

            Root.instance.PersistentData.PushData(RCUiConfig.DataKey.MissionRecord, missionRecord);

            BattleVisual.Context.BattleSession.BattleScheduler.Schedule(() =>
            {
                BattleFinished(false, missionRecord);

                BattleVisual.SoundHandler.OnBattleLost();
            }, 3f);

            BattleVisual.Context.BattleEnv.TouchManager.Enabled = false;
            new Event(Types.BattleFinished, string.Empty, null).Send();
        }

        /// <summary>
        /// These use-button handlers all work the same way: the button is used only while it
        /// reports Available, and otherwise the press is silently ignored.
        /// </summary>
        public void OnUnitUse(BattleButtonController unit)
        {
            if (unit.Params.BattleButton.Available)
            {
                unit.Params.BattleButton.Use();
            }
        }

        public void OnSkillUse(BattleButtonController unit)
        {
            if (unit.Params.BattleButton.Available)
            {
                unit.Params.BattleButton.Use();
            }
        }

        public void OnConsumableUse(BattleButtonController unit)
        {
            if (unit.Params.BattleButton.Available)
            {
                unit.Params.BattleButton.Use();
            }
        }

        public void OnFriendUse(BattleButtonController unit)
        {
            if (unit.Params.BattleButton.Available)
            {
                unit.Params.BattleButton.Use();
            }
        }

        public void OnEnergyUpgradeUse(BattleButtonController unit)
        {
            if (unit.Params.BattleButton.Available)
            {
                unit.Params.BattleButton.Use();
            }
        }

        public void OnPlayerEnergyFull()
        {
            new Event(Types.PlayerEnergyFull, string.Empty, null).Send();
        }

        /// <summary>
        /// The impact effect starts at once. The sound-visual effect from StartSfxEffect may start
        /// later, because it waits for a prefab load.
        /// </summary>
        public void OnHit(IVisualUnit attacker, IVisualUnit receiver)
        {
            BattleVisual.Effects.StartImpactEffect(attacker, receiver);
            StartSfxEffect(attacker, receiver);
        }

        public void OnSplashHit(IVisualUnit attacker, float distance)
        {
            BattleVisual.Effects.StartSplashEffect(attacker, distance);
        }

        public void OnUnitDamaged(IVisualUnit unit)
        {
            BattleVisual.Effects.StartFlashEffect(unit);
            (unit as Visual).OnDamage();
        }

        /// <summary>
        /// The dying effect is started with 1f, and all of the unit's particle effects are turned
        /// off.
        /// </summary>
        public void OnUnitDying(IVisualUnit unit)
        {
            BattleVisual.Effects.StartDyingEffect(unit, 1f);
            (unit as Visual).DisableAllParticleEffects();
        }

        public void OnEffectStarted(IVisualUnit source, IVisualUnit target, EffectStats effect)
        {
            BattleVisual.Effects.StartCastEffect(source, target, effect, Reporter);
        }

        public void OnEffectEnded(IVisualUnit source, IVisualUnit target, EffectStats effect)
        {
        }

        /// <summary>
        /// Each status effect is started under a key made of a prefix plus the unit's Id. For
        /// example, a unit with Id 7 gets "Slowed7", and OnSlowRemoved cancels exactly that string,
        /// so the apply and remove prefixes must stay the same. Projectiles get no effect here; the
        /// call is only logged as an error.
        /// </summary>
        public void OnSlowApplied(IVisualUnit visual, float coef)
        {
            if ((visual as Visual).Type != Visual.VisType.Projectile)
            {
                BattleVisual.Effects.StartStatusEffect(visual, "Slowed", "Slowed" + visual.Id);
            }
            else
            {
                Dbg.Log.Error("BattleHandler.OnSlowApplied() on projectile " + (visual as Visual).name);
            }
        }

        public void OnSlowRemoved(IVisualUnit visual)
        {
            BattleVisual.Effects.Cancel("Slowed" + visual.Id);
        }

        public void OnFearApplied(IVisualUnit visual)
        {
            if ((visual as Visual).Type != Visual.VisType.Projectile)
            {
                (visual as Visual).OnFearApplied();
            }
            else
            {
                Dbg.Log.Error("BattleHandler.OnFearApplied() on projectile " + (visual as Visual).name);
            }
        }

        public void OnFearRemoved(IVisualUnit visual)
        {
            (visual as Visual).OnFearRemoved();
        }

        public void OnPoisonApplied(IVisualUnit visual)
        {
            if ((visual as Visual).Type != Visual.VisType.Projectile)
            {
                BattleVisual.Effects.StartStatusEffect(visual, "Poison", "Poison" + visual.Id);
            }
            else
            {
                Dbg.Log.Error("BattleHandler.OnPoisonApplied() on projectile " + (visual as Visual).name);
            }
        }

        public void OnPoisonRemoved(IVisualUnit visual)
        {
            BattleVisual.Effects.Cancel("Poison" + visual.Id);
        }

        public void OnUnitCriticallyDamaged(IVisualUnit visual)
        {
            BattleVisual.Effects.StartStatusEffect(visual, "CriticalHit", "CriticalHit" + visual.Id);
            BattleVisual.Effects.StartFlashEffect(visual);
            (visual as Visual).OnDamage();
        }

        /// <summary>
        /// Unlike the other status handlers, a projectile here is logged as a warning rather than
        /// an error.
        /// </summary>
        public void OnBerserkApplied(IVisualUnit visual, float coef)
        {
            if ((visual as Visual).Type != Visual.VisType.Projectile)
            {
                BattleVisual.Effects.StartStatusEffect(visual, "Berserk", "Berserk" + visual.Id);
            }
            else
            {
                Dbg.Log.Warning("BattleHandler.OnBerserkApplied() on projectile " + (visual as Visual).name);
            }
        }

        public void OnHasteApplied(IVisualUnit visual, float coef)
        {
            if ((visual as Visual).Type != Visual.VisType.Projectile)
            {
                // The effect asset name is "CastHaste", but the key prefix is "Haste", which is
                // what OnHasteRemoved cancels.
                BattleVisual.Effects.StartStatusEffect(visual, "CastHaste", "Haste" + visual.Id);
            }
            else
            {
                Dbg.Log.Error("BattleHandler.OnHasteApplied() on projectile " + (visual as Visual).name);
            }
        }

        public void OnHasteRemoved(IVisualUnit visual)
        {
            BattleVisual.Effects.Cancel("Haste" + visual.Id);
        }

        public void OnBerserkRemoved(IVisualUnit visual)
        {
            BattleVisual.Effects.Cancel("Berserk" + visual.Id);
        }

        public void OnInvulnerableApplied(IVisualUnit visual)
        {
            if ((visual as Visual).Type != Visual.VisType.Projectile)
            {
                BattleVisual.Effects.StartStatusEffect(visual, "Invulnerable", "Invulnerable" + visual.Id);
            }
            else
            {
                Dbg.Log.Error("BattleHandler.OnInvulnerableApplied() on projectile " + (visual as Visual).name);
            }
        }

        public void OnInvulnerableRemoved(IVisualUnit visual)
        {
            BattleVisual.Effects.Cancel("Invulnerable" + visual.Id);
        }

        public void OnDazedApplied(IVisualUnit visual)
        {
            BattleVisual.Effects.StartStatusEffect(visual, "Stunned", "Stunned" + visual.Id);
        }

        public void OnDazedRemoved(IVisualUnit visual)
        {
            BattleVisual.Effects.Cancel("Stunned" + visual.Id);
        }

        public void OnUnitHealed(IVisualUnit visual)
        {
            if ((visual as Visual).Type != Visual.VisType.Projectile)
            {
                // Adding Time.realtimeSinceStartup makes every heal key different, so repeated
                // heals on the same unit each start their own effect. No handler cancels these by
                // key.
                BattleVisual.Effects.StartStatusEffect(visual, "Heal", "Heal" + visual.Id + Time.realtimeSinceStartup);
            }
        }

        public void OnItemLooted(IVisualUnit visual, string id)
        {
            BattleVisual.Factory.CreateDropItem(visual as Visual, id);
        }

        public void OnUnitTimeSpeedChanged(IVisualUnit visual, float speed)
        {
            (visual as Visual).SetAnimatorSpeed(speed);
        }

        public void OnPolymorphApplied(IVisualUnit visual)
        {
            BattleVisual.Effects.StartStatusEffect(visual, "Polymorph", "Polymorph" + visual.Id);
        }

        public void OnPolymorphRemoved(IVisualUnit visual)
        {
            BattleVisual.Effects.Cancel("Polymorph" + visual.Id);
        }

        /// <summary>
        /// Stealth fades the unit through StartTransparencyEffect. OnStealthRemoved does not cancel
        /// that effect; it sets the object's alpha straight back to 1.
        /// </summary>
        public void OnStealthApplied(IVisualUnit visual)
        {
            BattleVisual.Effects.StartTransparencyEffect(visual, 1f, 0.5f, 0.1f);
        }

        public void OnStealthRemoved(IVisualUnit visual)
        {
            (visual as Visual).gameObject.SetAlpha(1f);
        }

        /// <summary>
        /// Maps a cast name to one or more status effects. Some branches start them on the caster,
        /// others on each of the first sourceCount entries of sources. A projectile caster is
        /// logged and ignored, and a cast name that matches no branch starts nothing.
        /// </summary>
        public void OnUnitCast(string castEffectName, IVisualUnit caster, IVisualUnit[] sources, int sourceCount)
        {
            if ((caster as Visual).Type == Visual.VisType.Projectile)
            {
                Dbg.Log.Error("BattleHandler.OnUnitCast() on projectile " + (caster as Visual).name);
                return;
            }

            string effectName = string.Empty, fullName = string.Empty;
            // Each onEffectCreated callback assigns its effect to this local, so a later callback
            // overwrites an earlier one. After the branches run, this holds the last effect that
            // was handed back.
            IEffect effect = null;

            if (castEffectName == "CastHeal")
            {
                effectName = "CastHeal";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastBerserk")
            {
                effectName = "CastBerserk";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastPolymorph" || castEffectName == "CastChicken")
            {
                // "CastPolymorph" and "CastChicken" both play the same "CastChicken" effect.
                effectName = "CastChicken";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastRessurection")
            {
                // Resurrection starts two effects. First comes a unit-cast effect across the
                // sources, which has no creation callback. Then comes a status effect on the
                // caster, and only that one can reach the Looped reset below.
                effectName = "CastReceiverResurrection";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartUnitCastEffect(effectName, caster, sources, sourceCount, fullName);

                effectName = "CastResurrection";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastAlchemistSuicide")
            {
                effectName = "CastAlchemistSuicide";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastBomb")
            {
                // A "CastBomb" cast plays the asset named "CastBomb2".
                effectName = "CastBomb2";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastPoisen")
            {
                effectName = "CastPoisen";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastSlow")
            {
                effectName = "CastSlow";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastWaveOfIce")
            {
                effectName = "CastWaveOfIce";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastTeleportStart")
            {
            }
            else if (castEffectName == "CastTeleportEnd")
            {
                // "CastTeleportStart" has no visual. "CastTeleportEnd" plays "TeleportStartEnd" on
                // each of the first sourceCount sources, keyed by each source's own Id.
                effectName = "TeleportStartEnd";
                // sourceCount must not exceed sources.Length, or indexing throws. A count of zero
                // starts nothing.
                for (var i = 0; i < sourceCount; ++i)
                {
                    fullName = effectName + sources[i].Id;
                    BattleVisual.Effects.StartStatusEffect(sources[i], effectName, fullName, onEffectCreated: (eff) => effect = eff);
                }
            }
            else if (castEffectName == "CastInvulnerable")
            {
                effectName = "CastInvulnerability";
                for (var i = 0; i < sourceCount; ++i)
                {
                    fullName = effectName + sources[i].Id;
                    BattleVisual.Effects.StartStatusEffect(sources[i], effectName, fullName, onEffectCreated: (eff) => effect = eff);
                }
            }
            else if (castEffectName == "CastArrowShower")
            {
                effectName = "CastArrowShower";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastFreeze")
            {
                effectName = "CastFreeze";
                for (var i = 0; i < sourceCount; ++i)
                {
                    fullName = effectName + sources[i].Id;
                    BattleVisual.Effects.StartStatusEffect(sources[i], effectName, fullName, onEffectCreated: (eff) => effect = eff);
                }
                // After each frozen source gets its effect, the caster also gets a separate
                // "CasterFreeze" effect keyed by the caster's Id.
                effectName = "CasterFreeze";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "Execute")
            {
                effectName = "Executed";
                for (var i = 0; i < sourceCount; ++i)
                {
                    fullName = effectName + sources[i].Id;
                    BattleVisual.Effects.StartStatusEffect(sources[i], effectName, fullName, onEffectCreated: (eff) => effect = eff);
                }
            }
            else if (castEffectName == "CastMindControl")
            {
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, castEffectName, fullName, onEffectCreated: (eff) => effect = eff);
                BattleVisual.Effects.StartStatusEffect(caster, "CastWaveOfFlowers", fullName, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastEnergyPump")
            {
                effectName = "CastEnergyPump";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);

                // These pump and backfire casts also send an EffectStarted UI event carrying the
                // effect name, but only when the caster is on the player side.
                if ((caster as Visual).Side == CombatSide.Player)
                {
                    new Event(Types.EffectStarted, effectName).Send();
                }
            }
            else if (castEffectName == "CastEnergyBackfire")
            {
                effectName = "CastEnergyBackfire";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
                if ((caster as Visual).Side == CombatSide.Player)
                {
                    new Event(Types.EffectStarted, effectName).Send();
                }
            }
            else if (castEffectName == "CastUserSkillPump")
            {
                effectName = "CastUserSkillPump";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
                if ((caster as Visual).Side == CombatSide.Player)
                {
                    new Event(Types.EffectStarted, effectName).Send();
                }
            }
            else if (castEffectName == "CastUserSkillBackfire")
            {
                effectName = "CastUserSkillBackfire";
                fullName = effectName + caster.Id;
                BattleVisual.Effects.StartStatusEffect(caster, effectName, fullName, onEffectCreated: (eff) => effect = eff);
                if ((caster as Visual).Side == CombatSide.Player)
                {
                    new Event(Types.EffectStarted, effectName).Send();
                }
            }
            else if (castEffectName == "CastAoEMindControl")
            {
                // The AoE casts use the incoming cast name both as the effect name and as the key
                // prefix.
                BattleVisual.Effects.StartStatusEffect(caster, castEffectName, castEffectName + caster.Id, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastAoEPoison")
            {
                BattleVisual.Effects.StartStatusEffect(caster, castEffectName, castEffectName + caster.Id, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastAoEKnockback")
            {
                BattleVisual.Effects.StartStatusEffect(caster, castEffectName, castEffectName + caster.Id, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastAoEBurn")
            {
                BattleVisual.Effects.StartStatusEffect(caster, castEffectName, castEffectName + caster.Id, onEffectCreated: (eff) => effect = eff);
            }
            else if (castEffectName == "CastAoESlow")
            {
                BattleVisual.Effects.StartStatusEffect(caster, castEffectName, castEffectName + caster.Id, onEffectCreated: (eff) => effect = eff);
            }

            // The effect last captured is made non-looping, so the cast plays once. This happens
            // only if onEffectCreated has already run by this point and the effect is a
            // BaseEffect; effects captured earlier in the loops are not reset.
            if (effect != null && effect as BaseEffect != null)
            {
                (effect as BaseEffect).Looped = false;
            }
        }

        /// <summary>
        /// Starts a looping aura effect on the unit. Non-status auras are keyed by the aura's enum
        /// name plus the Id. Status auras pick their name from the status value.
        /// </summary>
        public void OnAuraAdded(IVisualUnit visual, AuraTypes aura, UnitStatuses unitStatuses)
        {
            string effectName = string.Empty, fullName = string.Empty;
            // For a StatusAura with no status (None), both names stay empty and the call still goes
            // ahead with them.
            if (aura != AuraTypes.StatusAura)
            {
                effectName = aura.ToString();
                fullName = aura.ToString() + visual.Id;
            }
            else if (unitStatuses != UnitStatuses.None)
            {
                // Slow maps to "ChillingAura" and Haste to "HasteAura". Any other status becomes
                // "Cast" plus its enum name; for example, Poison would give "CastPoison" with the
                // key "CastPoison" plus the Id.
                if (unitStatuses == UnitStatuses.Slow)
                {
                    effectName = "ChillingAura";
                    fullName = effectName + visual.Id;
                }
                else if (unitStatuses == UnitStatuses.Haste)
                {
                    effectName = "HasteAura";
                    fullName = effectName + visual.Id;
                }
                else
                {
                    effectName = "Cast" + unitStatuses.ToString();
                    fullName = effectName + visual.Id;
                }
            }
            // Unlike OnUnitCast, the created effect is set to Looped = true, so it keeps playing
            // until it is cancelled.
            BattleVisual.Effects.StartStatusEffect(visual, effectName, fullName, onEffectCreated: (effect) =>
            {
                if (effect as BaseEffect != null)
                {
                    (effect as BaseEffect).Looped = true;
                }
            });
        }

        /// <summary>
        /// Positional effects are placed on the x axis only, at (position, 0, 0). Any stats that
        /// are neither "MeteorStormStrike" by name nor "Hurricane" by type start nothing.
        /// </summary>
        public void OnPositionalEffectStarted(int id, float position, EffectStats stats)
        {
            if (stats.Name == "MeteorStormStrike")
            {
                var effectName = "MeteorEffectChainer";
                // The meteor chainer is started with a null key, so the later Moved and Ended
                // handlers cannot find it under "PosEff" plus id.
                BattleVisual.Effects.StartWorldPositionEffect(new Vector3(position, 0f, 0f), effectName, true, null);
            }
            else if (stats.Type == "Hurricane")
            {
                var effectName = "HurricaneEffect";
                // The hurricane is registered as "PosEff" plus id. That is the key
                // OnPositionalEffectMoved and OnPositionalEffectEnded look up, so the id must stay
                // the same across the three calls.
                BattleVisual.Effects.StartWorldPositionEffect(new Vector3(position, 0f, 0f), effectName, true, "PosEff" + id);
            }
        }

        public void OnPositionalEffectMoved(int id, float position, EffectStats effectStats)
        {
            // If nothing is registered under this key, or the effect is not a BaseEffect, the move
            // is ignored. This covers the meteor chainer as well.
            var effect = BattleVisual.Effects.GetEffect("PosEff" + id) as BaseEffect;
            if (effect != null)
            {
                effect.SetPositionX(position);
            }
        }

        public void OnPositionalEffectEnded(int id, EffectStats stats)
        {
            // The effect is cancelled by its instance rather than by its key. A missing effect is
            // ignored.
            var effect = BattleVisual.Effects.GetEffect("PosEff" + id) as BaseEffect;
            if (effect != null)
            {
                BattleVisual.Effects.Cancel(effect);
            }
        }

        /// <summary>
        /// Mind control starts two keyed effects on the unit, and OnMindControlRemoved cancels both
        /// by the same keys.
        /// </summary>
        public void OnMindControlApplied(IVisualUnit visual)
        {
            BattleVisual.Effects.StartStatusEffect(visual, "FlipEffect", "FlipEffect" + visual.Id);
            BattleVisual.Effects.StartStatusEffect(visual, "MindControl", "MindControl" + visual.Id);
        }

        public void OnMindControlRemoved(IVisualUnit visual)
        {
            BattleVisual.Effects.Cancel("FlipEffect" + visual.Id);
            BattleVisual.Effects.Cancel("MindControl" + visual.Id);
        }

        /// <summary>
        /// For non-status auras, the key built here matches the one OnAuraAdded creates, so that
        /// aura's effect is cancelled. A StatusAura with the status None does nothing.
        /// </summary>
        public void OnAuraRemoved(IVisualUnit visual, AuraTypes aura, UnitStatuses unitStatuses)
        {
            if (aura != AuraTypes.StatusAura)
            {
                BattleVisual.Effects.Cancel(aura.ToString() + visual.Id);
            }
            else if (unitStatuses != UnitStatuses.None)
            {
                var effectName = "Cast" + unitStatuses.ToString();
                BattleVisual.Effects.StartStatusEffect(visual, effectName, effectName + visual.Id);
            }
        }

        public void OnEffectProgress(IVisualUnit source, IVisualUnit target, EffectStats stats, EffectProgressComponentList.EffectProgress progress)
        {
            // The "HurryUp" effect is started at the world origin only for MeteorStorm progress
            // reports whose Progress equals -2.
            if (stats.Name == "MeteorStorm" && progress.Progress == -2)
            {
                var effectName = "HurryUp";
                BattleVisual.Effects.StartWorldPositionEffect(Vector3.zero, effectName, true, null);
            }
        }

        /// <summary>
        /// Plays a hit sound-visual only when the source's prototype has "weaponType" custom data.
        /// The prefab loads in a coroutine on Root, so the effect starts in the load callback,
        /// after OnHit has returned.
        /// </summary>
        private void StartSfxEffect(IVisualUnit src, IVisualUnit target)
        {
            var weaponTypeCustomDataOnSrc = (src as Visual).Prototype.GetCustomData("weaponType");
            if (weaponTypeCustomDataOnSrc != null)
            {
                Root.Instance.StartCoroutine(Root.Instance.Res.LoadPrefab("Prefabs/Battle/Effects/SfxVisualList", prefab =>
                {
                    // A random effect for the weapon type is chosen from the prefab's
                    // SfxVisualList, then started on the target under the effect name plus the
                    // target's Id.
                    var sfxEffect = prefab.GetComponent<SfxVisualList>().GetRandomEffect(weaponTypeCustomDataOnSrc.Value);

                    var limiterParams = new SfxVisualEffectLimiter.Params()
                    {
                        Visual = target as Visual
                    };

                    // The limiter can veto the effect for this target. An effect that starts is
                    // recorded with MarkStartedEffect, so later calls can be throttled against it.
                    if (BattleVisual.Effects.Limiter.CanStartEffect("SfxVisual", sfxEffect, limiterParams))
                    {
                        BattleVisual.Effects.StartStatusEffect(target, sfxEffect, sfxEffect + target.Id);

                        BattleVisual.Effects.Limiter.MarkStartedEffect("SfxVisual", sfxEffect, null);
                    }
                }));
            }
        }

        /// <summary>
        /// Runs after the scheduler delay. Hotseat opens the WthOMat win/lose window with the arena
        /// id. Modes other than Hotseat and PvE open the standard window with the arena id. PvE
        /// either sends a finish request or opens the standard window without an arena id.
        /// </summary>
        private void BattleFinished(bool won, MissionRecord missionRecord)
        {
            if (missionRecord.Mode == BattleModes.Hotseat)
            {
                BattleVisual.Context.UIManager.WindowManager.OpenWindow(WthOMatRCUiConfig.Window.WthOMatWinLoseWindow, new BattleVisual.BattleResult
                {
                    Won = won,
                    BattleId = missionRecord.BattleId,
                    Mode = missionRecord.Mode,
                    ArenaId = BattleVisual.Context.BattleSession.BattleParams.Arena
                });
            }
            else if (missionRecord.Mode == BattleModes.Pve)
            {
                // The selected mission must be present in persistent data as a Db.Mission, and
                // FlowMissions must be non-empty. Otherwise selectedM is null or the index Count -
                // 1 is -1, and either case throws.
                var selectedM = Root.Instance.PersistentData.GetData(RCUiConfig.DataKey.SelectedMission) as Db.Mission;
                var flow = Root.Instance.UiManager.Tutorial.FlowV2;

                var lastOne = selectedM.Id.Equals(flow.FlowMissions[flow.FlowMissions.Count - 1]);
                // The finish request is sent in two cases: the tutorial flow can start its next
                // mission and this is not the final flow mission, or this is the final mission and
                // the player lost. A final-mission win, or a non-final mission when the flow
                // cannot continue, opens the win/lose window instead.
                if ((flow.CanStartNextTutMission() && !lastOne) || // tutorial flow but not last mission
                    (lastOne && !missionRecord.IsPlayerVictory())) // last mission and player lost
                {
                    // The card keys are copied before FinishMission is called, so the snapshot
                    // reflects ownership before any reward from this request is applied.
                    ownedUnits = new List<string>(Root.Instance.Session.User.Cards.Keys);

                    Root.Instance.Session.User.Actions.FinishMission(missionRecord.BattleId, missionRecord.Record, OnFinishMissionResponse);
                }
                else
                {
                    BattleVisual.Context.UIManager.WindowManager.OpenWindow(RCUiConfig.Window.WinLoseWindow, new BattleVisual.BattleResult
                    {
                        Won = won,
                        BattleId = missionRecord.BattleId,
                        Mode = missionRecord.Mode
                    });
                }
            }
            else
            {
                BattleVisual.Context.UIManager.WindowManager.OpenWindow(RCUiConfig.Window.WinLoseWindow, new BattleVisual.BattleResult
                {
                    Won = won,
                    BattleId = missionRecord.BattleId,
                    Mode = missionRecord.Mode,
                    ArenaId = BattleVisual.Context.BattleSession.BattleParams.Arena
                });
            }
        }

        private void OnFinishMissionResponse(FinishMissionResponse resp)
        {
            // This takes the record pushed in OnBattleWon or OnBattleLost, not a parameter, so
            // that push must happen before the finish request completes; taken, as the win/lose
            // window takes it, so the next tutorial mission's push is not ignored. A missing or
            // differently typed entry gives null and throws on IsPlayerVictory.
            var mRecord = Root.instance.PersistentData.PopData(RCUiConfig.DataKey.MissionRecord) as MissionRecord;
            // On a loss, the tutorial flow is restarted with StartFlow(false). On a win, the
            // MissionWon event is sent and a chest window may open.
            var flow = Root.Instance.UiManager.Tutorial.FlowV2;

            if (mRecord.IsPlayerVictory())
            {
                new Event(Types.MissionWon, string.Empty, null).Send();

                // A chest window opens only when the reward contains units. A victory with no unit
                // rewards sends MissionWon but opens no window here.
                if (resp.Reward.Units.Count > 0)
                {
                    var c = new ChestData();
                    c.Drops = resp.Reward.Units;
                    // The chest data always uses the id "wooden" and carries the reward's
                    // experience, soft currency and hard currency alongside the dropped units. It
                    // is pushed to persistent data before the window opens.
                    c.ChestId = "wooden";
                    c.UserXp = resp.Reward.Experience;
                    c.SC = resp.Reward.Soft;
                    c.HC = resp.Reward.Hard;
                    Root.Instance.PersistentData.PushData(RCUiConfig.DataKey.ChestData, c);

                    var br = new BattleVisual.BattleResult
                    {
                        Won = true,
                        BattleId = mRecord.BattleId,
                        Mode = mRecord.Mode,
                    };
                    var wc = new WinChestController.ChestParams
                    {
                        BattleResult = br,
                        OwnedUnits = ownedUnits,
                    };
                    BattleVisual.Context.UIManager.WindowManager.OpenWindow(RCUiConfig.Window.WinChestWindow, wc);
                }
            }
            else // lose
            {
                flow.StartFlow(false);
            }

            // Level-end analytics are tracked with the response on both the win path and the loss
            // path.
            AnalyticsManager.Instance.TrackLevelEnd(resp);
        }
    }
}
