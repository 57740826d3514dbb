/*
 * Records a battle as a timeline of events. The constructor subscribes to the EventReporter, so
 * unit spawns, deaths, units leaving bounds and skill uses are appended to Record.Events as they
 * happen, each stamped with the logic's current PlayTime. Builder units are never recorded.
 * GameWon and GameLost add the closing PlayerDeath event, which IsPlayerVictory later reads to
 * decide the outcome.
 */
using System.Collections.Generic;
using App.Battle.Components;

namespace App.Battle
{
    /// <summary>
    /// One recorded event. Value holds a unit's OriginalId or a skill type, and is empty for player
    /// deaths.
    /// </summary>
    public class MissionRecordEvent
    {
        public int Time;
        public int Entity;
        public MissionRecordEventTypes EventType;
        public CombatSide Side;
        public string Value;

        public MissionRecordEvent()
        {
        }

        public MissionRecordEvent(int time, int entity, MissionRecordEventTypes eventType, CombatSide side,
            string value)
        {
            Time = time;
            Entity = entity;
            EventType = eventType;
            Side = side;
            Value = value;
        }
    }

    public class MissionRecordData
    {
        public MissionRecordData()
        {
        }

        public List<MissionRecordEvent> Events { get; set; }
    }

    public class MissionRecord
    {
        public MissionRecordData Record;
        public readonly BattleModes Mode;

        private readonly ComponentLookup lookup;
        private readonly EventReporter reporter;

        public string BattleId;

        public MissionRecord(ComponentLookup lookup, EventReporter reporter, BattleModes mode)
        {
            this.lookup = lookup;
            this.reporter = reporter;
            Mode = mode;
            Record = new MissionRecordData();
            Record.Events = new List<MissionRecordEvent>();

            reporter.OnUnitCreated += (unit, owner) =>
            {
                if (lookup.Stats[unit.Id].Id != "Builder")
                {
                    RecordEvent(unit.Id, MissionRecordEventTypes.UnitSpawn, lookup.Team[unit.Id],
                        lookup.Stats[unit.Id].OriginalId);
                }
            };

            // A dying unit that has the mind-control status is recorded with its Team flipped by
            // Tools.FlipSide.
            reporter.OnUnitDying += source =>
            {
                CombatSide side = lookup.Team[source.Id];
                if (lookup.Manager.EntityHas(source.Id, lookup.StatusMindControl.Id))
                    side = Tools.FlipSide(side);

                if (lookup.Stats[source.Id].Id != "Builder")
                {
                    RecordEvent(source.Id, MissionRecordEventTypes.UnitDeath, side, lookup.Stats[source.Id].OriginalId);
                }
            };

            // Leaving the bounds is recorded as a UnitDeath too, but without the mind-control
            // flip.
            reporter.OnUnitOutOfBounds += source =>
            {
                if (lookup.Stats[source.Id].Id != "Builder")
                {
                    RecordEvent(source.Id, MissionRecordEventTypes.UnitDeath, lookup.Team[source.Id],
                        lookup.Stats[source.Id].OriginalId);
                }
            };

            reporter.OnPlayerSkillUsed += (type) =>
            {
                RecordEvent(lookup.Logic.PlayerId, MissionRecordEventTypes.Ability, CombatSide.Player, type);
            };

            reporter.OnEnemySkillUsed += (type) =>
            {
                RecordEvent(lookup.Logic.EnemyId, MissionRecordEventTypes.Ability, CombatSide.Enemy, type);
            };
        }

        /// <summary>
        /// The side stored on a PlayerDeath event is the side that died, so a win records the Enemy
        /// side.
        /// </summary>
        public void GameWon()
        {
            RecordEvent(lookup.Logic.EnemyId, MissionRecordEventTypes.PlayerDeath, CombatSide.Enemy, string.Empty);
        }

        public void GameLost()
        {
            RecordEvent(lookup.Logic.PlayerId, MissionRecordEventTypes.PlayerDeath, CombatSide.Player, string.Empty);
        }

        /// <summary>
        /// Reads the first PlayerDeath event, and a victory means that event's side is Enemy.
        /// GameWon or GameLost must have recorded such an event before this is called.
        /// </summary>
        public bool IsPlayerVictory()
        {
            var death = Record.Events.Find(x => x.EventType == MissionRecordEventTypes.PlayerDeath);
            return death.Side == CombatSide.Enemy;
        }

        private void RecordEvent(int entity, MissionRecordEventTypes eventType, CombatSide side, string value)
        {
            Record.Events.Add(new MissionRecordEvent(lookup.Logic.PlayTime, entity, eventType, side, value));
        }
    }
}
