/*
 * Resolves projectiles each frame. Penetrating projectiles hit everything in the span they crossed
 * since the last frame. When a projectile comes within EPSILON of TargetPos, a non-looping one
 * hits and is deleted, unless the hit changed its Target, in which case it is sent on toward the
 * new target. A looping one turns back toward SourcePos and is deleted once that return leg ends.
 */
using System;
using Lib.ECS;

namespace App.Battle.Processors
{
    using Components;

    public class ProjectileProcessor : GameProcessor
    {
        private const float EPSILON = 0.0001f;
        private readonly HitCalculator hitCalculator;

        public ProjectileProcessor(ComponentLookup lookup, HitCalculator hitCalculator) 
            : base(lookup, Filter.CreateFilter(lookup.Projectile))
        {
            this.hitCalculator = hitCalculator;
        }

        protected override void Run(IRunContext context)
        {
            var filtered = context.Manager.FilteredEntities;
            var projectileComponents = Components.Projectile;
            for (var i = 0; i < context.Manager.FilteredCount; ++i)
            {
                var entity = filtered[i];

                bool shouldDelete = false;

                if (projectileComponents[entity].Penetrating)
                {
                    var oldPos = projectileComponents[entity].Previous;
                    var newPos = Components.Position[entity];
                    // Previous is stored before the sweep, so the next frame's area starts where
                    // this one ended and no span is swept twice.
                    projectileComponents.UpdatePrevious(entity, newPos);

                    hitCalculator.HitInArea(context, entity, oldPos, newPos);
                }

                if (Math.Abs(Components.Position[entity] - projectileComponents[entity].TargetPos) < EPSILON)
                {
                    // Process hit
                    if (!Components.Stats[entity].ProjectileLooping)
                    {
                        // The target is saved so a change made during Hit can be detected.
                        // SkillBounceShot, for example, writes a new Target and TargetPos.
                        var prev = Components.Target[entity];
                        if (!projectileComponents[entity].Penetrating)
                        {
                            hitCalculator.Hit(context, entity, Components.Target[entity], Components.Position[entity]);
                        }
                        // A penetrating projectile skips Hit, so its target cannot change here and
                        // it is always deleted on arrival.
                        shouldDelete = prev == Components.Target[entity];
                        if (!shouldDelete)
                        {
                            // The new destination is the new target's position at this moment, so
                            // a moving target is not followed after this.
                            Components.Moving.SetDestination(entity, Components.Position[Components.Target[entity]]);
                        }
                    }
                    else
                    {
                        // After the first turn-around, TargetPos equals SourcePos, so reaching it
                        // again ends the loop. A projectile whose source and target start equal is
                        // deleted at once.
                        if (Math.Abs(projectileComponents[entity].SourcePos - projectileComponents[entity].TargetPos) < EPSILON)
                        {
                            shouldDelete = true;
                        }
                        else
                        {
                            projectileComponents.UpdateTargetPos(entity, projectileComponents[entity].SourcePos);
                            // The whole Moving component is replaced, with the speed sign flipped
                            // so it heads back toward the source.
                            Components.Moving[entity] = new MovingComponentList.Movement
                            {
                                Destination = projectileComponents[entity].SourcePos,
                                Speed = -Components.Moving[entity].Speed
                            };
                        }
                    }

                }
                // Delete finished
                if (shouldDelete)
                {
                    context.Manager.DeleteEntity(entity);
                }
            }
        }
    }
}
