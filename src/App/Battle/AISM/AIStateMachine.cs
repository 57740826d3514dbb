/*
 * Drives a PressureAI through the states of a scripted pattern. Every state becomes a
 * BehaviourState with one trigger per transition; entering a state configures the event monitor
 * with its definition and hands its pressure, normalised ratios and immediate spawns to the
 * PressureAI. Each Run evaluates the monitor when the enemy character is among the filtered
 * entities, then advances the PressureAI by the frame time. The monitor is given this object, and
 * states switch through TriggerEvent.
 */
using System.Collections.Generic;
using System.Linq;
using App.Battle.Components;
using App.Battle.Processors;
using App.Db;
using App.Db.AI;
using Dbg;
using Lib.ECS;
using UnityEngine;

namespace App.Battle.AISM
{
    public class AIStateMachine : GameProcessor
    {
        readonly SortedList<int, BehaviourState> states;
        readonly AIEventMonitor eventMonitor;
        readonly PressureAI ai;



        public AIStateMachine(ScriptedAIPattern definition, PressureAI ai, BattleLogic logic, ComponentLookup lookup,
            BattleConfig config,
            TargetMemoryProcessor targets) : base(lookup, Filter.CreateFilter(lookup.Character))
        {
            log = Logging.Get("ai");
            teamSize = config.Enemy.Team.Count();
            // The monitor and ai must be set before SetNewState below, which configures one and
            // calls the other.
            eventMonitor = new AIEventMonitor(logic, this, config, lookup, targets);
            this.ai = ai;
            characterEntity = logic.EnemyId;
            playerCharacterEntity = logic.PlayerId;
            states = new SortedList<int, BehaviourState>(definition.States.Count);

            for (int i = 0; i < definition.States.Count; i++)
            {
                var bstate = CreateBehaviourState(definition.States[definition.States.Keys[i]]);
                states.Add(bstate.Definition.Id, bstate);
            }

            this.ai = ai;
            // A missing beginning state falls back to the first key of the pattern's states.
            int beginningState = definition.States.ContainsKey(definition.BeginningState)
                ? definition.BeginningState
                : definition.States.Keys[0];
            SetNewState(states[beginningState]);
        }

        protected override void Run(IRunContext context)
        {
            if (!context.Manager.EntityHas(characterEntity, Components.Health.Id) ||
                !context.Manager.EntityHas(playerCharacterEntity, Components.Health.Id))
            {
                return;
            }
            timeElapsed = context.TotalTime;
            var entities = context.Manager.FilteredEntities;
            for (int e = 0; e < context.Manager.FilteredCount; e++)
            {
                var entityId = entities[e];
                if (entityId == characterEntity)
                {
                    // processes the event monitor
                    eventMonitor.Evaluate(context);
                }
            }
            // updates the ai manager
            ai.Update(context.FrameTime);
        }

        public void TriggerEvent(int transitionIndex)
        {
            var nextState = currentState.Triggers[transitionIndex].Definition.NextState;

            // Only ids below the number of states are accepted, and the id is then used as a key
            // into states; others are logged and the current state stays.
            if (nextState < states.Count)
            {
                SetNewState(states[nextState]);
            }
            else
            {
                log.Warning("Switching to a non-existent state " + nextState + "- ignored");
            }
        }

        void SetNewState(BehaviourState state)
        {
            currentState = state;
            eventMonitor.Configure(currentState.Definition);
            List<float> ratios = new List<float>(5);
            int total = currentState.Definition.Ratios.Sum();
            for (int i = 0; i < currentState.Definition.Ratios.Count(); i++)
            {
                // Ratios are scaled to sum to 5: ratios 1, 1 and 2 (total 4) become 1.25, 1.25 and
                // 2.5.
                ratios.Add((currentState.Definition.Ratios[i] / (float) total) * 5);
            }
            ai.SetPressure(timeElapsed,currentState.Definition.Pressure, ratios, state.Definition.ImmediateSpawns);
        }

        BehaviourState CreateBehaviourState(AIState state)
        {
            var bstate = new BehaviourState();
            bstate.Definition = state;

            for (int i = 0; i < state.Transitions.Count; i++)
            {
                // Triggers are added in transition order, so the index given to TriggerEvent
                // matches the position in the state's Transitions.
                bstate.Triggers.Add(new BattleTrigger {Definition = state.Transitions[i]});
            }

            return bstate;
        }

        readonly int characterEntity;
        readonly int playerCharacterEntity;
        readonly int teamSize;
        BehaviourState currentState;
        /// <summary>
        /// Total time of the last Run, used as the start time when a new state sets pressure; it is
        /// 0 for the beginning state.
        /// </summary>
        int timeElapsed;
        readonly BaseLog log;
    }
}
