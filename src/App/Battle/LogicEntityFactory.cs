/*
 * Creates battle entities for the logic side of a battle. Each Create or Spawn method takes a new
 * id from the EntityManager and attaches components through the ComponentLookup, so processors
 * that filter on those components pick the entity up. Methods given an owner or source entity copy
 * that entity's Team, and some also its Position or Stats, so that entity must already carry those
 * components. Friend units are built in two steps: ReserveFriendUnits hands out bare ids and
 * UpdateFriendUnit fills them later. Builder units share a per-product stats object kept in
 * BuilderCache.
 */
using System.Collections.Generic;
using App.Battle.Components;
using App.Battle.Skills;
using App.Db;
using Lib.ECS;
using UnityEngine;

namespace App.Battle
{
    public class LogicEntityFactory : IEntityFactory
    {
        /// <summary>
        /// Initial Cooldown given to each unit and builder made by this factory, holding it back
        /// before its first action; friend units get their pause from the caller instead.
        /// </summary>
        private const int SpawnDelay = 800;
        protected readonly EntityManager Manager;
        protected readonly ComponentLookup Lookup;
        protected readonly ProcessorScheduler Scheduler;
        protected readonly SkillLogic SkillLogic;
        /// <summary>
        /// Builder stats keyed by the product unit's Id and filled lazily by GetBuilderStats, so
        /// every builder for the same product Id gets the same UnitStats instance.
        /// </summary>
        protected readonly Dictionary<string, UnitStats> BuilderCache;

        public LogicEntityFactory(EntityManager manager, ComponentLookup lookup, ProcessorScheduler scheduler,
            SkillLogic skillLogic)
        {
            Manager = manager;
            Lookup = lookup;
            Scheduler = scheduler;
            SkillLogic = skillLogic;
            BuilderCache = new Dictionary<string, UnitStats>();
        }

        public virtual int CreateEntity()
        {
            return Manager.CreateEntity();
        }

        /// <summary>
        /// Creates the summon button for a unit type. The charge starts full, with CurrentCharge
        /// and MaxCharge both set to SummonCooldown, and refills at rate 1. SpeedUp is on in every
        /// mode except Pve. Stats are read back from the entity after being added, so the charge
        /// uses the stored value. EffectStats is attached only when the unit has one.
        /// </summary>
        public virtual int CreateUnitButton(UnitStats unitStats, int owner)
        {
            var result = Manager.CreateEntity();
            Lookup.Stats.AddComponent(result, unitStats);
            Lookup.Team.AddComponent(result, Lookup.Team[owner]);
            Lookup.Charging.AddComponent(result, new ChargingComponentList.Charging()
            {
                MaxCharge = Lookup.Stats[result].SummonCooldown,
                CurrentCharge = Lookup.Stats[result].SummonCooldown,
                ChargeSpeedMs = 1f,
                SpeedUp = Lookup.Logic.BattleMode != BattleModes.Pve
            });

            if (unitStats.EffectStats != null)
            {
                Lookup.EffectStats.AddComponent(result, unitStats.EffectStats);
            }

            return result;
        }

        /// <summary>
        /// Like CreateUnitButton, but for a character's energy. The charge starts at InitialEnergy
        /// rather than full and refills at EnergyRechargeSpeed, and no Stats component is attached.
        /// </summary>
        public int CreateChargeButton(CharacterStats stats, int owner)
        {
            var id = Manager.CreateEntity();
            Lookup.Team.AddComponent(id, Lookup.Team[owner]);

            var chargingComponent = new ChargingComponentList.Charging()
            {
                MaxCharge = stats.MaxEnergy,
                CurrentCharge = stats.InitialEnergy,
                ChargeSpeedMs = stats.EnergyRechargeSpeed,
                SpeedUp = Lookup.Logic.BattleMode != BattleModes.Pve
            };
            
            Lookup.Charging.AddComponent(id, chargingComponent);
            return id;
        }

        /// <summary>
        /// Places a unit at an explicit position, unlike CreateUnit, which derives the position
        /// from the owner; the component set is otherwise the same.
        /// </summary>
        public virtual int SpawnUnitAt(int owner, UnitStats unitStats, float pos)
        {
            var id = Manager.CreateEntity();

            Lookup.Position.AddComponent(id, pos);
            Lookup.Health.AddComponent(id, unitStats.Health);
            Lookup.Team.AddComponent(id, Lookup.Team[owner]);
            Lookup.Stats.AddComponent(id, unitStats);
            Lookup.Cooldown.AddComponent(id, SpawnDelay);

            Lookup.Time.AddComponent(id, new TimeComponentList.Times()
            {
                Movement = unitStats.TimeCoefMovement,
                Attack = unitStats.TimeCoefAttack
            });

            // Skill space is sized from the unit's skill table when the entity is created.
            Lookup.ActiveSkill.InitSkillSpace(id, unitStats.Skills.RequiredSkillSpace);

            // An Aura component holding a single entry is added only when the unit has an aura.
            if (unitStats.Aura != AuraTypes.None)
            {
                Lookup.Aura.AddComponent(id, new List<AuraComponentList.Info>
                {
                    new AuraComponentList.Info
                    {
                        AuraType = unitStats.Aura
                    }
                });
            }

            return id;
        }

