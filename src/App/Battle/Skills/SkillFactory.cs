/*
 * Builds per-unit skill tables from perk names. On construction it makes one SkillComponentFactory
 * and uses it to prebuild a catalogue that maps each perk name to a list of event/trigger pairs.
 * CreateSkillsForUnit then copies the matching entries into a new SkillTable, with one slot per
 * recognised perk. The helper methods and the Composer builder assemble those lists, and most
 * timed abilities become three OnMinionThinking triggers. Trigger objects are created once in the
 * catalogue and shared by every unit that gets the perk.
 */
using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Processors;
using JetBrains.Annotations;
using Lib.ECS;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace App.Battle.Skills
{
    public class SkillFactory
    {
        readonly JObject skillDb;
        readonly ComponentLookup lookup;
        /// <summary>
        /// Maps each perk name to its prebuilt setups; it is filled once in the constructor and
        /// only read afterwards, by CreateSkillsForUnit.
        /// </summary>
        readonly Dictionary<string, List<KnownSetup>> known;
        readonly SkillComponentFactory cf;

        public SkillFactory(
            JObject skillDb,
            ComponentLookup lookup,
            SkillContextCache cache,
            HitCalculator hitCalculator,
            ITargetMemory targetMemory,
            IEntityFactory entityFactory,
            BattleRandom rng)
        {
            this.lookup = lookup;
            this.skillDb = skillDb;

            // cf must be assigned before KnownSkills runs, because every catalogue entry is
            // created through it; swapping these two lines would fail with a null reference.
            cf = new SkillComponentFactory(lookup, hitCalculator, targetMemory, entityFactory, rng);
            known = KnownSkills();
        }

        /// <summary>
        /// Each call builds a new catalogue with new trigger instances. The constructor stores one
        /// result in known, and later calls do not change it.
        /// </summary>
        public Dictionary<string, List<KnownSetup>> KnownSkills()
        {
            // Keys are assigned with the indexer, so repeating a name replaces the earlier entry
            // without error.
            var knownSkills = new Dictionary<string, List<KnownSetup>>();

            // The nine trait killers differ only in the trait looked up from a faction or size
            // name, and all of them pass the same 1.3 argument to CreateTraitKiller.
            knownSkills["Villagekiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateTraitKiller(TraitDecoder.GetTraitForFaction("Villagers"), 1.3f));
            knownSkills["Hordekiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateTraitKiller(TraitDecoder.GetTraitForFaction("Horde"), 1.3f));
            knownSkills["Dwarfkiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateTraitKiller(TraitDecoder.GetTraitForFaction("Dwarves"), 1.3f));
            knownSkills["Elfkiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateTraitKiller(TraitDecoder.GetTraitForFaction("Elves"), 1.3f));
            knownSkills["Robotkiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateTraitKiller(TraitDecoder.GetTraitForFaction("Robots"), 1.3f));
            knownSkills["Cosplaykiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateTraitKiller(TraitDecoder.GetTraitForFaction("Cosplayers"), 1.3f));
            knownSkills["Cursedkiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateTraitKiller(TraitDecoder.GetTraitForFaction("Pirates"), 1.3f));
            knownSkills["Punykiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateTraitKiller(TraitDecoder.GetTraitForSize("Small"), 1.3f));
            knownSkills["Giantkiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateTraitKiller(TraitDecoder.GetTraitForSize("Giant"), 1.3f));
            // Status killers take the status component Id from lookup, and that Id is read once
            // here while the catalogue is built.
            knownSkills["Chickenkiller"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateStatusKiller(lookup.StatusChicken.Id, 1.5f));
            knownSkills["Making_it_worse"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateStatusKiller(lookup.StatusPoison.Id, 1.5f));
            knownSkills["Slowing"] = Compose(SkillEvents.OnHitting, cf.CreateStatusEffectOnAttack(UnitStatuses.Slow, 0.3f, 10f));
            knownSkills["Exploiter"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateStatusKiller(lookup.StatusSlow.Id, 1.5f));
            knownSkills["Cheap_Shots"] = Compose(SkillEvents.OnHitting, cf.CreateStatusEffectOnAttack(UnitStatuses.Dazed, 0.3f, 1.5f));
            knownSkills["Unstoppable"] = Compose(SkillEvents.OnMinionThinking, cf.AddStatusOnce(UnitStatuses.Unstoppable, 1000f, 1f));

            //PASSIVES
            knownSkills["Revenge"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateRevengeEffect(0.5f));
            // Two-event skills go through Composer. Here one setup runs on OnMinionThinking and a
            // second on OnAuraPulse, and both land in the same slot of a unit's table.
            knownSkills["Healing_Aura"] = new Composer().
                Add(SkillEvents.OnMinionThinking, cf.CreateAura(AuraTypes.HealingAura, 3f, 0.2f)).
                Add(SkillEvents.OnAuraPulse, cf.CreateHealAura(3f, 0.2f)).
                Build;
            knownSkills["Fire_Aura"] = new Composer().
                Add(SkillEvents.OnMinionThinking, cf.CreateAura(AuraTypes.FireAura, 3f, 0.2f)).
                Add(SkillEvents.OnAuraPulse, cf.CreateDamageAura(3f, 0.3f)).
                Build;
            knownSkills["Chilling_Aura"] = Compose(SkillEvents.OnMinionThinking, cf.CreateStatusAura(UnitStatuses.Slow, 3f, 0f));
            knownSkills["Hard_to_kill"] = Compose(SkillEvents.OnMinionDying, cf.CreateSelfRess(0.3f));
            knownSkills["Wrecking_Ball"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateKnockbackOnAttack(2.5f));
            knownSkills["Living_Bomb"] = Compose(SkillEvents.OnMinionDying, cf.CreateBombOnDeath(1f, 3f, "CastBomb"));
            knownSkills["Poisoner"] = Compose(SkillEvents.OnHitting, cf.CreateStatusEffectOnAttack(UnitStatuses.Poison, 0.25f, 10f));
            knownSkills["Berserker"] = Compose(SkillEvents.OnMinionStunned, cf.CreateHalfHealthBerserk());
            knownSkills["Life_Leech"] = Compose(SkillEvents.OnApplyingDamage, cf.CreateLifeLeech(0.25f));
            // A self-timed ability with min time 0 and max time 10; the Wounded filter is handed
            // to the self-triggering step, not to the effect.
            knownSkills["Blessed_by_the_gods"] = CreateSelfTimedAbility(0f, 10f, cf.CreateTimedSelfStatusEffect(UnitStatuses.Invulnerable, 3f), new FilterConditionWounded());

            //ACTIVES

            knownSkills["Frying_Pan"] = CreateTimedAbility(12f, 25f, 4f, false, false, cf.CreateTimedAngelaWhack(UnitStatuses.Dazed, 2.5f, 4f, 1.0f, 2.5f));
            // Healer1 and Healer2 differ only in the first and last CreateTimedRandomHealEffect
            // arguments. Both use range 8 with friendly true and ignoreSelf false, and both apply
            // FilterConditionWounded.
            knownSkills["Healer1"] = CreateTimedAbility(3f, 8f, 8f, true, false, cf.CreateTimedRandomHealEffect(1, 8f, 3f), new FilterConditionWounded());
            knownSkills["Healer2"] = CreateTimedAbility(3f, 8f, 8f, true, false, cf.CreateTimedRandomHealEffect(2, 8f, 1f), new FilterConditionWounded());
            // Friendly status casts pass friendly true and ignoreSelf true. With no effectName,
            // the name defaults to "Cast" plus the status name, here "CastBerserk".
            knownSkills["CastBerserker1"] = CreateTimedFriendlyStatus(2f, 15f, 8f, UnitStatuses.Berserk, 15f);
            knownSkills["CastBerserker2"] = CreateTimedFriendlyAoEStatus(5f, 20f, 8f, UnitStatuses.Berserk, 15f, 1f);
            // Venomancer1 names "CastPoison", which equals the default, and its FilterIsRangedUnit
            // filter goes to the triggering step.
            knownSkills["Venomancer1"] = CreateTimedHostileStatus(5f, 20f, 12f, UnitStatuses.Poison, 8f, "CastPoison", new FilterIsRangedUnit());
            knownSkills["Venomancer2"] = CreateTimedHostileAoEStatus(3f, 15f, 14f, UnitStatuses.Poison, 8f, 0.5f, new FilterIsRangedUnit());
            // Suicider1 pairs an on-hit AoE bomb with a bomb on death, each on its own event.
            knownSkills["Suicider1"] =
                new Composer().
                    Add(SkillEvents.OnHitting, cf.CreateAoEBombOnAttack(2f, 1f)).
                    Add(SkillEvents.OnMinionDying, cf.CreateBombOnDeath(2f, 1f, "CastBomb")).
                    Build;
            // Mine1 reuses the very same list object, so both perks share one set of trigger
            // instances.
            knownSkills["Mine1"] = knownSkills["Suicider1"];
            // Targeting skills hook OnSearchingForTarget rather than a timed schedule.
            knownSkills["Sniper1"] = Compose(SkillEvents.OnSearchingForTarget, cf.CreateSniperTargetting());
            knownSkills["Mortar1"] = Compose(SkillEvents.OnSearchingForTarget, cf.CreateRandomTargetting(true, 10f));
            knownSkills["Polymorph1"] = CreateTimedAbility(2f, 15f, 10f, false, false, cf.CreatePolymorphCasting(10f, 4f, 0f));
            knownSkills["Polymorph2"] = CreateTimedAbility(10f, 25f, 10f, false, false, cf.CreatePolymorphCasting(10f, 4f, 1f));
            // Custom timed abilities replace the ranged triggering step with the supplied trigger.
            // Resurrection1 and Resurrection2 differ in timing and in the second
            // CreateRessurrection argument.
            knownSkills["Resurrection1"] = CreateCustomTimedAbility(8f, 20f, cf.CreateAvailableSoulTrigger(), cf.CreateRessurrection(0.3f, 1));
            knownSkills["Resurrection2"] = CreateCustomTimedAbility(10f, 25f, cf.CreateAvailableSoulTrigger(), cf.CreateRessurrection(0.3f, 3));
            knownSkills["Execute"] = CreateCustomTimedAbility(5f, 15f, cf.CreateTimedExecuteSelection(0.5f, 3f), cf.CreateTimedExecute());

            // The three Rocketeer tiers step the CreateRandomTargetting argument through 8, 9 and
            // 10, and the first CreateReloadPeriod argument through 3, 4 and 5.
            knownSkills["Rocketeer1"] = new Composer().
                Add(SkillEvents.OnSearchingForTarget, cf.CreateRandomTargetting(true, 8f)).
                Add(SkillEvents.OnAttacking, cf.CreateReloadPeriod(3, 30f)).
                Build;
            knownSkills["Rocketeer2"] = new Composer().
                Add(SkillEvents.OnSearchingForTarget, cf.CreateRandomTargetting(true, 9f)).
                Add(SkillEvents.OnAttacking, cf.CreateReloadPeriod(4, 30f)).
                Build;
            knownSkills["Rocketeer3"] = new Composer().
                Add(SkillEvents.OnSearchingForTarget, cf.CreateRandomTargetting(true, 10f)).
                Add(SkillEvents.OnAttacking, cf.CreateReloadPeriod(5, 30f)).
                Build;
            // Min and max time are both 0 here, and the first CreateAlchemist argument is the only
            // difference between the two tiers.
            knownSkills["Alchemist1"] = CreateCustomTimedAbility(0, 0f, cf.CreateOneTimeTimedTrigger(), cf.CreateAlchemist(true, 3f, 0.3f, 3f, 0.2f, 3f));
            knownSkills["Alchemist2"] = CreateCustomTimedAbility(0, 0f, cf.CreateOneTimeTimedTrigger(), cf.CreateAlchemist(false, 3f, 0.3f, 3f, 0.2f, 3f));
            knownSkills["Drummer1"] = Compose(SkillEvents.OnMinionThinking, cf.CreateStatusAura(UnitStatuses.Haste, 4f, 0f));
            knownSkills["Drummer2"] = Compose(SkillEvents.OnMinionThinking, cf.CreateStatusAura(UnitStatuses.Unstoppable, 4f, 1f));
            knownSkills["Shieldwall2"] = Compose(SkillEvents.OnApplyingDamage, cf.CrateReductionFromRanged(0.5f));
            // Volley splits its work across two events, an attack counter on OnAttacking and the
            // large AoE on OnMinionThinking, both in one slot.
            knownSkills["Volley"] = new Composer().
                Add(SkillEvents.OnAttacking, cf.CreateOnAttackCount(10)).
                Add(SkillEvents.OnMinionThinking, cf.CreateLargeAoE(10f, 1f, "CastArrowShower")).
                Build;
            knownSkills["Wave_of_ice"] = new Composer().
                Add(SkillEvents.OnAttacking, cf.CreateOnAttackCount(4)).
                Add(SkillEvents.OnMinionThinking, cf.CreateChillWave(10f, 7f)).
                Build;
            // Shockfreeze triggers at range 7, while its effect gets a first argument of 10;
            // FilterUnitOnly goes to the triggering step.
            knownSkills["Shockfreeze"] = CreateTimedAbility(10f, 25f, 7f, false, false, cf.CreateTimedStatusEffect(10f, false, false, UnitStatuses.Dazed, 10f, "CastFreeze"), new FilterUnitOnly());
            knownSkills["Moving_Front"] = new Composer().
                Add(SkillEvents.OnMinionThinking, cf.CreateMovingFront(0.7f)).
                Add(SkillEvents.OnAttacking, cf.CreateInterrupt()).
                Build;
            // The int literal 7 converts implicitly to the float minTime, as the int literals in
            // the Mentalist entries do.
            knownSkills["Catapult1"] = CreateTimedAbility(7, 7f, 1f, true, true, cf.CreateTimedCatapult(1f, 15f), new FilterConditionMobile());
            // Unit spells register only an OnMinionCreating trigger and record the spell name in
            // UsedEffectIds.
            knownSkills["Healing"] = CreateUnitSpell("Healing");
            knownSkills["Battlerage"] = CreateUnitSpell("Battlerage");
            knownSkills["FirePillar"] = CreateUnitSpell("FirePillar");
            knownSkills["Lightning"] = CreateUnitSpell("Lightning");
            knownSkills["Slow"] = CreateUnitSpell("Slow");
            knownSkills["Freeze"] = CreateUnitSpell("Freeze");
            knownSkills["Hurricane"] = CreateUnitSpell("Hurricane");
            // Molerider tiers differ only in the second and third CreateMolerider arguments, and
            // each tier adds CreateInterrupt on OnAttacking.
            knownSkills["Molerider1"] = new Composer().
                 Add(SkillEvents.OnMinionThinking, cf.CreateMolerider(2f, 0f, 0f)).
                 Add(SkillEvents.OnAttacking, cf.CreateInterrupt()).
                 Build;
            knownSkills["Molerider2"] = new Composer().
                Add(SkillEvents.OnMinionThinking, cf.CreateMolerider(2f, 1f, 0f)).
                Add(SkillEvents.OnAttacking, cf.CreateInterrupt()).
                Build;
            knownSkills["Molerider3"] = new Composer().
                Add(SkillEvents.OnMinionThinking, cf.CreateMolerider(2f, 1f, 3f)).
                Add(SkillEvents.OnAttacking, cf.CreateInterrupt()).
                Build;
            // In_the_zone steps on OnHitting and resets on OnMinionPushing through two separate
            // factory triggers that share the slot.
            knownSkills["In_the_zone"] = new Composer().
                Add(SkillEvents.OnHitting, cf.CreateFrenzyStep(3, 1.0f)).
                Add(SkillEvents.OnMinionPushing, cf.CreateFrenzyReset(1.0f)).
                Build;
            knownSkills["Acrobatic"] = Compose(SkillEvents.OnMinionThinking, cf.CreateJumpOver(2f, 10f));

            // Assassin1 uses three events, and all three triggers run under one slot id, so they
            // see the same SpaceId.
            knownSkills["Assassin1"] = new Composer().
                Add(SkillEvents.OnMinionThinking, cf.AddStatusOnce(UnitStatuses.Stealth, 1000f, 0f)).
                Add(SkillEvents.OnAttacking, cf.CreateAssassinStealth()).
                Add(SkillEvents.OnApplyingDamage, cf.RemoveStealth(4f)).
                Build;

            // The Glaive tiers change only the first CreateBouncingProjectile argument, which is
            // 3, 4 or 5.
            knownSkills["Glaive1"] = Compose(SkillEvents.OnHitting, cf.CreateBouncingProjectile(3, 4f));
            knownSkills["Glaive2"] = Compose(SkillEvents.OnHitting, cf.CreateBouncingProjectile(4, 4f));
            knownSkills["Glaive3"] = Compose(SkillEvents.OnHitting, cf.CreateBouncingProjectile(5, 4f));
            knownSkills["Chronomancer1"] = CreateTimedHostileStatus(2f, 15f, 8f, UnitStatuses.Slow, 10f);
            knownSkills["Chronomancer2"] = CreateTimedHostileAoEStatus(2f, 15f, 8f, UnitStatuses.Slow, 10f, 1f);
            // The Mentalist tiers differ only in the duration passed, 2 or 5.
            knownSkills["Mentalist1"] = CreateTimedHostileStatus(2f, 15, 8, UnitStatuses.MindControl, 2);
            knownSkills["Mentalist2"] = CreateTimedHostileStatus(2f, 15, 8, UnitStatuses.MindControl, 5);
            // The on-death AoE statuses share one pattern, and only the status passed changes.
            knownSkills["Brain1"] = Compose(SkillEvents.OnMinionDying, cf.CreateAoEStatusOnDeath(3f, UnitStatuses.MindControl, 3f, 0f));
            knownSkills["Acid1"] = Compose(SkillEvents.OnMinionDying, cf.CreateAoEStatusOnDeath(3f, UnitStatuses.Poison, 3f, 0f));
            knownSkills["Frost1"] = Compose(SkillEvents.OnMinionDying, cf.CreateAoEStatusOnDeath(3f, UnitStatuses.Slow, 3f, 0f));
            knownSkills["Push1"] = Compose(SkillEvents.OnMinionDying, cf.CreateAoEKnockbackOnDeath(3f, 2f));
            knownSkills["Burn1"] = Compose(SkillEvents.OnMinionDying, cf.CreateBombOnDeath(3f, 1f, "CastAoEBurn"));
            // Add(List) appends the three OnMinionThinking entries of a self-timed ability after
            // the OnMinionDying entry, giving four setups in one slot.
            knownSkills["Energy1"] = new Composer().
                Add(SkillEvents.OnMinionDying, cf.CreateEnergyBackfire(50)).
                Add(CreateSelfTimedAbility(5f, 15f, cf.CreateTimedEnergyPump(30))).
                Build;
            knownSkills["Charge1"] = new Composer().
                Add(SkillEvents.OnMinionThinking, cf.CreateCharge(4f)).
                Add(SkillEvents.OnHitting, cf.CreateChargeStrike(2f, 1f)).
                Build;
            return knownSkills;
        }

        /// <summary>
        /// Shortcut for simple skills
        /// </summary>

        public List<KnownSetup> Compose(SkillEvents skillEvent, SkillTrigger trigger)
        {
            // Wraps one event/trigger pair in a one-element list, which is the shape every
            // catalogue entry takes.
            return new List<KnownSetup>()
            {
                new KnownSetup(skillEvent, trigger)
            };
        }

        /// <summary>
        /// CreateSkillsForUnit copies only the event and triggers of each setup, so the spell name
        /// kept in UsedEffectIds does not reach the table.
        /// </summary>
        public List<KnownSetup> CreateUnitSpell(string spellType)
        {
            return new List<KnownSetup>()
            {
                new KnownSetup(SkillEvents.OnMinionCreating, cf.RunUnitSpell(), new List<string> { spellType }),
            };
        }

        /// <summary>
        /// A hostile status cast uses friendly false and ignoreSelf true, and range goes both to
        /// the triggering step and in as the effect's first argument. Without an effectName,
        /// UnitStatuses.Slow yields "CastSlow".
        /// </summary>
        public List<KnownSetup> CreateTimedHostileStatus(float minTime, float maxTime, float range, UnitStatuses status, float duration, string effectName = null, FilterCondition customFilter = null)
        {
            return CreateTimedAbility(minTime, maxTime, range, false, true, cf.CreateTimedStatusEffect(range, false, true, status, duration, effectName ?? "Cast" + status), customFilter);
        }

        public List<KnownSetup> CreateTimedHostileAoEStatus(float minTime, float maxTime, float range, UnitStatuses status, float duration, float effectSplashRange, FilterCondition customFilter = null)
        {
            return CreateTimedAbility(minTime, maxTime, range, false, true, cf.CreateAoETimedStatusEffect(range, false, true, status, duration, effectSplashRange), customFilter);
        }

        public List<KnownSetup> CreateTimedFriendlyStatus(float minTime, float maxTime, float range, UnitStatuses status, float duration, string effectName = null, FilterCondition customFilter = null)
        {
            return CreateTimedAbility(minTime, maxTime, range, true, true, cf.CreateTimedStatusEffect(range, true, true, status, duration, effectName ?? "Cast" + status), customFilter);
        }

        public List<KnownSetup> CreateTimedFriendlyAoEStatus(float minTime, float maxTime, float range, UnitStatuses status, float duration, float effectSplashRange, FilterCondition customFilter = null)
        {
            return CreateTimedAbility(minTime, maxTime, range, true, true, cf.CreateAoETimedStatusEffect(range, true, true, status, duration, effectSplashRange), customFilter);
        }

        /// <summary>
        /// Order matters here. The three entries share one slot and event, SkillTable.Add appends
        /// them in this order, and RunTriggers executes them in list order. So on every think,
        /// scheduling runs before triggering, and triggering runs before the effect.
        /// </summary>
        public List<KnownSetup> CreateTimedAbility(float minTime, float maxTime, float range, bool friendly, bool ignoreSelf, SkillTrigger actualEffect, FilterCondition customTargetFilter = null)
        {
            return new List<KnownSetup>()
            {
                new KnownSetup(SkillEvents.OnMinionThinking, cf.CreateTimedAbilityScheduling(minTime, maxTime)),
                new KnownSetup(SkillEvents.OnMinionThinking, cf.CreateRangedTimedAbilityTriggering(range, friendly, ignoreSelf, customTargetFilter)),
                new KnownSetup(SkillEvents.OnMinionThinking, actualEffect),
            };
        }

        /// <summary>
        /// Has the same three-step shape as CreateTimedAbility, with the caller's trigger as the
        /// middle step in place of the ranged triggering.
        /// </summary>
        public List<KnownSetup> CreateCustomTimedAbility(float minTime, float maxTime, SkillTrigger trigger, SkillTrigger actualEffect, FilterCondition customTargetFilter = null)
        {
            return new List<KnownSetup>()
            {
                new KnownSetup(SkillEvents.OnMinionThinking, cf.CreateTimedAbilityScheduling(minTime, maxTime)),
                new KnownSetup(SkillEvents.OnMinionThinking, trigger),
                new KnownSetup(SkillEvents.OnMinionThinking, actualEffect),
            };
        }

        /// <summary>
        /// A third three-step variant; filter may be null and is passed to the self-triggering step
        /// unchanged.
        /// </summary>
        public List<KnownSetup> CreateSelfTimedAbility(float minTime, float maxTime, SkillTrigger effect, FilterCondition filter = null)
        {
            return new List<KnownSetup>()
            {
                new KnownSetup(SkillEvents.OnMinionThinking, cf.CreateTimedAbilityScheduling(minTime, maxTime)),
                new KnownSetup(SkillEvents.OnMinionThinking, cf.CreateSelfTimedAbilityTriggering(filter)),
                new KnownSetup(SkillEvents.OnMinionThinking, effect),
            };
        }


        /// <summary>
        /// Worked example: perks [Revenge, Unknown, Healing_Aura] give Revenge slot 0, skip Unknown
        /// without using a slot, and give both Healing_Aura entries slot 1, so RequiredSkillSpace
        /// is 2. A perk listed twice gets two slots, and its triggers are added twice.
        /// </summary>
        public SkillTable CreateSkillsForUnit(List<string> perks)
        {
            var skillTable = new SkillTable();
            foreach (var perk in perks)
            {
                List<KnownSetup> setup;
                if (known.TryGetValue(perk, out setup))
                {
                    // One slot per perk is taken before its setups are added, so every entry of a
                    // multi-event perk shares it.
                    int slotId = skillTable.GetNewSlotId();
                    foreach (var skill in setup)
                    {
                        // The SkillTrigger objects are the catalogue's own, not copies, so they
                        // are shared with every other unit that holds this perk.
                        skillTable.Add(slotId, skill.SkillEvent, skill.Triggers);
                    }
                }
            }
            return skillTable;
        }

        /// <summary>
        /// A fluent builder: each Add appends to Build and returns the same Composer, and Build
        /// hands out the accumulated list itself.
        /// </summary>
        public class Composer
        {
            public Composer()
            {
                Build = new List<KnownSetup>();
            }

            public List<KnownSetup> Build { get; private set; }

            public Composer Add(SkillEvents events, SkillTrigger trigger)
            {
                Build.Add(new KnownSetup(events, trigger));
                return this;
            }

            public Composer Add(List<KnownSetup> setup)
            {
                Build.AddRange(setup);
                return this;
            }

        }

        /// <summary>
        /// Holds one event with its triggers. The constructor always makes a one-element Triggers
        /// list and never leaves UsedEffectIds null.
        /// </summary>
        public class KnownSetup
        {
            public SkillEvents SkillEvent;

            public List<SkillTrigger> Triggers;

            public List<string> UsedEffectIds;

            public KnownSetup(SkillEvents skillEvent, SkillTrigger triggers, List<string> usedEffectIds = null)
            {
                this.SkillEvent = skillEvent;
                this.Triggers = new List<SkillTrigger>() { triggers };
                this.UsedEffectIds = usedEffectIds ?? new List<string>();
            }
        }
    }
}
