/*
 * Passes Unity's OnBecameVisible and OnBecameInvisible messages for this SpriteRenderer on to the
 * two Action fields. Init fires whichever handler matches the current state, so listeners get a
 * starting value without waiting for a change. Renderer.isVisible counts any camera, including the
 * editor's Scene view.
 */
using System;
using UnityEngine;

namespace App.Vis
{
  [RequireComponent(typeof(SpriteRenderer))]
  public class SpriteVisibility : Core.MonoBehaviourGod
  {
    public Action<SpriteVisibility> BecameVisibleAction;
    public Action<SpriteVisibility> BecameInvisibleAction;

    private SpriteRenderer ren = null;

    public bool IsVisible
    {
        get
        {
            if (ren == null)
            {
                // The property can be read before Awake, so it fetches the renderer itself if
                // needed.
                ren = GetComponent<SpriteRenderer>();
            }
            return ren.isVisible;
        }
    }

    protected override void Awake()
    {
      ren = GetComponent<SpriteRenderer>();
    }

    public override void Init()
    {
      if(IsVisible)
      {
        OnBecameVisible();
      }
      else
      {
        OnBecameInvisible();
      }
    }

    void OnBecameInvisible()
    {
        if (BecameInvisibleAction != null) BecameInvisibleAction(this);
    }

    void OnBecameVisible()
    {
        if (BecameVisibleAction != null) BecameVisibleAction(this);
    }
  }
}
