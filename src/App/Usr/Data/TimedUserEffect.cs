/*
 * A named timed effect with start and end times and a counter; UserProfile keeps one list of these
 * for effects and another for locks.
 */
using System;

namespace App.Usr.Data
{
  public class TimedUserEffect
  {
    public string EffectType;
    public DateTime LastsUntil;
    public DateTime StartedAt;
    
    public int Counter;
  }
}
