/*
 * Keeps, each frame, a sorted snapshot of every entity with Health, split into player and enemy
 * arrays ordered by position ascending. All target queries read these snapshots rather than the
 * live components. Player units look toward higher positions, at enemies, and enemy units look
 * toward lower positions, at players. Run must come before the queries within a frame for them to
 * see current positions. The arrays hold at most capacity entries per side, so there must not be
 * more Health entities than that.
 */
namespace App.Battle.Processors
{
    using Battle.Components;
    using Battle.Skills;
    using Lib.ECS;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TargetMemoryProcessor : GameProcessor, ITargetMemory
    {
        private EntityManager manager;

        private ComponentLookup lookup;

        private UnitPosition distantPlayerTarget;

        private UnitPosition distantEnemyTarget;

        private readonly FilterProjectileBlocker projectileBlocker;
        private readonly PositionComparer positionComparer;

        public UnitPosition[] EnemySortedPositions { get; set; }
        public UnitPosition[] PlayerSortedPositions { get; set; }
        public int PlayerCount { get; set; }
        public int EnemyCount { get; set; }

        public TargetMemoryProcessor(ComponentLookup lookup, EntityManager manager, int capacity)
            : base(lookup, Filter.CreateFilter(lookup.Health))
        {
            this.manager = manager;
            this.lookup = lookup;

            PlayerSortedPositions = new UnitPosition[capacity];
            EnemySortedPositions = new UnitPosition[capacity];
            this.positionComparer = new PositionComparer();

            this.projectileBlocker = new FilterProjectileBlocker();

            this.distantPlayerTarget = new UnitPosition { Id = -1, Position = 1000f };
            this.distantEnemyTarget = new UnitPosition { Id = -1, Position = -1000f };
        }

        /// <summary>
        /// pos is not used, and the counts include untargetable units, so this is true whenever the
        /// opposing side has any Health entity.
        /// </summary>
        public bool IsTargetAvailableFor(CombatSide side, float pos)
        {
            if (side == CombatSide.Enemy)
            {
                return PlayerCount > 0;
            }
            else if (side == CombatSide.Player)
            {
                return EnemyCount > 0;
            }

            return false;
        }

        public int NearestTargetFor(CombatSide side, float pos, bool targetableOnly = true)
        {
            UnitPosition target;
            return (NearestTarget(side, pos, out target, targetableOnly) ? target.Id : -1);
        }

        public float NearestTargetPosFor(CombatSide side, float pos, bool targetableOnly = true)
        {
            UnitPosition target;
            NearestTarget(side, pos, out target, targetableOnly);
            // Actually when no target found we return 1000/-1000 from this method
            return target.Position;
        }

        /// <summary>
        /// A Character is always targetable. Any other entity needs Stats marked Targettable and no
        /// stealth status.
        /// </summary>
        private bool IsTargettable(int entity)
        {
            return manager.EntityHas(entity, lookup.Character.Id)
                || (manager.EntityHas(entity, lookup.Stats.Id)
                    && lookup.Stats[entity].Targettable
                    && !manager.EntityHas(entity, lookup.StatusStealth.Id));
        }

        #region Choose nearest target

        /// <summary>
        /// Player units scan enemies upward for the first one strictly ahead of pos. Enemy units
        /// scan players downward for the first one strictly behind pos. With a player at 5 and
        /// enemies at 3, 8 and 12, the result is 8. Health is checked again because the snapshot
        /// can hold entities that lost it since Run.
        /// </summary>
        private bool NearestTarget(CombatSide side, float pos, out UnitPosition targetPosition, bool targetableOnly = true)
        {
            if (side == CombatSide.Player) // Find nearest enemy target
            {
                for (int i = 0; i < this.EnemyCount; ++i)
                {
                    if (pos < EnemySortedPositions[i].Position && manager.EntityHas(EnemySortedPositions[i].Id, Components.Health.Id))
                    {
                        if (!targetableOnly || EnemySortedPositions[i].Targetable)
                        {
                            targetPosition = EnemySortedPositions[i];
                            return true;
                        }
                    }
                }

                targetPosition = distantPlayerTarget;
            }
            else 
            {
                // Find nearest player target
                for (int i = this.PlayerCount - 1; i >= 0; --i)
                {
                    if (pos > PlayerSortedPositions[i].Position && manager.EntityHas(PlayerSortedPositions[i].Id, Components.Health.Id))
                    {
                        if (!targetableOnly || PlayerSortedPositions[i].Targetable)
                        {
                            targetPosition = PlayerSortedPositions[i];
                            return true;
                        }
                    }
                }

                targetPosition = distantEnemyTarget;
            }

            return false;
        }

        #endregion

        #region Entities in range

        /// <summary>
        /// The interval is [pos - range, pos + range), and the side picks the opposing team's
        /// array.
        /// </summary>
        public List<int> GetAllTargetsFor(CombatSide side, float pos, float range, FilterCondition filter = null)
        {
            return GetAllTargets(side, pos - range, pos + range, filter);
        }

        public List<int> GetAllTargets(float left, float right, FilterCondition filter = null)
        {
            var allTargets = GetAllTargets(CombatSide.Enemy, left, right, filter);    // order is important, otherwise DetectProjectileBlocker doesn't work properly
            allTargets.AddRange(GetAllTargets(CombatSide.Player, left, right, filter));
            return allTargets;
        }

        /// <summary>
        /// The side names the searcher, so Player reads the enemy array. The binary search gives
        /// the first slot at or after left, and the scan stops at the first position not below
        /// right. With positions 2, 5 and 9, left 4 and right 9, the complement gives index 1, so
        /// only 5 is returned.
        /// </summary>
        public List<int> GetAllTargets(CombatSide side, float left, float right, FilterCondition filter = null)
        {
            UnitPosition[] unitPositions;
            int numUnits;

            if (side == CombatSide.Player)
            {
                unitPositions = EnemySortedPositions;
                numUnits = EnemyCount;
            }
            else
            {
                unitPositions = PlayerSortedPositions;
                numUnits = PlayerCount;
            }

            var index = Array.BinarySearch(unitPositions, 0, numUnits, new UnitPosition { Position = left }, positionComparer);
            if (index < 0)
            {
                index = ~index;
            }

            var entities = new List<int>();
            for (; index < numUnits; ++index)
            {
                if (unitPositions[index].Position < right)
                {
                    if (unitPositions[index].Targetable)
                    {
                        if (filter == null || filter.Passes(unitPositions[index].Id, manager, lookup))
                        {
                            entities.Add(unitPositions[index].Id);
                        }
                    }
                }
                else
                {
                    break;
                }
            }
            return entities;
        }

        #endregion

        /// <summary>
        /// Counts are reset and the arrays refilled in place, so entries past the counts are stale
        /// and never read. Every team other than Enemy goes into the player array.
        /// </summary>
        protected override void Run(IRunContext context)
        {
            EnemyCount = 0;
            PlayerCount = 0;

            for (int i = 0; i < context.Manager.FilteredCount; ++i)
            {
                var entity = context.Manager.FilteredEntities[i];

                if (Components.Team[entity] == CombatSide.Enemy)
                {
                    EnemySortedPositions[EnemyCount].Id = entity;
                    EnemySortedPositions[EnemyCount].Position = Components.Position[entity];
                    EnemySortedPositions[EnemyCount].Targetable = IsTargettable(entity);
                    EnemyCount++;
                }
                else
                {
                    PlayerSortedPositions[PlayerCount].Id = entity;
                    PlayerSortedPositions[PlayerCount].Position = Components.Position[entity];
                    PlayerSortedPositions[PlayerCount].Targetable = IsTargettable(entity);
                    PlayerCount++;
                }
            }

            Array.Sort(PlayerSortedPositions, 0, PlayerCount, positionComparer);
            Array.Sort(EnemySortedPositions, 0, EnemyCount, positionComparer);
        }

        /// <summary>
        /// Finds the opposing unit nearest to the far edge of range that still lies ahead of pos.
        /// With pos 0, range 10 and enemies at 3, 7 and 12, the search for 10 gives complement 2.
        /// That steps back to 7, which is returned if it passes. On the enemy side, players at -12,
        /// -7 and -3 with a search for -10 start at -7 and scan toward pos.
        /// </summary>
        public int GetFarthestTargetInRangeFor(CombatSide side, float pos, float range, FilterCondition filter = null)
        {
            UnitPosition[] unitPositions;
            int numUnits;

            var position = new UnitPosition();
            if (side == CombatSide.Player)
            {
                unitPositions = EnemySortedPositions;
                numUnits = EnemyCount;
                position.Position = pos + range;
            }
            else
            {
                unitPositions = PlayerSortedPositions;
                numUnits = PlayerCount;
                position.Position = pos - range;
            }

            int index = Array.BinarySearch(unitPositions, 0, numUnits, position, this.positionComparer);
            if (index >= 0  && (filter == null || filter.Passes(unitPositions[index].Id, manager, lookup)))
            {
                return unitPositions[index].Id;
            }

            // After an exact match that fails the filter, the scan continues from the match.
            if (index < 0)
            {
                index = ~index;
            }

            if (side == CombatSide.Player)
            {
                if (index >= 0)
                {
                    // The insertion point is the first unit at or past pos + range, so the scan
                    // starts one below it.
                    index--;
                }
                for (; index >= 0 && pos < unitPositions[index].Position; --index)
                {
                    if (unitPositions[index].Targetable)
                    {
                        if (filter == null || filter.Passes(unitPositions[index].Id, manager, lookup))
                        {
                            return unitPositions[index].Id;
                        }
                    }
                }
            }
            else
            {
                for (; index < numUnits && pos > unitPositions[index].Position; ++index)
                {
                    if (unitPositions[index].Targetable)
                    {
                        if (filter == null || filter.Passes(unitPositions[index].Id, manager, lookup))
                        {
                            return unitPositions[index].Id;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// The two positions form the span between shooter and target, with the lower value passed
        /// as left. For a player shooter, the first blocker found is the one nearest the shooter.
        /// For an enemy shooter, the last one is nearest. When no unit passes the blocker filter,
        /// the original target is kept.
        /// </summary>
        public int DetectProjectileBlocker(CombatSide side, int source, int originalTarget)
        {
            if (originalTarget == -1)
            {
                return originalTarget;
            }

            float sourcePos = lookup.Position[side == CombatSide.Player ? originalTarget : source];
            float targetPos = lookup.Position[side == CombatSide.Player ? source : originalTarget];

            var porojectileBlockers = GetAllTargets(side, targetPos, sourcePos, projectileBlocker);

            if (side == CombatSide.Player && porojectileBlockers.Count > 0)
            {
                return porojectileBlockers[0];
            }
            else if (side == CombatSide.Enemy && porojectileBlockers.Count > 0)
            {
                return porojectileBlockers[porojectileBlockers.Count - 1];
            }

            return originalTarget;
        }
    }

    /// <summary>
    /// Orders by position alone, so units at the same position have no fixed order among
    /// themselves.
    /// </summary>
    public class PositionComparer : IComparer<UnitPosition>
    {
        public int Compare(UnitPosition x, UnitPosition y)
        {
            return x.Position.CompareTo(y.Position);
        }
    }
}
