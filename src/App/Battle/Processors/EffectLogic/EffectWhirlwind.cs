/*
 * Runs a whirlwind effect in two states. State 0 places it behind its own leader and gives it a
 * Moving component aimed past that leader on the far side. State 1 sweeps the span between the
 * last stored position and the current one and pulls every unit found there to just ahead of the
 * storm. The progress int packs the state into bits 24 to 27 and an offset position into the lower
 * 24 bits.
 */
using System;
using App.Battle.Components;
using App.Battle.Skills;
using Lib.ECS;

namespace App.Battle.Processors.EffectLogic
{
    public class EffectWhirlwind : IEffectLogic
    {
        public const float Speed = 0.01f;
        private readonly HitCalculator         calculator;
        private readonly ComponentLookup       lookup;
        private readonly EntityManager         manager;
        private readonly IEffectEventForwarder broadcaster;
        private readonly MovingProcessor       moving;
        private readonly float                 speed;
        private readonly FilterCondition       unitFilter;

        public EffectWhirlwind(IEffectEventForwarder broadcaster, EntityManager manager, ComponentLookup lookup, HitCalculator calculator, MovingProcessor moving, float speed)
        {
            this.calculator  = calculator;
            this.lookup      = lookup;
            this.unitFilter  = new FilterUnitOnly();
            this.manager     = manager;
            this.speed       = speed;
            this.moving      = moving;
            this.broadcaster = broadcaster;
        }

        public void Update(IRunContext context, int entity)
        {
            // 1 for Player, -1 otherwise; it sets the direction of travel and of the pull.
            int posMul = lookup.Team[entity] == CombatSide.Player ? 1 : -1;
            var side = lookup.Team[entity] == CombatSide.Player ? lookup.Logic.PlayerId : lookup.Logic.EnemyId;

            var example = lookup.EffectStats[entity];
            int state = UnpackState(entity);
            switch (state)
            {
                case 0:
                    // E.g. a player leader at -8 puts the storm at -13 with destination 18; for
                    // other teams the signs flip.
                    lookup.Position[entity] = ((Math.Abs(lookup.Position[side]) + 5) * -posMul);
                    lookup.Moving.AddComponent(entity, new MovingComponentList.Movement
                    {
                        Speed = speed * posMul,
                        Destination = ((Math.Abs(lookup.Position[side]) + 10) * posMul)
                    });
                    // State is set before the position; SetPosition keeps the state bits, so both
                    // survive.
                    SetState(entity, 1);
                    SetPosition(entity, lookup.Position[entity]);
                    break;
                case 1:
                    float prevPosStorm = UnpackPosition(entity);
                    float curPosStorm = lookup.Position[entity];
                    float left = prevPosStorm < curPosStorm ? prevPosStorm : curPosStorm;
                    float right = prevPosStorm > curPosStorm ? prevPosStorm : curPosStorm;
                    left -= 0.2f;
                    right += 0.2f;
                    var units = lookup.TargetMemory.GetAllTargets(lookup.Team[entity], left, right, unitFilter);
                    // Pulled units land 0.2 ahead of the storm in its direction of travel, clamped
                    // by TrimBattleRange.
                    float pos = moving.TrimBattleRange(curPosStorm + 0.2f * posMul, context);

                    for (int i = 0; i < units.Count; i++)
                    {
                        // Units whose Stats perks contain "#Unmovable" are left in place.
                        if (lookup.Stats[units[i]].Perks.Contains("#Unmovable"))
                            continue;
                        else
                        {
                            // Gives a cooldown of 500, which CooldownProcessor counts down, and
                            // drops any Moving component so the unit does not walk away from the
                            // new position.
                            lookup.Cooldown.AddOrUpdateCooldown(units[i], 500);
                            if (manager.EntityHas(units[i], lookup.Moving.Id))
                            {
                                lookup.Moving.RemoveComponent(units[i]);
                            }
                            lookup.Position[units[i]] = pos;
                        }
                    }
                    // Saving the current position makes the next update sweep only the newly
                    // crossed span.
                    SetPosition(entity, curPosStorm);
                    break;
            }
        }

        public bool IsFinished(IRunContext context, int entity)
        {
            // Finishes 6 units beyond the opposing leader, measured from the stored position.
            if (lookup.Team[entity] == CombatSide.Player)
                return UnpackPosition(entity) >= lookup.Position[lookup.Logic.EnemyId] + 6f;
            else
                return UnpackPosition(entity) <= lookup.Position[lookup.Logic.PlayerId] - 6f;
        }

        private int UnpackState(int entity)
        {
            // The state can range from 0 to 15.
            return (lookup.EffectProgress[entity].Progress & 0x0F000000) >> 24; //returns only first 4 bits in 6-7 positions (00001111(bits) << 24)
        }
        private float UnpackPosition(int entity)
        {
            // Reverses SetPosition; e.g. a stored 987000 decodes to -13.
            return ((lookup.EffectProgress[entity].Progress & 0x00FFFFFF) / 1000f) - 1000;
        }

        private void SetState(int entity, int state)
        {
            // Keeps the lower 24 position bits and replaces the state; & binds tighter than |.
            var stat = lookup.EffectProgress[entity].Progress & 0x00FFFFFF | (state << 24);
            lookup.EffectProgress.SetProgress(entity, stat);
        }

        private void SetPosition(int entity, float pos)
        {
            // Offset by 1000 and scaled by 1000; the 24-bit field holds up to 16777215, so
            // positions from -1000 to about 15777 round-trip.
            int nPos = (int)((pos + 1000) * 1000);
            var prog = lookup.EffectProgress[entity].Progress & 0x0F000000 | nPos;

            lookup.EffectProgress.SetProgress(entity, prog);
            // Every position write is also broadcast as effect movement.
            broadcaster.BroadcastEffectMovement(entity, pos, lookup.EffectStats[entity]);
        }
    }
}
