/*
 * Combines every SpriteVisibility under this object, inactive ones included, into one state.
 * OnBecomeVisible fires when a child turns visible and all are then visible; OnBecomeInvisible
 * fires when a child hides and not all are visible.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace App.Vis
{
  public class VisibilityNotifier : MonoBehaviour
  {
    public Action<VisibilityNotifier> OnBecomeVisible;
    public Action<VisibilityNotifier> OnBecomeInvisible;

    SpriteVisibility[] spriteVisibilities;

    void Awake()
    {
      // Children are gathered only at Awake, and += keeps any other subscribers on them.
      spriteVisibilities = gameObject.GetComponentsInChildren<SpriteVisibility>(true);

      foreach(var i in spriteVisibilities)
      {
        i.BecameVisibleAction += OnSpriteBecomeVisible;
        i.BecameInvisibleAction += OnSpriteBecomeInVisible;
      }
    }

    public bool IsVisible()
    {
      // TrueForAll is true for an empty list, so an object with no sprites counts as visible.
      return spriteVisibilities.ToList().TrueForAll(x => x.IsVisible);
    }

    void OnSpriteBecomeVisible(SpriteVisibility spriteVisibility)
    {
      if (OnBecomeVisible != null && IsVisible()) OnBecomeVisible(this);
    }

    void OnSpriteBecomeInVisible(SpriteVisibility spriteVisibility)
    {
      // This fires once for each child that hides; for example, hiding two of three sprites sends
      // two notifications.
      if (OnBecomeInvisible != null && !IsVisible()) OnBecomeInvisible(this);
    }
  }
}
