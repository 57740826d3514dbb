/*
 * Runs at most one action list, picked by a weighted draw over the integer weights held as each
 * pair's Key.
 */
using System.Collections.Generic;
using System.Linq;

namespace App.Battle.Skills
{
    public class SkillRandomBranch : BaseAction
    {
        readonly List<KeyValuePair<int, List<BaseAction>>> branches;

        readonly BattleRandom rng;
        readonly int sumOfWeights;

        public SkillRandomBranch(
            BattleRandom rng,
            List<KeyValuePair<int, List<BaseAction>>> branches)
        {
            this.rng = rng;
            this.branches = branches;
            // The weight total is computed once here from the branches given.
            sumOfWeights = branches.Sum(x => x.Key);
        }

        public override void Execute(SkillContext context)
        {
            // Subtracting each weight walks the draw through the branches: with weights 1 and 3, a
            // draw of 2 skips the first (2 is not below 1), leaving 1, which selects the second.
            var rint = rng.Next(sumOfWeights);
            for (var i = 0; i < branches.Count; i++)
            {
                if (rint < branches[i].Key)
                {
                    var actions = branches[i].Value;
                    for (var j = 0; j < actions.Count; j++)
                    {
                        actions[j].Execute(context);
                    }

                    // Only the chosen branch runs; if no weight covers the draw, nothing runs.
                    return;
                }

                rint -= branches[i].Key;
            }
        }
    }
}
