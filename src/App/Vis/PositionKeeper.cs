/*
 * In every LateUpdate, in edit mode too, places this object at ParentTransform's world position
 * plus Offset; it stays put while ParentTransform is null.
 */
using UnityEngine;

namespace App.Vis
{
  [ExecuteInEditMode]
  public class PositionKeeper : Core.MonoBehaviourGod
  {
    public Transform ParentTransform;
    public Vector3 Offset;

    protected override void Awake()
    {
    }

    void LateUpdate()
    {
      if (ParentTransform != null) 
      {
        transform.position = ParentTransform.position + Offset;
      }
    }
  }
}
