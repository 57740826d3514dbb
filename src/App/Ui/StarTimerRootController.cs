/*
 * Sets up the three battle stars: stars 2 and 3 get timed countdowns on the session's scheduler,
 * while star 1 has none. On a loss both timers stop and all three stars disappear. On a victory
 * the timers only stop, leaving the stars at their current fill. Each Set call subscribes the
 * handlers again.
 */
using UnityEngine;
using App.Vis;

namespace App.Ui
{
    public class StarTimerRootController : MonoBehaviour
    {
        [SerializeField]
        private StarTimerController star1;

        [SerializeField]
        private StarTimerController star2;

        [SerializeField]
        private StarTimerController star3;

        public void Set(float waitTimeStar2, float timeStar2, float waitTimeStar3, float timeStar3, IBattleSession session)
        {
            star2.Init(waitTimeStar2, timeStar2, session.BattleScheduler);
            star3.Init(waitTimeStar3, timeStar3, session.BattleScheduler);

            session.BattleLogic.Events.OnLoss += r =>
            {
                star2.Stop();
                star3.Stop();

                star1.Disappear();
                star2.Disappear();
                star3.Disappear();
            };

            session.BattleLogic.Events.OnVictory += r =>
            {
                star2.Stop();
                star3.Stop();
            };
        }
    }
}
