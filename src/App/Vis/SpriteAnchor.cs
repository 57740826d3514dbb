/*
 * At Awake, places the sprite so its chosen corner, or its centre, sits at the matching point of
 * Camera's view. The sprite's size is its local bounds times lossyScale, and shifting by half that
 * size keeps the sprite inside the view. Nothing moves when there is no sprite, and the placement
 * is not repeated later.
 */
using UnityEngine;

namespace App.Vis
{
  [RequireComponent(typeof(SpriteRenderer))]
  public class SpriteAnchor : MonoBehaviour
  {
    public enum Anchor
    {
      LeftTop = 0,
      RightTop = 1,
      LeftBottom = 2,
      RightBottom = 3,
      Center = 4,
    }

    [SerializeField]
    private Anchor anchor;

    [SerializeField]
    public Camera Camera;

    SpriteRenderer ren;

    void Awake()
    {
      ren = GetComponent<SpriteRenderer>();
      Init();
    }

    void Init()
    {
      var renSize = Vector3.zero;
      var coord = Vector3.zero;

      if (ren.sprite != null)
      {
        renSize = ren.sprite.bounds.size;
        // Sprite bounds are in local units, so lossyScale turns them into the sprite's world size.
        renSize.x *= transform.lossyScale.x;
        renSize.y *= transform.lossyScale.y;

        if (anchor == Anchor.Center)
        {
          // With z = 0, the point lies on the camera's own plane, and that z is also given to the
          // object.
          coord = Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
        }
        else if (anchor == Anchor.LeftTop)
        {
          coord = Camera.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0));
          // For example, a top-left view corner at (-8, 4.5) and a 2×1 sprite put the centre at
          // (-7, 4).
          coord.x += renSize.x * 0.5f;
          coord.y -= renSize.y * 0.5f;
        }
        else if (anchor == Anchor.RightTop)
        {
          coord = Camera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0));
          coord.x -= renSize.x * 0.5f;
          coord.y -= renSize.y * 0.5f;
        }
        else if (anchor == Anchor.RightBottom)
        {
          coord = Camera.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, 0));
          coord.x -= renSize.x * 0.5f;
          coord.y += renSize.y * 0.5f;
        }
        else if (anchor == Anchor.LeftBottom)
        {
          coord = Camera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0));
          coord.x += renSize.x * 0.5f;
          coord.y += renSize.y * 0.5f;
        }
        transform.position = coord;
      }
    }
  }

}
