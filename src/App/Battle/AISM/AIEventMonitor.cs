/*
 * Turns the transitions of a scripted AI state into conditions, and tells the AI state machine
 * which one fired by its position in the condition list. Configure must run for each new state: it
 * runs every Cleanup, clears the list and adds one condition per handled transition. Time,
 * distance and damage conditions are polled, and Evaluate triggers the first one that holds on
 * each call. Spawn and kill conditions instead subscribe to component add and remove events and
 * trigger the state machine directly until Cleanup unsubscribes them. Elapsed time restarts with
 * each Configure, while the recorded health minimums, distance maximums and the first-spawn flag
 * carry over between states.
 */
using Lib.ECS;
using System;
using System.Collections.Generic;
using System.Linq;
using App.Battle.Processors;
using App.Battle.Components;
using App.Db;
using App.Db.AI;

namespace App.Battle.AISM {
    public class BattleTrigger {
        public ScriptedAITransition Definition;
    }

    public class BehaviourState {
        public AIState Definition;
        public List<BattleTrigger> Triggers = new List<BattleTrigger>();
    }

    /// <summary>
    /// A condition either has Evaluate, which AIEventMonitor.Evaluate polls, or leaves it null and
    /// fires from an event handler; Cleanup, when set, removes that handler's subscription.
    /// </summary>
    public class AIEventCondition {
        public ConditionTypes ConditionType;
        public float          Param;
        public Func<Lib.ECS.IRunContext, bool> Evaluate;
        public Action         Cleanup;
    }

    public class AIEventMonitor {
        /// <summary>
        /// Tolerance for ConditionTypes.Equal, and the ratio at or below which a damage threshold
        /// is treated as 1.
        /// </summary>
        private const float EPSILON = 0.001f;
        private readonly List<AIEventCondition> conditions = new List<AIEventCondition>();
        private readonly BattleLogic logic;
        private readonly BattleConfig config;
        private readonly ComponentLookup lookup;
        private readonly TargetMemoryProcessor targets;
        private readonly List<string> trashBin = new List<string>();
        private readonly AIStateMachine sm;
        /// <summary>
        /// Enemy team unit ids in config order; AddUnitKilled indexes them 1-based, so a Value1 of
        /// 1 means the first entry.
        /// </summary>
        private readonly List<string> unitList;

        private float minimumHealthReached;
        private float minimumAIHealthReached = 1f;
        /// <summary>
        /// Set by the first spawn handler that fires and never cleared, so at most one spawn
        /// trigger fires over the monitor's life.
        /// </summary>
        private bool firstPlayerUnitSpawned;

        private float maxDistanceReached;
        private float maxAIDistanceReached;
        /// <summary>
        /// Zero means not yet captured; Configure clears it and the next Evaluate sets it to the
        /// current TotalTime.
        /// </summary>
        private int timeAtReset;

        public AIEventMonitor( BattleLogic logic, AIStateMachine sm, BattleConfig config, ComponentLookup lookup, TargetMemoryProcessor targets ) {
            this.logic = logic;
            this.sm = sm;
            this.config = config;
            this.lookup = lookup;
            this.targets = targets;
            this.unitList = config.Enemy.Team.Select( x => x.Id ).ToList();
            minimumHealthReached = 1f;
        }

        public void Evaluate( Lib.ECS.IRunContext context ) {
            // If TotalTime is still 0 on this call, timeAtReset stays 0 and is captured again on
            // the next call.
            if( timeAtReset == 0 ) {
                timeAtReset = context.TotalTime;
            }

            for( int i = 0; i < conditions.Count; i++ ) {
                // Event-driven conditions have a null Evaluate and are skipped; i is the number
                // passed to TriggerEvent.
                if( conditions[ i ].Evaluate != null && conditions[ i ].Evaluate( context ) ) {
                    sm.TriggerEvent( i );
                    return; // we assume only one transition to trigger at a time
                }
            }
        }

        /// <summary>
        /// Cleanup has to run before Clear, because it is the only place the spawn and kill
        /// handlers leave the lookup events; otherwise the old handlers would keep triggering
        /// indexes from the previous state.
        /// </summary>
        public void Configure( AIState state ) {
            timeAtReset = 0;
            foreach( var condition in conditions ) {
                if( condition.Cleanup != null ) {
                    condition.Cleanup();
                }
            }
            conditions.Clear();
            for( int i = 0; i < state.Transitions.Count; i++ ) {
                CreateCondition( state.Transitions[ i ] );
            }
        }

