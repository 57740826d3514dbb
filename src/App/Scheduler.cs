using System;
using System.Collections.Generic;

namespace App
{
	/// <summary>
	/// Runs actions whose time has passed each frame. Times are in milliseconds on the clock passed
	/// to Update.
	/// </summary>
	public class Scheduler : IScheduler
	{

		private class ScheduledAction : IScheduledAction
		{
			private long intervalMs;
			private bool unsub = false;

			private Action<int> action;

			public long NextTimeMs { get; set; }

			public ScheduledAction(Action<int> action)
			{
				this.action = action;
			}

			/// <summary>
			/// An interval of 0 or less means NextTimeMs never advances, so a repeating action
			/// without Once fires every frame.
			/// </summary>
			public IScheduledAction Repeat(int intervalMs)
			{
				this.intervalMs = intervalMs;
				return this;
			}

			public IScheduledAction At(int nextTimeMs)
			{
				this.NextTimeMs = nextTimeMs;
				return this;
			}

			public IScheduledAction Once()
			{
				this.unsub = true;
				return this;
			}

			/// <summary>
			/// Update the event.
			/// </summary>
			/// <returns><c>true</c> if the event is NOT completed, <c>false</c> if the event should be deleted.</returns>
			public bool Update(int currentTime)
			{
				// The interval is added once per run, so after a long pause a repeating action
				// catches up one step per frame: at 100 ms interval and 1000 ms late it runs on
				// ten frames.
				this.action(currentTime);

				if (intervalMs > 0)
				{
					NextTimeMs += this.intervalMs;
				}

				return !this.unsub;
			}
		}

		List<ScheduledAction> actions = new List<ScheduledAction>();

		public IScheduledAction Add(Action<int> handler)
		{
			var action = new ScheduledAction(handler);
			actions.Add(action);
			return action;
		}

		public void Remove(IScheduledAction action)
		{
			this.actions.Remove(action as ScheduledAction);
		}

		/// <summary>
		/// This is called only from Root Update method to resolve events.
		/// </summary>
		public void Update(int currentTimeMs)
		{
			// Index is decremented after RemoveAt so the next action is not skipped. Actions added
			// during an update run in the same pass if due.
			for (int i = 0; i < actions.Count; i++)
			{
				// Strictly less than: an action due exactly now waits for the next frame.
				if (this.actions[i].NextTimeMs < currentTimeMs)
				{
					if (!this.actions[i].Update(currentTimeMs))
					{
						this.actions.RemoveAt(i--);
					}
				}
			}
		}
	}
}
