/*
 * Places every effect target at one position computed by ValueFGetter, clamping ordinary units so
 * they stay between the two sides' logic entities.
 */
using System;
using App.Battle.Components;

namespace App.Battle.Skills
{
    public class SkillMoveSkillTargets : BaseAction
    {
        public Func<SkillContext, float> ValueFGetter;

        public override void Execute(SkillContext context)
        {
            // The position is computed once, so all targets land on the same spot.
            var pos = ValueFGetter(context);

            if (context.EffectTarget != -1)
            {
                Move(context.EffectTarget, context, pos);
            }
            else
            {
                for (var i = 0; i < context.EffectTargets.Count; i++)
                {
                    Move(context.EffectTargets[i], context, pos);
                }
            }
        }

        public void Move(int entity, SkillContext context, float pos)
        {
            // Only units with Stats that are not projectiles, not "Builder" and not allowed to
            // leave the battlefield are clamped; others take the raw position.
            if (context.Manager.EntityHas(entity, context.Lookup.Stats.Id)
                && !context.Manager.EntityHas(entity, context.Lookup.Projectile.Id) // Projectiles will always go into one side
                && context.Lookup.Stats[entity].Id != "Builder" // Builders won't go away
                && !context.Lookup.Stats[entity].CanLeaveBattlefield)  // Some units might go away intentionally
            {
                var team = context.Lookup.Team[entity];
                if (team == CombatSide.Player)
                {
                    // With the player entity at 0 and the enemy entity at 50, a player unit asked
                    // to go to 60 ends at 49, and one asked for -3 ends at 0.01.
                    pos = TrimPos(pos, context.Lookup.Position[context.Lookup.Logic.PlayerId] + 0.01f, context.Lookup.Position[context.Lookup.Logic.EnemyId] - 1f);
                }
                else if (team == CombatSide.Enemy)
                {
                    // Enemy margins are mirrored: a request of -3 gives 1, and 60 gives 49.99.
                    pos = TrimPos(pos, context.Lookup.Position[context.Lookup.Logic.PlayerId] + 1f, context.Lookup.Position[context.Lookup.Logic.EnemyId] - 0.01f);
                }
            }
            
            // Teams other than Player and Enemy keep the unclamped position.
            context.Lookup.Position[entity] = pos;
        }

        private static float TrimPos(float pos, float leftBoundary, float rightBoundary)
        {
            if (pos < leftBoundary)
            {
                return leftBoundary;
            }

            if (pos > rightBoundary)
            {
                return rightBoundary;
            }

            return pos;
        }
    }
}
