/*
 * Drives a meteor storm whose progress moves from WAITING to READYING about 5000 before rain time,
 * then to RAINING at rain time. After that, progress counts the meteors launched. Nothing happens
 * while either leader lacks Health, and the storm never reports finished. Frequency, the meteor
 * counter and the rain bounds are instance fields, so every entity served by this instance shares
 * them.
 */
using System;
using App.Battle.Components;
using Lib.ECS;

namespace App.Battle.Processors.EffectLogic
{
    public class MeteorStorm : IEffectLogic
    {
        public const int WAITING = -2;
        public const int READYING = -1;
        public const int RAINING = 0;
        private readonly ComponentLookup lookup;
        private readonly IEffectEventForwarder broadcaster;
        private readonly IEntityFactory factory;
        private int frequency;
        private int meteorCounter;
        private BattleRandom random;
        private EffectStats meteor;
        private float leftPos;
        private float rightPos;

        public MeteorStorm(IEffectEventForwarder broadcaster, BattleRandom random, IEntityFactory factory, ComponentLookup lookup, int frequency, EffectStats meteor)
        {
            this.lookup = lookup;
            this.broadcaster = broadcaster;
            this.random = random;
            this.factory = factory;
            this.frequency = frequency;
            this.meteor = meteor;
        }

        public void Update(IRunContext context, int entity)
        {
            if (!IsGameRunning(context))
                return;

            // Rain starts ChargeUpTime after the effect's StartTime.
            var rainTime = lookup.EffectProgress[entity].StartTime + lookup.EffectStats[entity].ChargeUpTime;

            switch (lookup.EffectProgress[entity].Progress)
            {
                case WAITING:
                    if (rainTime - 5000 < context.TotalTime)
                    {
                        // The meteor template is changed in place, so every meteor created
                        // afterwards uses this power.
                        meteor.Power = lookup.EffectStats[entity].Power;
                        broadcaster.Broadcast(-1, -1, lookup.EffectStats[entity], lookup.EffectProgress[entity]);
                        lookup.EffectProgress.SetProgress(entity, READYING);
                    }
                    break;
                case READYING:
                    if (rainTime< context.TotalTime)
                    {
                        broadcaster.Broadcast(-1, -1, lookup.EffectStats[entity], lookup.EffectProgress[entity]);
                        lookup.EffectProgress.SetProgress(entity, RAINING);
                        leftPos = lookup.Position[lookup.Logic.PlayerId] - 2;
                        rightPos = lookup.Position[lookup.Logic.EnemyId] + 2;
                        // Longer battle spans shorten the interval; e.g. frequency 1000 over a
                        // span of 40 becomes 500 + 500 / 2 = 750, while a span of 20 leaves 1000.
                        // The field is overwritten, so any later adjustment starts from the new
                        // value.
                        frequency = (int)(frequency * 0.5f + (frequency * 0.5f) / ((rightPos - leftPos) / 20.0));
                    }
                    break;
                default:
                    if (IsMeteorReady(context, entity))
                        LaunchMeteor(context, entity, SelectRandomSpot(context));
                    break;
            }
        }

        public bool IsGameRunning(IRunContext context)
        {
            return context.Manager.EntityHas(lookup.Logic.PlayerId, lookup.Health.Id) && context.Manager.EntityHas(lookup.Logic.EnemyId, lookup.Health.Id);
        }

        public bool IsMeteorReady(IRunContext context, int entity)
        {
            // Scales elapsed rain time by 1 up to 2 as meteorCounter goes from 0 to 120. E.g. 3000
            // elapsed at frequency 750 with no meteors yet gives index 4. A meteor launches only
            // when progress equals that index, so at most one launches per update.
            var intensification = 1f + Math.Min(1f, meteorCounter / 120.0f);
            var meteorTime =
                (int)(intensification * (context.TotalTime - (lookup.EffectProgress[entity].StartTime + lookup.EffectStats[entity].ChargeUpTime))) / frequency;
            return lookup.EffectProgress[entity].Progress == meteorTime;
        }

        public void LaunchMeteor(IRunContext context, int entity, float targetPos)
        {
            // Meteors are created on the Neutral side.
            factory.CreateEffect(CombatSide.Neutral, targetPos, meteor);
            lookup.EffectProgress.SetProgress(entity, lookup.EffectProgress[entity].Progress + 1);
            meteorCounter++;
        }

        public float SelectRandomSpot(IRunContext context)
        {
            // Uniform between the left and right bounds set when rain began.
            return (float) (random.NextDouble()*(rightPos - leftPos)) + leftPos;
        }

        public bool IsFinished(IRunContext context, int entity)
        {
            return false; //eternal skill 
        }
    }
}