        public virtual int CreateUnit(int owner, UnitStats unitStats)
        {
            int id = Manager.CreateEntity();

            // Spawns just in front of the owner: 0.1 is added for the Player side and subtracted
            // for any other side. For example, an owner at 5.0 on the Player side gives 5.1.
            Lookup.Position.AddComponent(id, Lookup.Position[owner] + (Lookup.Team[owner] == CombatSide.Player ? 0.1f : -0.1f));
            Lookup.Health.AddComponent(id, unitStats.Health);
            Lookup.Team.AddComponent(id, Lookup.Team[owner]);
            Lookup.Stats.AddComponent(id, unitStats);
            Lookup.Cooldown.AddComponent(id, SpawnDelay);

            Lookup.Time.AddComponent(id, new TimeComponentList.Times()
            {
                Movement = unitStats.TimeCoefMovement,
                Attack = unitStats.TimeCoefAttack
            });

            Lookup.ActiveSkill.InitSkillSpace(id, unitStats.Skills.RequiredSkillSpace);

            if (unitStats.Aura != AuraTypes.None)
            {
                Lookup.Aura.AddComponent(id, new List<AuraComponentList.Info>
                {
                    new AuraComponentList.Info
                    {
                        AuraType = unitStats.Aura
                    }
                });
            }

            return id;
        }

        /// <summary>
        /// Creates a builder that carries a product to build. It takes the owner's side and offset
        /// position like CreateUnit, but uses the shared builder stats from GetBuilderStats. It
        /// stores the product as the Param of a Builder active skill and moves and attacks at time
        /// coefficient 1.
        /// </summary>
        public virtual int CreateBuilderUnit(int owner, UnitStats product)
        {
            int id = Manager.CreateEntity();

            Lookup.Position.AddComponent(id, Lookup.Position[owner] + (Lookup.Team[owner] == CombatSide.Player ? 0.1f : -0.1f));
            
            var builderStats = GetBuilderStats(product);
            
            Lookup.Health.AddComponent(id, builderStats.Health);
            Lookup.Team.AddComponent(id, Lookup.Team[owner]);
            Lookup.Stats.AddComponent(id, builderStats);
            Lookup.ActiveSkill.AddComponent(id, new ActiveSkillComponentList.Skill
            {
                SkillType = "Builder",
                Param = product
            });
            Lookup.Cooldown.AddComponent(id, SpawnDelay);

            Lookup.Time.AddComponent(id, new TimeComponentList.Times()
            {
                Movement = 1,
                Attack = 1
            });

            return id;
        }

        /// <summary>
        /// Hands out bare entity ids with no components, in creation order; UpdateFriendUnit fills
        /// each one later.
        /// </summary>
        public virtual List<int> ReserveFriendUnits(int count)
        {
            var reserved = new List<int>(count);
            for (int i = 0; i < count; i++)
            {
                reserved.Add(Manager.CreateEntity());
            }

            return reserved;
        }

        public virtual int UpdateFriendUnit(int entity, int owner, UnitStats unitStats, float position, int pauseMs)
        {
            // Only position, pause, team and stats are attached; the pause goes into Cooldown
            // where CreateUnit uses SpawnDelay.
            Lookup.Position.AddComponent(entity, position);
            Lookup.Cooldown.AddComponent(entity, pauseMs);
            Lookup.Team.AddComponent(entity, Lookup.Team[owner]);
            Lookup.Stats.AddComponent(entity, unitStats);
            return entity;
        }

        /// <summary>
        /// Launches a projectile from the source toward the target. The projectile inherits the
        /// source's Stats and Team, and also its Target component, so the source must have a
        /// Target.
        /// </summary>
        public virtual int CreateProjectile(int source, int target)
        {
            UnitStats soldierStats = Lookup.Stats[source];
            var id = Manager.CreateEntity();

            Lookup.Position.AddComponent(id, Lookup.Position[source]);

            // Direction is +1 when the source is left of the target and -1 otherwise, including
            // when both positions are equal.
            int dir = Lookup.Position[source] < Lookup.Position[target] ? 1 : -1;

            float endPosition;

            // Penetrating shots fly a fixed distance: Range ahead of the source, plus 3 when
            // looping. For example, a source at 2 with Range 5, looping and dir +1 ends at 10.
            // Other shots end at the target's position at launch time.
            if (Lookup.Stats[source].ProjectilePenetrating)
            {
                float loopAdjust = Lookup.Stats[source].ProjectileLooping ? 3 : 0;

                endPosition = Lookup.Position[source] +
                              dir * (Lookup.Stats[source].Range + loopAdjust);
            }
            else
            {
                endPosition = Lookup.Position[target];
            }

            // Speed is signed by dir, so the movement heads toward endPosition.
            Lookup.Moving.AddComponent(id, new MovingComponentList.Movement(dir * soldierStats.ProjectileSpeed, endPosition));

            Lookup.Projectile.AddComponent(id, new ProjectileComponentList.Data(endPosition, Lookup.Position[source],
                Lookup.Stats[source].ProjectilePenetrating, source, Lookup.Position[source]));

            Lookup.Target.AddComponent(id, Lookup.Target[source]);
            Lookup.Team.AddComponent(id, Lookup.Team[source]);
            Lookup.Stats.AddComponent(id, Lookup.Stats[source]);

            Lookup.Time.AddComponent(id, new TimeComponentList.Times
            {
                Movement = 1f,
                Attack = 1f
            });

            Lookup.ActiveSkill.InitSkillSpace(id, soldierStats.Skills.RequiredSkillSpace);

            return id;
        }

