using System.Collections.Generic;
using Lib.ECS;
using Xunit;

namespace Game.Tests
{
	/// <summary>The entity system the battle runs on (src/Lib/ECS): entities, component lists, filters, the processor schedule.</summary>
	public class BattleTests
	{
		class Recorder : BaseProcessor
		{
			public readonly List<string> Runs = new List<string>();
			public Recorder(Filter filter) : base(filter) { }
			protected override void Run(IRunContext context)
			{
				var seen = new List<int>();
				for (int i = 0; i < context.Manager.FilteredCount; i++)
					seen.Add(context.Manager.FilteredEntities[i]);
				Runs.Add(context.TotalTime + "/" + context.FrameTime + ":" + string.Join(",", seen));
			}
		}

		[Fact]
		public void ProcessorsSeeTheirFilteredEntitiesAndIntervalsGatherTime()
		{
			var manager = new EntityManager(8);
			var health = new IntComponentList("Health", manager);
			var stunned = new IntComponentList("Stunned", manager);
			manager.AddComponentList(health);
			manager.AddComponentList(stunned);
			int a = manager.CreateEntity(), b = manager.CreateEntity();
			manager.CreateEntity();
			health.AddComponent(a, 10);
			health.AddComponent(b, 20);
			stunned.AddComponent(b, 1);
			var everyFrame = new Recorder(Filter.CreateFilter(new List<BaseComponentList> { health }, new List<BaseComponentList> { stunned }));
			var ticking = new Recorder(Filter.CreateFilter(health));
			var scheduler = new ProcessorScheduler(manager);
			scheduler.AddProcessor(everyFrame);
			scheduler.AddProcessor(ticking, 50, 2);

			scheduler.Run(33);
			scheduler.Run(33);
			scheduler.RemoveByTag(2);
			scheduler.Run(33);

			Assert.Equal(new[] { "33/33:" + a, "66/33:" + a, "99/33:" + a }, everyFrame.Runs);
			Assert.Equal(new[] { "66/66:" + a + "," + b }, ticking.Runs);
		}

		[Fact]
		public void DeletedEntityLosesEveryComponentAfterListenersSawThem()
		{
			var manager = new EntityManager(2);
			var health = new IntComponentList("Health", manager);
			manager.AddComponentList(health);
			int unit = manager.CreateEntity();
			health.AddComponent(unit, 30);
			var events = new List<string>();
			manager.OnEntityDestroyed += e => events.Add("destroyed " + health[e] + " " + manager.EntityHas(e, health.Id));
			health.OnRemoved += e => events.Add("health removed");

			manager.DeleteEntity(unit);
			health.RemoveComponent(unit);

			Assert.Equal(new[] { "destroyed 30 True", "health removed" }, events);
			Assert.False(manager.EntityHas(unit, health.Id));
			Assert.NotEqual(unit, manager.CreateEntity());
			Assert.Equal(unit, manager.CreateEntity());
			Assert.Throws<System.InvalidOperationException>(() => manager.CreateEntity());
		}
	}
}
