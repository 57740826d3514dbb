/*
 * A currency value with a cap and the time of its last regeneration tick. ServerUpdate raises
 * OnServerUpdate, to which TimedCurrencyReplenish subscribes its Reset.
 */
using System;

namespace App.Usr.Data
{
  public class TimedCurrency
  {
    public int Value { get; set; }
    public int MaxValue { get; set; }
    public int LastTickTime { get; set; }

    public event Action OnServerUpdate;

    public void ServerUpdate()
    {
      if (OnServerUpdate != null)
      {
        OnServerUpdate();
      }
    }
  }
}
