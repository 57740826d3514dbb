/*
 * Tutorial action that subscribes to battle logic events and invokes EvenAction on each matching
 * one. Spawn events match on the side of the summoner; deaths match when the unit prototype's name
 * equals unitId. Unless repeat is set, the first match removes both handlers. EvenAction must be
 * assigned before a matching event arrives.
 */
using System;
using App.Battle.Components;
using UnityEngine;

using App.Vis;

namespace App.Tut
{
    public class WaitForBattleEventAction : TAction
    {
        /// <summary>
        /// Callback run on each match.
        /// </summary>
        public Action EvenAction;

        public enum BattleEventType
        {
            ENEMY_UNIT_SPAWN,
            PLAYER_UNIT_SPAWN,
            UNIT_DEAD
        }

        private BattleEventType eventType;
        private BattleSession battleSession;
        private bool repeat;
        private string unitId;

        public WaitForBattleEventAction(BattleEventType eventType, bool repeat = false, string unitId = "")
        {
            this.eventType = eventType;
            this.repeat = repeat;
            this.unitId = unitId;
        }

        public override void Perform()
        {
            base.Perform();

            // Found once at Perform and kept so the handlers can be removed from the same session.
            battleSession = GameObject.FindObjectOfType<BattleSession>();
            // Only the event kind chosen at construction is subscribed.
            if (eventType == BattleEventType.ENEMY_UNIT_SPAWN || eventType == BattleEventType.PLAYER_UNIT_SPAWN)
            {
                battleSession.BattleLogic.Events.OnUnitCreated += OnUnitCreated;
            }
            else if (eventType == BattleEventType.UNIT_DEAD)
            {
                battleSession.BattleLogic.Events.OnEntityDestroyed += OnEntityDestroyed;
            }
        }

        private void OnUnitCreated(IVisualUnit unit, IVisualUnit summoner)
        {
            // Side is read from the summoner, not the spawned unit.
            Visual summonerVisUnit = summoner as Visual;

            if (eventType == BattleEventType.ENEMY_UNIT_SPAWN)
            {
                if (summonerVisUnit.Side == CombatSide.Enemy)
                    CallAction();
            }
            else if (eventType == BattleEventType.PLAYER_UNIT_SPAWN)
            {
                if (summonerVisUnit.Side == CombatSide.Player)
                    CallAction();
            }
        }

        private void OnEntityDestroyed(IVisualUnit unit)
        {
            Visual visUnit = unit as Visual;
            // Matched against the prototype object's name.
            if (visUnit.Prototype.name.Equals(unitId))
            {
                CallAction();
            }
        }

        private void CallAction()
        {
            // Both handlers are removed whichever was subscribed, since removing an unregistered
            // handler has no effect.
            EvenAction.Invoke();
            if (!repeat)
            {
                battleSession.BattleLogic.Events.OnUnitCreated -= OnUnitCreated;
                battleSession.BattleLogic.Events.OnEntityDestroyed -= OnEntityDestroyed;
           }
        }
    }
}
