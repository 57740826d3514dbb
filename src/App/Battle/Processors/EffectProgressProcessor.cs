/*
 * Dispatches each effect entity to the IEffectLogic registered for its EffectStats.Type, calling
 * Update and then IsFinished. Finished effects raise OnEffectEnded and are deleted. The Broadcast
 * methods implement IEffectEventForwarder, so logic objects can raise this processor's events
 * through it.
 */
using System;
using System.Collections.Generic;
using Lib.ECS;
using App.Battle.Components;
using App.Battle.Processors.EffectLogic;

namespace App.Battle.Processors
{
    public class EffectProgressProcessor : GameProcessor, IEffectEventForwarder
    {
        private readonly Dictionary<string, IEffectLogic> effectLogic = new Dictionary<string, IEffectLogic>();

        public event Action<int, int, EffectStats, EffectProgressComponentList.EffectProgress> OnEffectProgress;
        public event Action<string, int, int> OnUnitCast;
        public event Action<string, int, List<int>> OnUnitAoECast;
        public event Action<int, float, EffectStats> OnEffectMovement;
        public event Action<int, int, EffectStats> OnEffectEnded;

        public EffectProgressProcessor(ComponentLookup lookup) : base(lookup, Filter.CreateFilter(lookup.EffectProgress))
        {
        }

        /// <summary>
        /// Returns this for chaining; Dictionary.Add throws ArgumentException for a type that is
        /// already registered.
        /// </summary>
        public EffectProgressProcessor Add(string effectType, IEffectLogic progress)
        {
            effectLogic.Add(effectType, progress);
            return this;
        }

        protected override void Run(IRunContext context)
        {
            var entities = context.Manager.FilteredEntities;

            for (int i = 0; i < context.Manager.FilteredCount; i++)
            {
                var entity = entities[i];

                // An unregistered type throws KeyNotFoundException.
                var eventHandler = effectLogic[Components.EffectStats[entity].Type];
                eventHandler.Update(context, entity);
                // Checked in the same run as Update, so an effect that completes during Update is
                // removed that frame.
                if (eventHandler.IsFinished(context, entity))
                {
                    // Target is -1 when the entity has no Target component. The event fires before
                    // deletion, so handlers can still read the components.
                    if (OnEffectEnded != null) OnEffectEnded(entity,
                                                             context.Manager.EntityHas(entity, Components.Target.Id)
                                                                 ? Components.Target[entity]
                                                                 : -1,
                                                             Components.EffectStats[entity]);

                    context.Manager.DeleteEntity(entity);
                }
            }
        }

        /// <summary>
        /// Each broadcaster does nothing when no handler is subscribed.
        /// </summary>
        public void Broadcast(int source, int target, EffectStats stats, EffectProgressComponentList.EffectProgress progress)
        {
            if (OnEffectProgress != null) OnEffectProgress(source, target, stats, progress);
        }

        public void BroadcastUnitCast(string castEffect, int source, int target)
        {
            if (OnUnitCast != null) OnUnitCast(castEffect, source, target);
        }

        public void BroadcastUnitAoECast(string castEffect, int source, List<int> targets)
        {
            if (OnUnitAoECast != null) OnUnitAoECast(castEffect, source, targets);
        }

        public void BroadcastEffectMovement(int source,float pos, EffectStats stats)
        {
            if (OnEffectMovement != null) OnEffectMovement(source, pos, stats);
        }

        public void BroadcastEffectEnd(int source, int target, EffectStats stats)
        {
            if (OnEffectEnded!=null) OnEffectEnded(source, target, stats);
        }
    }
}
