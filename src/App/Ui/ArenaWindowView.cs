/*
 * Holds the arena window's scroll container and buttons, and exposes methods that the arena
 * controller calls. It parents league views into the container and wires button clicks to actions
 * it is given. It reads and sets the scroll position as a normalized value clamped to 0 to 1. The
 * controller computes scroll targets from GetContainerSize and GetScrollOffset and animates them
 * by calling ScrollTo each step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lib.Ui;
using Lib.Ui.Comp;


namespace App.Ui
{
  //===========================================================================
  public class ArenaWindowView : Window
  {
    [SerializeField]
    Transform container;

    [SerializeField]
    CButton back;

    [SerializeField]
    CButton inviteFriends;

    [SerializeField]
    CButton syncPvp;

    [SerializeField]
    UnityEngine.UI.ScrollRect scrollRect;


    //===========================================================================
    public override void Init(object param)
    {
      MakeFullscreen();
    }

    //===========================================================================
    public void AddLeagues(List<Vis.LeagueController> leagues)
    {
      // Children are appended in list order, so the controller's reversed list sets the visual
      // stacking.
      leagues.ForEach(x => x.transform.SetParent(container));
    }

    //===========================================================================
    public void SetBackAction(Action action)
    {
      // Clearing listeners first means a repeated call replaces the click action rather than
      // stacking a second one. The same holds for the invite and sync-PvP setters.
      back.onClick.RemoveAllListeners();
      back.onClick.AddListener(
        delegate
        {
          action();
        });
    }

    //===========================================================================
    public void SetInviteAction(Action action)
    {
      inviteFriends.onClick.RemoveAllListeners();
      inviteFriends.onClick.AddListener(
        delegate
        {
          action();
        });
    }

    //===========================================================================
    public void SetInviteVisible(bool visible)
    {
      inviteFriends.gameObject.SetActive(visible);
    }

    //===========================================================================
    public void SetSyncPvpAction(Action action)
    {
      syncPvp.onClick.RemoveAllListeners();
      syncPvp.onClick.AddListener(
        delegate
        {
          action();
        });
    }

    //===========================================================================
    public void SetSyncPvpVisible(bool visible)
    {
      syncPvp.gameObject.SetActive(visible);
    }

    //===========================================================================
    public void ScrollToFirstLeague()
    {
      // In Unity's ScrollRect, a vertical normalized position of 0 is the bottom of the scroll
      // range.
      scrollRect.verticalNormalizedPosition = 0f;
    }

    //===========================================================================
    public float GetScrollOffset()
    {
      return scrollRect.verticalNormalizedPosition;
    }

    //===========================================================================
    public void ScrollTo(float offset01)
    {
      // Clamps the offset so that eased values outside 0 to 1 cannot push the scroll past its
      // ends. For example, 1.2 becomes 1 and -0.1 becomes 0.
      offset01 = Math.Max(Math.Min(1f, offset01), 0f);
      scrollRect.verticalNormalizedPosition = offset01;
    }

    //===========================================================================
    public Vector2 GetContainerSize()
    {
      // Returns sizeDelta, which scroll math in the controller divides by as the container height.
      return (container as RectTransform).sizeDelta;
    }


  }
}