        /// <summary>
        /// A new ScriptedAIEvent needs a case here, since an event without one adds no condition.
        /// </summary>
        private void CreateCondition( ScriptedAITransition transition ) {
            switch( transition.Event ) {
                case ScriptedAIEvent.FirstEnemyUnitSpawned:
                    AddFirstEnemyUnitSpawned( CombatSide.Enemy, targets );
                    break;

                case ScriptedAIEvent.EnemyUnitReached:
                    // Enemy-unit reach measures the Enemy side and AI-unit reach the Player side,
                    // whose ratio the distance condition flips.
                    AddEnemyDistanceCrossed( CombatSide.Enemy, config.Level.Distance, transition.Param, targets );
                    break;

                case ScriptedAIEvent.AIUnitReached:
                    AddEnemyDistanceCrossed( CombatSide.Player, config.Level.Distance, transition.Param, targets );
                    break;

                case ScriptedAIEvent.EnemyDamaged:
                    AddPlayerDamaged( logic.PlayerId, transition.Param );
                    break;

                case ScriptedAIEvent.AIDamaged:
                    AddPlayerDamaged( logic.EnemyId, transition.Param );
                    break;

                case ScriptedAIEvent.TimeElapsed:
                    // Param is scaled by 1000 and truncated to compare with the integer TotalTime:
                    // 1.5 becomes 1500.
                    AddTimeElapsedTrigger( (int) ( transition.Param * 1000 ) );
                    break;

                case ScriptedAIEvent.TotalTimeElapsed:
                    AddTotalTimeElapsedTrigger( (int) ( transition.Param * 1000 ) );
                    break;

                case ScriptedAIEvent.EnemyUnitKilled:
                    // Killing an enemy unit counts removals on the Player team, and killing an AI
                    // unit counts removals on the Enemy team.
                    AddUnitKilled( CombatSide.Player, transition.Param );
                    break;

                case ScriptedAIEvent.AIUnitKilled:
                    AddUnitKilled( CombatSide.Enemy, transition.Param );
                    break;
            }
        }

