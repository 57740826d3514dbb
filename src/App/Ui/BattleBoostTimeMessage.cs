/*
 * A battle message that closes itself a set time after opening.
 */
using UnityEngine;

namespace App.Ui
{
    public class BattleBoostTimeMessage : BattleMessage
    {
        [SerializeField] private float duration;
        protected override void OnOpen()
        {
            // Invoke calls Close by name after duration seconds, so a zero duration closes it on
            // the next invoke check.
            Invoke("Close", duration);
        }
    }
}