        /// <summary>
        /// Creates an effect at the source's position on the source's side; a target of -1 means no
        /// Target component is attached. Progress starts at 0, with StartTime taken from the
        /// scheduler's current TotalTime, so the effect's timing counts from creation.
        /// </summary>
        public virtual int CreateEffect(int source, int target, EffectStats effectStats)
        {
            var id = Manager.CreateEntity();
            Lookup.Team.AddComponent(id, Lookup.Team[source]);

            if (target != -1)
            {
                Lookup.Target.AddComponent(id, target);
            }

            Lookup.Position.AddComponent(id, Lookup.Position[source]);
            Lookup.EffectStats.AddComponent(id, effectStats);

            Lookup.Time.AddComponent(id, new TimeComponentList.Times
            {
                Movement = 1f,
                Attack = 1f
            });

            Lookup.EffectProgress.AddComponent(id, new EffectProgressComponentList.EffectProgress
            {
                StartTime = Scheduler.TotalTime,
                Progress = 0,
            });
            return id;
        }


        /// <summary>
        /// Overload for effects with no source entity: side and position are given directly and no
        /// target is attached.
        /// </summary>
        public virtual int CreateEffect(CombatSide side, float pos, EffectStats effectStats)
        {
            var id = Manager.CreateEntity();
            Lookup.Team.AddComponent(id, side);
            Lookup.Position.AddComponent(id, pos);
            Lookup.EffectStats.AddComponent(id, effectStats);

            Lookup.Time.AddComponent(id, new TimeComponentList.Times
            {
                Movement = 1f,
                Attack = 1f
            });

            Lookup.EffectProgress.AddComponent(id, new EffectProgressComponentList.EffectProgress
            {
                StartTime = Scheduler.TotalTime,
                Progress = 0,
            });
            return id;
        }

        /// <summary>
        /// Creates a character entity with health and an energy Charging component that starts at
        /// InitialEnergy. As for the buttons, SpeedUp is enabled outside Pve.
        /// </summary>
        public virtual int CreateCharacter(CharacterStats stats, float position, CombatSide side)
        {
            var id = Manager.CreateEntity();
            Lookup.Position.AddComponent(id, position);
            Lookup.Team.AddComponent(id, side);
            Lookup.Health.AddComponent(id, stats.Health);

            Lookup.Time.AddComponent(id, new TimeComponentList.Times()
            {
                Movement = 1f,
                Attack = 1f
            });

            Lookup.Charging.AddComponent(id, new ChargingComponentList.Charging()
            {
                CurrentCharge = stats.InitialEnergy,
                MaxCharge = stats.MaxEnergy ,
                ChargeSpeedMs = stats.EnergyRechargeSpeed,
                SpeedUp = Lookup.Logic.BattleMode != BattleModes.Pve
            });


            Lookup.Character.AddComponent(id, stats);

            return id;
        }

        /// <summary>
        /// Builds builder stats once per product Id and returns the cached instance afterwards. A
        /// later product with the same Id therefore gets the BuilderRange of the first one.
        /// </summary>
        protected UnitStats GetBuilderStats(UnitStats stats)
        {
            UnitStats builderStats;
            if (!BuilderCache.TryGetValue(stats.Id, out builderStats))
            {
                // Builders are untargettable, carry the #Unmovable perk, have an empty skill table
                // and a Health of int.MaxValue >> 1, which is 1073741823.
                builderStats = new UnitStats
                {
                    Name = "Builder",
                    Id = "Builder",
                    Speed = 0.0045f,
                    Range = stats.BuilderRange,
                    Targettable = false,
                    StunDuration = 0,
                    AttackTiming = 100,
                    AttackCooldown = 10000,
                    Stars = 1,
                    Perks = new List<string> {"#Unmovable"},
                    Health = int.MaxValue >> 1,
                    Skills = new SkillTable
                    {
                    }
                };

                BuilderCache[stats.Id] = builderStats;
            }

            // The perk is added to the cached instance, so it shows on every builder sharing that
            // instance.
            if (stats.Id == "Mine1")
            {
                builderStats.Perks.Add("#MaxBuildRange");
            }


            return builderStats;
        }


    }
}
