/*
 * Each frame, moves every entity that has a Moving component along a one-dimensional position by
 * its speed times a scaled frame time. It stops the entity at its destination and pulls most
 * stat-bearing units back inside plus or minus UnitBoundary. Entities whose position is already
 * beyond plus or minus MapBoundary are deleted instead of moved. Before such a deletion,
 * OnUnitOutOfBounds is raised for entities that pass the Stats-and-Health mask check. UnitBoundary
 * is zero until it is assigned.
 */
namespace App.Battle.Processors
{
    using System;
    using Lib.ECS;
    using App.Battle.Components;

    public class MovingProcessor : GameProcessor
    {
        public const int MapBoundary = 50;

        public int UnitBoundary { get; set; }

        public MovingProcessor(ComponentLookup lookup) : base(lookup, Filter.CreateFilter(lookup.Moving))
        {
        }

        public event Action<int> OnUnitOutOfBounds;

        protected override void Run(IRunContext context)
        {
            var filtered = context.Manager.FilteredEntities;
            for (var i = 0; i < context.Manager.FilteredCount; ++i)
            {
                var entity = filtered[i];
                // The product is truncated to an int, so a small product moves nothing that frame:
                // 16 * 0.05 = 0.8 becomes 0.
                var dt = (int)(context.FrameTime * Components.Time[entity].Movement);

                //remove unit, if it is out of bounds
                if (Math.Abs(Components.Position[entity]) > MapBoundary)
                {
                    // The bounds test uses the position from before this frame's step, so a unit
                    // that crosses the boundary moves once more and is deleted on the next frame.
                    // Deletion happens whether or not the event is raised.
                    if (context.Manager.EntityHas(entity, Components.Stats.Id | Components.Health.Id) && OnUnitOutOfBounds != null)
                    {
                        OnUnitOutOfBounds(entity);
                    }
                    context.Manager.DeleteEntity(entity);
                }
                else
                {
                    Components.Position[entity] += Components.Moving[entity].Speed*dt;

                    // Prevent over movement
                    if (Components.Moving[entity].Speed > 0 && Components.Position[entity] >= Components.Moving[entity].Destination
                        || Components.Moving[entity].Speed < 0 && Components.Position[entity] <= Components.Moving[entity].Destination)
                    {
                        // The sign of Speed decides which side counts as overshooting the
                        // destination. A zero speed never snaps.
                        Components.Position[entity] = Components.Moving[entity].Destination;
                    }

                    // Clamping runs after the destination snap, so the battle range wins over a
                    // destination that lies outside it.
                    RestrictUnitMovement(entity, context);
                }
            }
        }

        /// <summary>
        /// Clamps only entities that have Stats, have no Projectile, whose Stats Id is not
        /// "Builder", and that cannot leave the battlefield.
        /// </summary>
        public void RestrictUnitMovement(int entity, IRunContext context)
        {
            if (context.Manager.EntityHas(entity, Components.Stats.Id) 
                && !context.Manager.EntityHas(entity, Components.Projectile.Id) 
                && Components.Stats[entity].Id != "Builder" 
                && !Components.Stats[entity].CanLeaveBattlefield)
            {
                Components.Position[entity] = TrimBattleRange(Components.Position[entity], context);
            }
        }

        /// <summary>
        /// Values beyond the boundary are pulled 0.01 inside it, while a value exactly on it is
        /// kept. With UnitBoundary 40, 41 becomes 39.99, -45 becomes -39.99, and 40 stays 40.
        /// </summary>
        public float TrimBattleRange(float pos, IRunContext context)
        {
            if (pos > UnitBoundary)
            {
                pos = UnitBoundary - 0.01f;
            }
            else if (pos < -UnitBoundary)
            {
                pos = -UnitBoundary + 0.01f;
            }

            return pos;
        }
    }
}
