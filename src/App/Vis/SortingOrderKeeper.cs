/*
 * Records the sortingOrder of each SpriteRenderer under this object at Awake, and writes those
 * values back in every LateUpdate, overwriting changes made earlier in the frame. Renderers added
 * after Awake are not tracked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis
{
  public class SortingOrderKeeper : MonoBehaviour
  {
    Dictionary<SpriteRenderer, int> renSODict;

    void Awake()
    {
      renSODict = new Dictionary<SpriteRenderer, int>();
      foreach (var i in gameObject.GetComponentsInChildren<SpriteRenderer>())
      {
        renSODict.Add(i, i.sortingOrder);
      }
    }

    void LateUpdate()
    {
		  foreach (var i in renSODict)
      {
        i.Key.sortingOrder = i.Value;
      }
    }
  }

}