        /// <summary>
        /// Compares value with param by the given type; Equal accepts a difference under EPSILON,
        /// and any other type yields false.
        /// </summary>
        private static bool EvaluateValue( float value, float param, ConditionTypes conditionType ) {

            switch( conditionType ) {
                case ConditionTypes.Equal:
                    return Math.Abs( param - value ) < EPSILON;

                case ConditionTypes.EqualOrGreater:
                    return value >= param;

                case ConditionTypes.Greater:
                    return value > param;

                case ConditionTypes.LessOrEqual:
                    return value <= param;

                case ConditionTypes.LessThan:
                    return value < param;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Holds once TotalTime is strictly past the threshold, regardless of when the current
        /// state began.
        /// </summary>
        public void AddTotalTimeElapsedTrigger( int totalTime ) {
            conditions.Add( new AIEventCondition() {
                Evaluate = ( context ) => {
                    var value = context.TotalTime;
                    if( value > totalTime ) {
                        return true;
                    }
                    return false;
                }
            } );
        }

        /// <summary>
        /// Measured from timeAtReset, so it restarts with each Configure: a threshold of 2000 holds
        /// once TotalTime exceeds timeAtReset + 2000.
        /// </summary>
        public void AddTimeElapsedTrigger( int time ) {
            conditions.Add( new AIEventCondition() {
                Evaluate = ( context ) => {
                    var value = context.TotalTime - timeAtReset;
                    return value > time;
                }
            } );
        }

        /// <summary>
        /// Searches from the AI entity's position for the nearest target and maps its position onto
        /// the level. With length 100 and a target at 30, (30 + 50) / 100 gives 0.8, and on the
        /// Player side 1 - 0.8 gives 0.2. length / 2 is integer division, so a length of 101 adds
        /// 50.
        /// </summary>
        public void AddEnemyDistanceCrossed( CombatSide side, int length, float ratio, TargetMemoryProcessor targets ) {

            conditions.Add( new AIEventCondition() {
                Evaluate = ( context ) => {
                    float thisUnitDistance = logic.Lookup.Position[ logic.EnemyId ];

                    if( targets.IsTargetAvailableFor( side, thisUnitDistance ) ) {
                        // depending on which side we're on set the distance
                        float lastEnemyDistance = ( targets.NearestTargetPosFor( side, thisUnitDistance, true ) + length / 2 ) / length;

                        // the distance is the left side so it corresponds to right side (eg. 0.2f is 0.8f)
                        if( side == CombatSide.Player ) {
                            lastEnemyDistance = 1f - lastEnemyDistance;
                        }

                        // The maximum reached is kept per side, shared by every distance condition
                        // of that side and never reset by Configure, so once it passes a ratio that
                        // condition stays false.
                        bool aiSide = side == CombatSide.Player;
                        float reached = aiSide ? maxAIDistanceReached : maxDistanceReached;
                        if( reached > ratio ) {
                            return false;
                        }

                        if( reached < lastEnemyDistance ) {
                            if( aiSide ) {
                                maxAIDistanceReached = lastEnemyDistance;
                            } else {
                                maxDistanceReached = lastEnemyDistance;
                            }
                        }

                        // Holds only on the first call past ratio, because the maximum stored just
                        // above then exceeds ratio and the earlier check returns false afterwards.
                        return lastEnemyDistance > ratio;
                    }
                    return false;
                }
            } );
        }

        /// <summary>
        /// The handler fires when Stats is added to any entity whose team differs from side. index
        /// is captured when the condition is added, so the state machine receives this condition's
        /// position.
        /// </summary>
        public void AddFirstEnemyUnitSpawned( CombatSide side, TargetMemoryProcessor targets ) {

            var condition = new AIEventCondition();

            conditions.Add( condition );
            var index = conditions.Count - 1;
            Action<int> handler = entity => {
                if( !firstPlayerUnitSpawned
                && lookup.Team[ entity ] != side ) {
                              sm.TriggerEvent( index );
                firstPlayerUnitSpawned = true;
                          }
            };
            // The subscription stays until Configure runs Cleanup.
            lookup.Stats.OnAdded += handler;
            condition.Cleanup = () => {
                lookup.Stats.OnAdded -= handler;
            };
        }

        /// <summary>
        /// A ratio at or below EPSILON becomes 1, so a zero parameter fires on the first drop below
        /// full health.
        /// </summary>
        public void AddPlayerDamaged( int entityId, float ratio ) {
            if(ratio <= EPSILON) {
                ratio = 1f;
            }

            conditions.Add( new AIEventCondition() {
                Evaluate = ( context ) => {

                    // value is current health over maximum: 400 of 1000 gives 0.4. With ratio 0.5
                    // and nothing lower recorded, this fires and records 0.4, so a later condition
                    // at 0.3 fires only below 300.
                    float value = (float) lookup.Health[entityId] / lookup.Character[entityId].Health;
                    // The minimum health reached starts at 1 and only falls; it is kept per
                    // entity and shared across conditions and states, so each trigger needs
                    // health lower than the last recorded trigger point of that entity.
                    bool aiEntity = entityId == logic.EnemyId;
                    float reached = aiEntity ? minimumAIHealthReached : minimumHealthReached;
                    if(value >= reached) {
                        return false;
                    }

                    if( value < ratio ) {
                        if( aiEntity ) {
                            minimumAIHealthReached = value;
                        } else {
                            minimumHealthReached = value;
                        }
                        return true;
                    }

                    return false;
                }
            } );
        }

        /// <summary>
        /// parameters packs two values. Value1 selects the unit: 0 means any unit, otherwise it is
        /// a 1-based index into unitList, checked only for the Enemy side. Value2 is the number of
        /// matching removals needed. With Value1 2 and Value2 3, the condition fires on the third
        /// removal of an Enemy-team entity whose Stats id equals unitList[1]; a Value2 of 0 never
        /// fires.
        /// </summary>
        public void AddUnitKilled( CombatSide side, float parameters ) {
            var values = PackedValue.Unpack( parameters );
            var condition = new AIEventCondition();

            conditions.Add( condition );
            var index = conditions.Count - 1;
            Action<int> handler = entity => {
                // Entities without Stats are ignored.
                if( lookup.Manager.EntityHas( entity, lookup.Stats.Id ) ) {
                    bool validUnit = side == CombatSide.Player || values.Value1 == 0 || lookup.Stats[ entity ].Id == unitList[ values.Value1 - 1 ];
                    validUnit &= lookup.Team[ entity ] == side;

                    if( values.Value2 > 0 && validUnit ) {
                        // The countdown is kept in the captured values variable, so it persists
                        // between removals and stays at 0 after firing.
                        if ( --values.Value2 == 0 ) {
                            sm.TriggerEvent( index );
                        }
                    }
                }
            };
            // Counts removals of the Health component, until Cleanup unsubscribes.
            lookup.Health.OnRemoved += handler;
            condition.Cleanup = () => {
                lookup.Health.OnRemoved -= handler;
            };
        }
    }
}
