/*
 * Tutorial condition comparing the battle session's paused state with the expected value given at
 * construction.
 */
using UnityEngine;

using App.Vis;

namespace App.Tut
{
    public class GamePausedCondition : Condition
    {
        private BattleSession battleSession;
        private bool pauseCond;

        public GamePausedCondition(bool cond)
        {
            pauseCond = cond;
        }

        public override bool IsFulfilled()
        {
            // The session is looked up lazily and cached; the scene search repeats on each call
            // until one is found.
            if (battleSession == null)
                battleSession = GameObject.FindObjectOfType<BattleSession>() as BattleSession;

            // Without a battle session in the scene the result is false whatever pauseCond is.
            if (battleSession == null)
                return false;

            return battleSession.IsPaused() == pauseCond;
        }
    }
}
