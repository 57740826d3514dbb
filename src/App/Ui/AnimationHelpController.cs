/*
 * Relays Unity animation events to assignable delegates. The end, integer-indexed and string
 * events each invoke their Action only when one is set, so events with no handler bound are
 * ignored.
 */
using UnityEngine;
using System;

namespace App.Ui
{
  public class AnimationHelpController : MonoBehaviour
  {
    public Action OnAnimEnd;
    public Action<int> OnEventWithIndex;
    public Action<string> OnEventWithString;

    public void OnAnimationEnd()
    {
      if (OnAnimEnd != null)
      {
        OnAnimEnd();
      }
    }
    
    public void OnAnimationEvent(int index)
    {
      if (OnEventWithIndex != null)
      {
        OnEventWithIndex(index);
      }
    }

    public void OnAnimationEventWithString(string value)
    {
      if (OnEventWithString != null)
      {
        OnEventWithString(value);
      }
    }
  }
}
