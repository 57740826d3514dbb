/*
 * Per-frame processors for unit behaviour and networked play. IdlingProcessor counts idle timers
 * down. DecisionProcessor decides each frame whether a unit walks, attacks or waits, letting
 * skills interrupt at set points. FrozenDamageProcessor drains health from strongly frozen units.
 * SyncPvpProcessor buffers PvP server events and replays them once battle time passes their
 * timestamp, and also sends the local player's actions; all of them work on the entities their
 * filters select and share state through the ComponentLookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lib.ECS;
using App.Ui;
using Newtonsoft.Json.Linq;
using App.Usr;
using App.Net;
using App.Net.Api;
using PvpServer.Api;
using App.Battle.Skills;
using App.Battle.Components;
using App.Battle.Processors;

namespace App.Battle.Processors
{
    public class IdlingProcessor : GameProcessor
    {
        public IdlingProcessor(ComponentLookup lookup) : base(lookup, Filter.CreateFilter(lookup.Idling))
        {

        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;
            for(int i = 0; i < context.Manager.FilteredCount; ++i)
            {
                int entity = entities[i];

                // The timer shrinks by frame time scaled by the entity's attack time modifier: 500
                // remaining with a 16 ms frame and a modifier of 0.5 drops by 8 to 492.
                int idleDuration = (int)(context.FrameTime * Components.Time[entity].Attack);//Use attack modificator for idle speed
                int nextVal = Components.Idling[entity] - idleDuration;
                // Removing the component at zero or below ends idling; DecisionProcessor checks
                // for this component before it lets a unit attack.
                if(nextVal <= 0)
                {
                    Components.Idling.RemoveComponent(entity);
                }
                else
                {
                    Components.Idling[entity] = nextVal;
                }
            }
        }
    }

    public class DecisionProcessor : GameProcessor
    {
        public event Action<int> OnMove;
        public event Action<int> OnAttack;
        public event Action<int> OnIdle;

        private readonly IEntityFactory factory;
        private readonly SkillLogic skillLogic;
        private readonly MovingProcessor movingProcessor;

        /// <summary>
        /// Selects everything that has a position, a team and stats, but excludes projectiles.
        /// </summary>
        public DecisionProcessor(ComponentLookup lookup, IEntityFactory factory, SkillLogic skillLogic, MovingProcessor movingProcessor)
            : base(lookup, Filter.CreateFilter(new List<BaseComponentList> { lookup.Position, lookup.Team, lookup.Stats }, new List<BaseComponentList> { lookup.Projectile }))
        {
            this.factory = factory;
            this.skillLogic = skillLogic;
            this.movingProcessor = movingProcessor;
        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;
            for(int i = 0; i < context.Manager.FilteredCount; ++i)
            {
                int entity = entities[i];

                // Units on cooldown, in the middle of an attack, or still being knocked back make
                // no decision this frame.
                if(EntityDisabled(context, entity))
                {
                    continue;
                }
                using (var skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnMinionThinking, entity, -1, context))
                {
                    skillLogic.Evaluate(skillContext);
                    // An interrupting skill here stops the unit if it was walking and skips every
                    // further decision.
                    if (skillContext.Interrupting)
                    {
                        Idling(entity, context);
                        continue;
                    }
                }
                

                int target = GetNearestTarget(entity, context);

                float range = Components.Stats[entity].Range;
                float targetPosition = 0;

                if(target != -1)//got some target
                {
                    targetPosition = Components.Position[target];
                }
                else//reachng enemy base
                {
                    // With no target, a unit heads for a point 1000 units toward the opposing
                    // side: positive for the player's units, negative for the enemy's.
                    targetPosition = Components.Team[entity] == CombatSide.Player ? 1000f : -1000f;     
                }

                if(System.Math.Abs(targetPosition - Components.Position[entity]) <= range)
                {
                    //if it's a unit, check if we're deploying or storing it
                    target = RunTargetRoutine(entity, target, context);
                    if(target != -1)
                    {
                        targetPosition = Components.Position[target];
                    }

                    //build unit (builder unit only)
                    if(Components.Stats[entity].Id == "Builder")
                    {
                        float buildPos = Components.Position[entity];
                        //check if we need to clip position
                        if(Components.Stats[entity].Perks.Contains("#MaxBuildRange"))
                        {
                            // Keeps the build spot at least one range away from both characters.
                            buildPos = ClipBuildRangePos(Components.Stats[entity].Range, buildPos);
                        }
                        factory.SpawnUnitAt(entity, Components.ActiveSkill[entity].Param as UnitStats, buildPos);
                        // A builder stops walking once it is in range and has spawned its unit.
                        Components.Moving.RemoveComponent(entity);
                    }

                    // Units whose attack timing and cooldown sum to zero never start an attack.
                    if(Components.Stats[entity].AttackTiming + Components.Stats[entity].AttackCooldown > 0)
                    {
                        //Not allowed to attack, or background targeted
                        if(target != -1 && (Components.Stats[entity].Id == "Builder" || Components.Stats[entity].Attack > 0))
                        {
                            // An idling unit does not attack, but it is stopped if it was walking.
                            if(!context.Manager.EntityHas(entity, Components.Idling.Id))
                            {
                                using (var skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnAttacking, entity, target, context))
                                {
                                    skillLogic.Evaluate(skillContext);
                                    if (skillContext.Interrupting)
                                    {
                                        continue;
                                    }
                                }
                                var entityMoving = context.Manager.EntityHas(entity, Components.Moving.Id);

                                if (entityMoving)
                                {
                                    Components.Moving.RemoveComponent(entity);
                                }

                                // The enemy character can't be attacked while marked Untouchable,
                                // except by builders. A unit that walked up to it switches to the
                                // idle animation instead.
                                if (target != Components.Logic.EnemyId || !Components.Character[target].Untouchable || Components.Stats[entity].Id == "Builder")
                                {
                                    Components.Target.AddComponent(entity, target);
                                    // Attacking holds the attack timing, and EntityDisabled skips
                                    // the unit for as long as that component is present.
                                    Components.Attacking.AddComponent(entity, Components.Stats[entity].AttackTiming);

                                    if (OnAttack != null)
                                        OnAttack(entity);
                                } else if (entityMoving && Components.Manager.EntityHas(entity, Components.Health.Id))
                                {
                                    Components.Animation.StartStateTransition(entity, AnimationStates.ToIdle);
                                }
                            }
                            else
                            {
                                Idling(entity, context);
                            }
                        }
                    }
                }
                else
                {
                    // A new Movement is added only to units that aren't already moving and have
                    // positive speed. Speed is signed by team, so player units walk toward
                    // positive positions.
                    if(!context.Manager.EntityHas(entity, Components.Moving.Id) && Components.Stats[entity].Speed > 0)
                    {
                        using (var skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnMinionPushing, entity, -1, context))
                        {
                            skillLogic.Evaluate(skillContext);
                            if (skillContext.Interrupting)
                            {
                                // A pushing skill that interrupts keeps the unit still this frame.
                                Components.Moving.RemoveComponent(entity);
                                continue;
                            }
                        }
                        Components.Moving.AddComponent(entity, new MovingComponentList.Movement(Components.Team[entity] == CombatSide.Player ? Components.Stats[entity].Speed : -Components.Stats[entity].Speed, Components.Team[entity] == CombatSide.Player ? 1000f : -1000f));
                        if (OnMove != null)
                            OnMove(entity);
                    }
                }
            }
        }

        private void Idling(int entity, IRunContext context)
        {
            // OnIdle is raised only on the change from walking to stopped, not on every frame a
            // unit waits.
            var entityMoving = context.Manager.EntityHas(entity, Components.Moving.Id);
            if (entityMoving)
            {
                Components.Moving.RemoveComponent(entity);
                if (OnIdle != null)
                    OnIdle(entity);
            }
        }

        private int GetNearestTarget(int entity, IRunContext context)
        {
            int result = -1;

            // The last argument is false only for builders, which changes how TargetMemory picks
            // the nearest target for them.
            result = Components.TargetMemory.NearestTargetFor(Components.Team[entity], Components.Position[entity], Components.Stats[entity].Id != "Builder");

            return result;
        }

        private int RunTargetRoutine(int entity, int target, IRunContext context)
        {
            using (var skillContext = skillLogic.Cache.GetSkillContext(SkillEvents.OnSearchingForTarget, entity, target, context))
            {
                skillLogic.Evaluate(skillContext);
                return skillContext.Target;
            }
        }

        private bool EntityDisabled(IRunContext context, int entity)
        {
            // Knockback disables a unit only while it still has distance left to travel.
            return context.Manager.EntityHas(entity, Components.Cooldown.Id) ||
                   context.Manager.EntityHas(entity, Components.Attacking.Id) ||
                   (context.Manager.EntityHas(entity, Components.Knockback.Id) && Components.Knockback[entity].RemainingDistance > 0);
        }

        private float ClipBuildRangePos(float range, float pos)
        {
            // Clamps the spot between the player's position plus range and the enemy's position
            // minus range. With characters at -10 and 10 and range 2, a builder at -9 builds at
            // -8; if the bounds cross, the enemy-side bound wins because Min runs last.
            pos = Math.Max(pos, Components.Position[Components.Logic.PlayerId] + range);
            pos = Math.Min(pos, Components.Position[Components.Logic.EnemyId] - range);

            return pos;
        }
    }

    public class FrozenDamageProcessor : GameProcessor
    {
        private readonly DamageApplicator damageApplicator;
        private readonly ComponentLookup lookup;
        private readonly float healthPercent;
        private readonly EntityManager manager;

        public FrozenDamageProcessor(EntityManager manager, ComponentLookup lookup, DamageApplicator damageApplicator, float healthPercent)
            : base(lookup, Filter.CreateFilter(lookup.StatusFrozen))
        {
            this.manager = manager;
            this.lookup = lookup;
            this.damageApplicator = damageApplicator;
            this.healthPercent = healthPercent;
        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;
            for(int i = 0; i < context.Manager.FilteredCount; ++i)
            {
                int entity = entities[i];
                // Only freezes with Power above 1 deal damage, and only to entities that still
                // have health.
                if(lookup.StatusFrozen[entity].Power > 1 && manager.EntityHas(entity, lookup.Health.Id))
                {
                    // A source of -1 marks damage that comes from no attacking entity.
                    damageApplicator.ReduceHealth(context, -1, entity, CalculateFrozenDamagePerTick(lookup.Stats[entity]), false);
                }
            }
        }

        private int CalculateFrozenDamagePerTick(UnitStats stats)
        {
            // Damage per tick is the configured fraction of the unit's base health, at least 1:
            // 400 health at 0.01 gives 4, and 50 health gives 1.
            return (int)Math.Max(1f, (float)stats.Health * healthPercent);
        }
    }

    public class SyncPvpProcessor : GameProcessor
    {
        BattleLogic logic;
        ComponentLookup lookup;

        /// <summary>
        /// Events received from the server and not yet replayed, kept in arrival order.
        /// </summary>
        List<PvpServerEvent> serverEvents;

        private readonly IPvpServerConnection serverConnection;

        public SyncPvpProcessor(BattleLogic logic, ComponentLookup lookup, IPvpServerConnection serverConnection) : base(lookup, Filter.CreateFilter(lookup.Character))
        {
            this.logic = logic;
            this.lookup = lookup;

            this.logic.Events.OnLoss += OnGameOver;
            this.logic.Events.OnVictory += OnGameOver;

            this.serverConnection = serverConnection;

            // All three incoming event types are buffered the same way and dispatched later in
            // Run.
            this.serverConnection.SetHandler(PvpServerEvent.EventType.UsedUnit, AddServerEvent);
            this.serverConnection.SetHandler(PvpServerEvent.EventType.UsedEffect, AddServerEvent);
            this.serverConnection.SetHandler(PvpServerEvent.EventType.Taunt, AddServerEvent);

            this.serverEvents = new List<PvpServerEvent>();
        }

        private void AddServerEvent(PvpServerEvent e)
        {
            long time = e.Payload.Value<long>("time");
            // A missing or zero time counts as now for the lateness check only. The stored payload
            // keeps time 0, so the event replays on the next frame.
            if (time == 0)
                time = this.logic.PlayTime;
            
            long delta = time - this.logic.PlayTime;
            
            // An event stamped earlier than the current play time arrived late. The player is told
            // with a message box, but the event is still queued and replayed.
            if(delta < 0)
            {
                string message = "Damn son! The message was delivered " + -delta + "ms too late, now the whole battle is out of sync.";
                UiMessageBox.OpenMessage("PVP SERVER ERROR", message);
            }
                
            this.serverEvents.Add(e);
        }

        protected override void Run(IRunContext context)
        {
            List<PvpServerEvent> eventsToConsume = new List<PvpServerEvent>();
            for (int i = 0; i < this.serverEvents.Count; ++i)
            {
                var serverEvent = serverEvents[i];
                // The check is strictly earlier than the play time, so an event stamped at exactly
                // the current time waits one more frame. Events replay in arrival order, not
                // sorted by time.
                if (serverEvent.Payload.Value<long>("time") < logic.PlayTime)
                {
                    eventsToConsume.Add(serverEvent);
                    switch (serverEvent.Type)
                    {
                        case PvpServerEvent.EventType.UsedUnit:
                            this.HandleUsedUnit(serverEvent);
                            break;
                        case PvpServerEvent.EventType.UsedEffect:
                            this.HandleUsedEffect(serverEvent);
                            break;
                        case PvpServerEvent.EventType.Taunt:
                            this.HandleTaunt(serverEvent);
                            break;
                        default:
                            break;
                    }
                }
            }
            // Consumed events are removed only after the loop, so the list is not changed while it
            // is being walked.
            this.serverEvents.RemoveAll((e) => eventsToConsume.Contains(e));
        }

        public void UseUnit(string id)
        {
            var payload = new JObject();
            payload.Add("unit", id);
            this.serverConnection.Perform(new PvpServerAction(PvpServerAction.ActionType.UseUnit, payload));
        }

        public void UseEffect(float position, string id)
        {
            var payload = new JObject();
            payload.Add("effect", id);
            // The position is sent as given, and a UsedEffect event's position goes straight to
            // CreateEffect without scaling.
            payload.Add("position", position);
            this.serverConnection.Perform(new PvpServerAction(PvpServerAction.ActionType.UseEffect, payload));
        }

        public void Taunt(string tauntTxt)
        {
            var payload = new JObject();
            payload.Add("taunt", tauntTxt);
            this.serverConnection.Perform(new PvpServerAction(PvpServerAction.ActionType.Taunt, payload));
        }

        private void HandleUsedUnit(PvpServerEvent e)
        {
            bool enemy = e.Payload.Value<bool>("enemy");
            long time = e.Payload.Value<long>("time");
           
            string id = e.Payload.Value<string>("id");

            // A true enemy flag means the event belongs to the opposing character rather than the
            // local one.
            int playerId = enemy ? logic.EnemyId : logic.PlayerId;

            // Takes the first of that player's units whose stats id matches, so the id must be in
            // the player's unit list.
            int usedUnitIndex = 0;
            while (!lookup.Stats[logic.Players[playerId].UnitIds[usedUnitIndex]].Id.Equals(id)) ++usedUnitIndex;

            logic.Factory.CreateUnit(playerId, lookup.Stats[logic.Players[playerId].UnitIds[usedUnitIndex]]);
        }

         private void HandleUsedEffect(PvpServerEvent e)
        {
            bool enemy = e.Payload.Value<bool>("enemy");
            long time = e.Payload.Value<long>("time");

            string id = e.Payload.Value<string>("id");

            float position = e.Payload.Value<float>("position");
           

          
            CombatSide side = enemy ? App.Battle.Components.CombatSide.Enemy : App.Battle.Components.CombatSide.Player;
            int playerId = enemy ? logic.EnemyId : logic.PlayerId;


             // Searches by unit stats id as HandleUsedUnit does, then creates the effect on the
             // sender's side from the matching entity's EffectStats.
             int usedUnitIndex = 0;
            while (!lookup.Stats[logic.Players[playerId].UnitIds[usedUnitIndex]].Id.Equals(id)) ++usedUnitIndex;
            logic.Factory.CreateEffect(side, position, lookup.EffectStats[logic.Players[playerId].UnitIds[usedUnitIndex]]);
        }

        private void HandleTaunt(PvpServerEvent e)
        {
            bool enemy = e.Payload.Value<bool>("enemy");
            string taunt = e.Payload.Value<string>("taunt");
            int playerId = enemy ? logic.EnemyId : logic.PlayerId;
            // Taunts are forwarded to the battle events under the character that sent them.
            logic.Events.Taunt(playerId, taunt);
        }

        private void OnGameOver(MissionRecord record)
        {

        }
    }
}
