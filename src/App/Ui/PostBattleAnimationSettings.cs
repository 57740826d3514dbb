/*
 * Inspector-tuned timings, in seconds, that PostBattleController reads to pace its intro. They set
 * the wait before the main animation, the pause after it, the gaps between crowns and between the
 * two sides, and the delays before the winner label and effects appear.
 */
using UnityEngine;

namespace App.Ui
{
  public class PostBattleAnimationSettings : MonoBehaviour
  {
    [Tooltip("Time before animated intro starts (in seconds")]
    public float InitialDelay;

    [Tooltip("Time between main animation and eggs appearing (in seconds")]
    public float AfterMainAnimationDelay;

    [Tooltip("Delay between individual eggs appear (in seconds")]
    public float CrownsDelay;

    [Tooltip("Delay between player and enemy crown animations (in seconds")]
    public float PlayerEnemyCrownsDelay;

    [Tooltip("Delay between eggs finished and winner title appears (in seconds")]
    public float WinnerLabelDelay;

    [Tooltip("Delay between eggs finished and winner FX appears (in seconds")]
    public float WinneFXDelay;
  }
}
