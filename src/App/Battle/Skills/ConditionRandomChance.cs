/*
 * Draws a value from the shared battle Rng on every check and passes when it is at most Chance, so
 * each call advances the RNG.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace App.Battle.Skills
{
    public class ConditionRandomChance : BaseCondition
    {
        public BattleRandom Rng;
        public float Chance;

        public override bool Check(SkillContext context)
        {
            var n = (float) Rng.NextDouble();
            return n <= Chance;
        }
    }
}
