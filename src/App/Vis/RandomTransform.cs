/*
 * At Start, optionally gives the object a random local z rotation in [MinAngle, MaxAngle] and a
 * random scale in [MinScale, MaxScale], leaving the other axes as they were.
 */
using UnityEngine;

namespace App.Vis
{
  public class RandomTransform : MonoBehaviour
  {
    [SerializeField]
    private bool UseRandomRotation;
    [SerializeField]
    private bool UseRandomScale;
    [SerializeField]
    private float MinAngle;
    [SerializeField]
    private float MaxAngle;
    [SerializeField]
    private float MinScale;
    [SerializeField]
    private float MaxScale;

    void Start ()
    {
      if(UseRandomRotation)
      {
        var localRot = transform.localEulerAngles;
        var newAngle = Random.Range(MinAngle, MaxAngle);
        localRot.z = newAngle;
        transform.localEulerAngles = localRot;
      }

      if(UseRandomScale)
      {
        var localScale = transform.localScale;
        // One value is used for both x and y, so the sprite keeps its aspect ratio, and z scale is
        // untouched.
        var newScale = Random.Range(MinScale, MaxScale);
        localScale.x = newScale;
        localScale.y = newScale;
        transform.localScale = localScale;
      }
    }
  }

}
