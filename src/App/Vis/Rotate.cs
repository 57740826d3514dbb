/*
 * Spins the object about its local z axis at speed degrees per second, scaled by frame time.
 */
using UnityEngine;

namespace App.Vis
{
  public class Rotate : MonoBehaviour 
  {
    [SerializeField]
    private float speed = 0;

    void Update()
    {
      var euler = transform.localEulerAngles;
      euler.z += speed * Time.deltaTime;
      transform.localEulerAngles = euler;
    }
  }

}
