/*
 * Regenerates a TimedCurrency by one unit per interval through a scheduler while it is below its
 * cap, and reports every value change through OnChanged. A repeating action starts at LastTickTime
 * + interval. Each tick adds one and records the tick time, and the first tick that finds the
 * currency full removes the action. Deplete restarts the schedule when spending from full, and
 * Reset, run on each OnServerUpdate, rebuilds it from the currency's current fields.
 */
using System;

namespace App.Usr.Data
{
  public class TimedCurrencyReplenish
  {
    private readonly IScheduler updateService;
    private IScheduledAction action;
    private int interval;

    public TimedCurrencyReplenish(TimedCurrency currency, int interval, IScheduler scheduler)
    {
      updateService = scheduler;

      Currency = currency;
      this.interval = interval;
      Currency.OnServerUpdate += Reset;

      if (currency.Value < currency.MaxValue)
      {
        action = updateService
          .Add(OnScheduledTick)
          .At(currency.LastTickTime + interval)
          .Repeat(interval);
      }
    }

    public TimedCurrency Currency { get; private set; }
    
    public event Action<int> OnChanged;

    /// <summary>
    /// With interval 60: Value 5 of 5, Deplete(2, 1000) sets LastTickTime to 1000 and Value to 3.
    /// Ticks at 1060 and 1120 bring it back to 5, and the tick at 1180 removes the action. Spending
    /// while already below the cap keeps the running schedule.
    /// </summary>
    public void Deplete(int amount, int depletionTime)
    {
      // A full currency regenerates from the time of depletion; any timer still running
      // after Refill is replaced.
      if (Currency.Value == Currency.MaxValue)
      {
        Currency.LastTickTime = depletionTime;
        updateService.Remove(action);
        action = updateService
          .Add(OnScheduledTick)
          .At(Currency.LastTickTime + interval)
          .Repeat(interval);
      }
      
      
      Currency.Value -= amount;
      // Spending more than is held clamps the value to 0.
      if (Currency.Value < 0)
        Currency.Value = 0;

      if (OnChanged != null)
        OnChanged(Currency.Value);
    }

    public void Refill()
    {
      // The timer keeps running; its next tick sees the cap and removes the action.
      Currency.Value = Currency.MaxValue;

      if (OnChanged != null)
        OnChanged(Currency.Value);
    }

    public void Reset()
    {
      if (OnChanged != null)
        OnChanged(Currency.Value);

      // The old action is removed first so that only one schedule exists; a full currency gets no
      // new one.
      updateService.Remove(action);
      if (Currency.Value < Currency.MaxValue)
      {
        action = updateService
          .Add(OnScheduledTick)
          .At(Currency.LastTickTime + interval)
          .Repeat(interval);
      }
    }

    private void OnScheduledTick(int currentTime)
    {
      if (Currency.Value < Currency.MaxValue)
      {
        ++Currency.Value;
        Currency.LastTickTime = currentTime;
        if (OnChanged != null)
          OnChanged(Currency.Value);
      }
      else
      {
        updateService.Remove(action);
        action = null;
      }
    }
  }
}
