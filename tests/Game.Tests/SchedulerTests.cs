/*
 * Checks scheduling on explicit time values: the app scheduler's repeat, once and removal rules,
 * and how the battle scheduler handles an action that schedules another while it runs.
 */
using System.Collections.Generic;
using App;
using Xunit;

namespace Game.Tests
{
	/// <summary>The time-based action scheduler that Root updates every frame (src/App/Scheduler.cs).</summary>
	public class SchedulerTests
	{
		[Fact]
		public void RepeatingActionRunsOncePerIntervalAndOnceActionIsRemoved()
		{
			var scheduler = new Scheduler();
			var repeated = new List<int>();
			var once = new List<int>();
			scheduler.Add(t => repeated.Add(t)).At(100).Repeat(100);
			scheduler.Add(t => once.Add(t)).At(150).Once();

			scheduler.Update(100);   // due exactly now: waits for a later frame
			scheduler.Update(101);
			scheduler.Update(160);
			scheduler.Update(170);
			scheduler.Update(250);

			// Traced: the repeat due at 100 first runs at 101, and its next turn, 100 later, is
			// first passed at 250. The once action due at 150 runs at 160 and never again.
			Assert.Equal(new[] { 101, 250 }, repeated);
			Assert.Equal(new[] { 160 }, once);
		}

		[Fact]
		public void RemovedActionNoLongerRuns()
		{
			var scheduler = new Scheduler();
			int runs = 0;
			var action = scheduler.Add(t => runs++).At(0).Repeat(10);
			scheduler.Update(5);
			scheduler.Remove(action);
			scheduler.Update(50);
			Assert.Equal(1, runs);
		}

		[Fact]
		public void BattleActionThatSchedulesAFollowUpRunsOnceAndTheFollowUpRunsOnTime()
		{
			var scheduler = new App.Vis.BattleSessionScheduler();
			int first = 0, second = 0;
			scheduler.Schedule(() => { first++; scheduler.Schedule(() => second++, 1f); }, 0.1f);
			// Twelve updates are enough for both delays to pass; first staying at 1 shows that a
			// follow-up added during a run does not rerun the first action.
			for (int i = 0; i < 12; i++) scheduler.Update(100);
			Assert.Equal(1, first);
			Assert.Equal(1, second);
		}
	}
}
