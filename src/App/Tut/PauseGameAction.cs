/*
 * Tutorial action that pauses the BattleSession found in the scene or sets its battle speed, or
 * resumes it.
 */
using UnityEngine;
using Lib.Ui;
using App.Vis;

namespace App.Tut
{
    public class PauseGameAction : TAction
    {
        private bool pause;
        private float battleSpeed;

        public PauseGameAction(bool pause, float speed=0 )
        {
            this.pause = pause;
            battleSpeed = speed;
        }

        public override void Perform()
        {
            base.Perform();

            BattleSession session = GameObject.FindObjectOfType<BattleSession>();
            // With pause set, a nonzero speed is applied instead of pausing, e.g. 0.5 calls
            // SetBattleSpeed(0.5); speed 0 calls Pause. Without pause, Resume is called.
            if (pause)
            {
                if (battleSpeed != 0)
                {
                    session.SetBattleSpeed(battleSpeed);
                }
                else
                    session.Pause(false);
            }
            else
                session.Resume();
        }
    }
}
