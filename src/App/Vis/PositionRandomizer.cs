/*
 * At Awake, moves the object once to a random x and y inside a box of size RandomizedShift centred
 * on its start position; z is unchanged.
 */
using UnityEngine;

namespace App.Vis
{
  public class PositionRandomizer : Core.MonoBehaviourGod
  {
    public Vector3 RandomizedShift;

    protected override void Awake()
    {
      var newPos = transform.position;
      // For example, x = 2 with a shift of 1 gives a random x in [1.5, 2.5].
      newPos.x = Random.Range(transform.position.x - RandomizedShift.x * 0.5f, transform.position.x + RandomizedShift.x * 0.5f);
      newPos.y = Random.Range(transform.position.y - RandomizedShift.y * 0.5f, transform.position.y + RandomizedShift.y * 0.5f);
      transform.position = newPos;
    }
  }
}
