/*
 * Tests the entity system and the battles built on it. BattleTests sets up an EntityManager,
 * component lists and a ProcessorScheduler by hand, and checks filtering, interval timing, a
 * throwing processor, deletion order, reuse of entity ids and the capacity limit. BattleRunTests
 * boots the game and builds a BattleConfig from the user's first team and the first mission. It
 * creates a BattleLogic through BattleECSFactory with bare visual units and a BattleRandom seeded
 * with 7, then steps Update in 100 ms frames. Results are read from Lookup, the battle events, the
 * button models and the mission Recording. Hooks passed to Start change the config or experiment
 * flags before the logic is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Battle;
using App.Battle.Components;
using App.Vis;
using Lib.ECS;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The entity system the battle runs on (src/Lib/ECS): entities, component lists, filters, the processor schedule.</summary>
	public class BattleTests
	{
		/// <summary>
		/// Logs each run as "total/frame:ids", so a test compares a whole schedule as one string
		/// list.
		/// </summary>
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
			// Health without Stunned: of the three entities, only a passes, since b is stunned and
			// the third has no components.
			var everyFrame = new Recorder(Filter.CreateFilter(new List<BaseComponentList> { health }, new List<BaseComponentList> { stunned }));
			var ticking = new Recorder(Filter.CreateFilter(health));
			var scheduler = new ProcessorScheduler(manager);
			scheduler.AddProcessor(everyFrame);
			// Runs every 50 ms under tag 2: at 33 ms total it has not run yet, at 66 it runs once
			// with the 66 ms gathered as its frame time and sees a and b, then RemoveByTag drops
			// it before the third frame.
			scheduler.AddProcessor(ticking, 50, 2);

			scheduler.Run(33);
			scheduler.Run(33);
			scheduler.RemoveByTag(2);
			scheduler.Run(33);

			Assert.Equal(new[] { "33/33:" + a, "66/33:" + a, "99/33:" + a }, everyFrame.Runs);
			Assert.Equal(new[] { "66/66:" + a + "," + b }, ticking.Runs);
		}

		class Spawner : BaseProcessor
		{
			public Spawner(Filter filter) : base(filter) { }
			/// <summary>
			/// The manager holds one entity and the test fills it before the frame, so this
			/// creation throws InvalidOperationException, as the capacity check in the deletion
			/// test shows.
			/// </summary>
			protected override void Run(IRunContext context) { context.Manager.CreateEntity(); }
		}

		[Fact]
		public void AProcessorThatThrowsDoesNotStopTheNextOneInTheFrame()
		{
			var manager = new EntityManager(1);
			var health = new IntComponentList("Health", manager);
			manager.AddComponentList(health);
			int unit = manager.CreateEntity();
			health.AddComponent(unit, 10);
			var after = new Recorder(Filter.CreateFilter(health));
			var scheduler = new ProcessorScheduler(manager);
			scheduler.AddProcessor(new Spawner(Filter.CreateFilter(health)));
			scheduler.AddProcessor(after);

			scheduler.Run(33);

			// The processor after the throwing one still ran in the same frame and saw the unit.
			Assert.Equal(new[] { "33/33:" + unit }, after.Runs);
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
			// The listener reads the health value and EntityHas while the entity is being
			// destroyed, which shows that its components are still there at that point.
			manager.OnEntityDestroyed += e => events.Add("destroyed " + health[e] + " " + manager.EntityHas(e, health.Id));
			health.OnRemoved += e => events.Add("health removed");

			manager.DeleteEntity(unit);
			health.RemoveComponent(unit);

			// Only one "health removed" is recorded, though the component is also removed by hand
			// after the deletion.
			Assert.Equal(new[] { "destroyed 30 True", "health removed" }, events);
			Assert.False(manager.EntityHas(unit, health.Id));
			// With room for two: the next creation gets the other, unused id, the one after that
			// reuses the deleted unit's id, and a third finds no free id and throws.
			Assert.NotEqual(unit, manager.CreateEntity());
			Assert.Equal(unit, manager.CreateEntity());
			Assert.Throws<System.InvalidOperationException>(() => manager.CreateEntity());
		}
	}

	/// <summary>Battles as the battle session joins them: BattleECSFactory.Create, InitEntities with the booted user's config, Update until a result.</summary>
	public class BattleRunTests
	{
		/// <summary>Stands in for the battle scene's visuals (App.Vis.BattleFactory needs the unit prefabs): bare visual units.</summary>
		class Visuals : IBattleFactory
		{
			/// <summary>
			/// Holds the values the battle sets; team and animation changes are dropped.
			/// </summary>
			class Unit : IVisualUnit
			{
				public int Id { get; set; } public float Position { get; set; } public int Health { get; set; } public int MaxHealth { get; set; }
				public void SetTeam(CombatSide side) { }
				public void SetAnimationState(AnimationStates state) { }
			}
			public FactoryConfig Cfg { get; set; }
			public Action<IVisualUnit, UnitStats, int> UnitCreatedAction { get; set; }
			public IVisualUnit CreateUnit(UnitStats stats, int unitId) { return new Unit { Id = unitId }; }
			public IVisualUnit CreateProjectile(IVisualUnit attacker, IVisualUnit target, int projectileId) { return new Unit { Id = projectileId }; }
			public IVisualUnit CreateCharacter(CharacterStats stats, int charId) { return new Unit { Id = charId }; }
			/// <summary>
			/// No drop items or environment are built; LoadEnv ends at once without calling
			/// onFinished.
			/// </summary>
			public DropItem CreateDropItem(Visual visual, string id) { return null; }
			public BattleEnv CreateEnv(GameObject envPrefab) { return null; }
			public IEnumerator LoadEnv(string name, Action<GameObject> onFinished) { yield break; }
		}

		/// <summary>A battle of the booted user's first team against the first mission's, as the battle session joins it.</summary>
		static BattleLogic Start(BattleModes mode, Action<BattleConfig> beforeCreate = null)
		{
			var user = GameRun.Boot().Session.User;
			var config = new BattleConfig(user);
			// The mission is the first of Missions.Values in the dictionary's own order.
			config.InitPveBattle(user.GetTeam(0), user.Data.Missions.Values.First());
			if (beforeCreate != null) beforeCreate(config);
			var rng = new BattleRandom();
			// A fixed seed makes each run take the same random choices, so counts and results
			// repeat.
			rng.Init(7);
			var logic = new BattleECSFactory().Create(new Visuals(), config.GlobalParams, mode, rng);
			// Entities are made after Create, with the same random source, so the config changes
			// made by the hook are already applied.
			logic.InitEntities(config, user.Data, rng);
			return logic;
		}

		/// <summary>A PvP battle whose player's first card is the given one, run until that card's button is ready.</summary>
		static BattleLogic StartWithReadyCard(string unitId, out IBattleUiButtonModel button)
		{
			var logic = Start(BattleModes.Pvp, config =>
			{
				var data = App.Root.Instance.Session.Data;
				// Replaces the player's first card with the named unit at level 1 and with no
				// perks.
				config.Player.Team[0] = BattleConfig.CreateUnitFromDefinition(data, data.Units[unitId], new List<string>(), 1);
			});
			button = logic.GetBattleModel(logic.PlayerId).UnitButtons[0];
			// Advances in 100 ms steps for at most 30 s of battle time until the button can be
			// used.
			for (int t = 0; !button.Available && t < 30000; t += 100)
				logic.Update(100);
			return logic;
		}

		/// <summary>Plays until the battle ends; the record of what happened.</summary>
		static MissionRecord Play(BattleModes mode, bool autoplay = true, Action<BattleConfig> beforeCreate = null, Action eachSecond = null)
		{
			var logic = Start(mode, beforeCreate);
			bool over = false;
			logic.Events.OnVictory += r => over = true;
			logic.Events.OnLoss += r => over = true;
			logic.SetAutoplay(autoplay);
			// At most 900000 ms, 15 minutes of battle time; eachSecond runs when t is a multiple
			// of 1000, every tenth frame, starting with the first.
			for (int t = 0; !over && t < 900000; t += 100)
			{
				logic.Update(100);
				if (eachSecond != null && t % 1000 == 0) eachSecond();
			}
			Assert.True(over, "the battle did not end");
			return logic.Recording;
		}

		static int Count(MissionRecord record, CombatSide side, MissionRecordEventTypes type)
		{
			return record.Record.Events.Count(e => e.Side == side && e.EventType == type);
		}

		[Fact]
		public void PveBattleAgainstTheMissionAiEndsInAResult()
		{
			var record = Play(BattleModes.Pve);
			Assert.True(Count(record, CombatSide.Enemy, MissionRecordEventTypes.UnitSpawn) > 0);
			// Exactly one summoner death across both sides means the battle ended with a single
			// loser.
			Assert.Equal(1, Count(record, CombatSide.Enemy, MissionRecordEventTypes.PlayerDeath) + Count(record, CombatSide.Player, MissionRecordEventTypes.PlayerDeath));
		}

		[Fact]
		public void PvpBattleAgainstTheWeightedAiEndsInAResult()
		{
			var record = Play(BattleModes.Pvp);
			Assert.True(Count(record, CombatSide.Enemy, MissionRecordEventTypes.UnitSpawn) > 0);
			Assert.Equal(1, Count(record, CombatSide.Enemy, MissionRecordEventTypes.PlayerDeath) + Count(record, CombatSide.Player, MissionRecordEventTypes.PlayerDeath));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void PveEnemyPressesItsButtonsOnlyWithThePvpAiExperiment(bool pvpAi)
		{
			// The experiment flag is set in the hook, before the battle logic is created.
			var logic = Start(BattleModes.Pve, config => App.Root.instance.Experimentation.Data = new Dictionary<string, bool> { { App.Experimentation.PveWithPvpAI, pvpAi } });
			int spawned = 0, pressed = 0;
			logic.Events.OnUnitCreated += (unit, owner) => { if (owner.Id == logic.EnemyId) spawned++; };
			foreach (var button in logic.GetBattleModel(logic.EnemyId).UnitButtons)
				button.OnChange += () => pressed++;
			// Thirty seconds of battle in 100 ms frames, counting the enemy's spawns and button
			// changes.
			for (int t = 0; t < 30000; t += 100)
				logic.Update(100);

			Assert.True(spawned > 0, "the enemy summoned nothing");
			// the mission AI (AIStateMachine) spawns past the buttons; the PvP AI (WeightedAI) presses them
			Assert.Equal(pvpAi, pressed > 0);
		}

		[Fact]
		public void HotseatBattleIsPlayedFromBothControllers()
		{
			// Set in the config hook and read by press on each second of play, so both controllers
			// exist by the first key press.
			App.WthOMat.WthOMatRoot root = null;
			// The hotseat app's own scenes are not hosted here, so the key events go to the controllers' OnGUI without a frame.
			Action press = () =>
			{
				foreach (var pad in new[] { root.Player1Controller, root.Player2Controller })
				{
					// Q goes to player 1's controller and Z to player 2's, each as the current
					// event before that controller's OnGUI runs.
					Event.current = new Event { type = EventType.KeyDown, keyCode = pad == root.Player1Controller ? KeyCode.Q : KeyCode.Z };
					((Component)pad).gameObject.SendMessage("OnGUI");
				}
			};
			// Autoplay is off, so every unit spawned on either side comes from the simulated key
			// presses.
			var record = Play(BattleModes.Hotseat, false, config =>
			{
				App.Root.instance = null;
				root = new GameObject("WthOMatRoot").AddComponent<App.WthOMat.WthOMatRoot>();
			}, press);
			Assert.True(Count(record, CombatSide.Player, MissionRecordEventTypes.UnitSpawn) > 0);
			Assert.True(Count(record, CombatSide.Enemy, MissionRecordEventTypes.UnitSpawn) > 0);
		}

		[Fact]
		public void SpellPastHalfHealthStunsEnemiesInReachButNotInvulnerableOnesTillTheStatusWearsOff()
		{
			var logic = Start(BattleModes.Pvp);
			var lookup = logic.Lookup;
			var stats = lookup.Stats[logic.Players[logic.EnemyId].UnitIds[0]];
			int hit = logic.SummonEnemyUnit(stats), shielded = logic.SummonEnemyUnit(stats);
			// Invulnerable for 2000 ms counted from the current play time.
			lookup.StatusManager.AddStatus(shielded, UnitStatuses.Invulnerable, 2000, logic.PlayTime);
			// as a spell button does: from the player at the unit
			logic.Factory.CreateEffect(logic.PlayerId, hit, new EffectStats { Name = "Lightning", Id = "Lightning", Type = "Lightning", Power = stats.Health / 2 + 1, Range = 3f });
			logic.Update(1000);

			Assert.Equal(stats.Health - stats.Health / 2 - 1, lookup.Health[hit]);
			Assert.True(logic.Manager.EntityHas(hit, lookup.Stunned.Id));
			Assert.Equal(stats.Health, lookup.Health[shielded]);
			Assert.False(logic.Manager.EntityHas(shielded, lookup.Stunned.Id));
			Assert.True(lookup.StatusManager.HasStatus(shielded, UnitStatuses.Invulnerable));
			// 1000 ms and then 1500 ms make 2500 ms, past the status' 2000, so the invulnerability
			// has worn off.
			logic.Update(1500);
			Assert.False(lookup.StatusManager.HasStatus(shielded, UnitStatuses.Invulnerable));
		}

		[Fact]
		public void RangeSearchFindsNoTargetWhenNoneInReachPassesItsFilter()
		{
			var logic = Start(BattleModes.Pvp);
			// One frame first, so positions are set before the search.
			logic.Update(100);
			var lookup = logic.Lookup;
			float playerPosition = lookup.Position[logic.PlayerId];
			// every enemy lies beyond the reach
			Assert.Equal(-1, lookup.TargetMemory.GetFarthestTargetInRangeFor(CombatSide.Player, playerPosition, 1f));
			// the player's summoner stands right at the reach's edge, but is no unit
			Assert.Equal(-1, lookup.TargetMemory.GetFarthestTargetInRangeFor(CombatSide.Enemy, playerPosition + 1f, 1f, new App.Battle.Skills.FilterUnitOnly()));
		}

		[Fact]
		public void FirePillarCardBurnsTheEnemyUnitItIsCastAt()
		{
			IBattleUiButtonModel pillar;
			var logic = StartWithReadyCard("FirePillar", out pillar);
			var lookup = logic.Lookup;
			// an enemy that outlives the burn, in the target memory when the card is used
			var stats = lookup.Stats[logic.Players[logic.EnemyId].UnitIds[0]];
			// Health twice the card's power, so one burn leaves half: with power 40, 80 drops to
			// 40.
			stats.Health = lookup.EffectStats[pillar.Entity].Power * 2;
			int unit = logic.SummonEnemyUnit(stats);
			// One frame so the summoned unit is in the target memory when the card is used.
			logic.Update(100);
			pillar.Use();
			logic.Update(1000);

			Assert.Equal(stats.Health - lookup.EffectStats[pillar.Entity].Power, lookup.Health[unit]);
		}

		[Fact]
		public void HealingCardHealsTheCastersWoundedFrontUnit()
		{
			IBattleUiButtonModel healing;
			var logic = StartWithReadyCard("Healing1", out healing);
			var lookup = logic.Lookup;
			// The player's second unit, created directly for the player, to be the wounded front
			// unit.
			var stats = lookup.Stats[logic.Players[logic.PlayerId].UnitIds[1]];
			int unit = logic.Factory.CreateUnit(logic.PlayerId, stats);
			logic.Update(100);
			// Halved so the heal's full power fits: with Health 80 and power 20, 40 rises to 60.
			lookup.Health[unit] = stats.Health / 2;
			healing.Use();
			logic.Update(1000);

			Assert.Equal(stats.Health / 2 + lookup.EffectStats[healing.Entity].Power, lookup.Health[unit]);
		}

		[Fact]
		public void HardToKillRisesOnceFromALethalHit()
		{
			// The perk goes on the enemy's first unit, whose stats are then used to summon the
			// unit below.
			var logic = Start(BattleModes.Pvp, config => config.Enemy.Team[0].Perks = new List<string> { "Hard_to_kill" });
			var lookup = logic.Lookup;
			var stats = lookup.Stats[logic.Players[logic.EnemyId].UnitIds[0]];
			int unit = logic.SummonEnemyUnit(stats);
			Action lethal = () =>
			{
				logic.Factory.CreateEffect(logic.PlayerId, unit, new EffectStats { Name = "Lightning", Id = "Lightning", Type = "Lightning", Power = 100000, Range = 1f });
				logic.Update(1000);
			};

			lethal();
			// The first lethal hit leaves the unit at 30% of its health, cut to a whole number:
			// Health 105 gives 31.
			Assert.Equal((int)(stats.Health * 0.3f), lookup.Health[unit]);
			lethal();
			// The second lethal hit kills it, so the entity no longer has a Health component.
			Assert.False(logic.Manager.EntityHas(unit, lookup.Health.Id));
		}

		[Fact]
		public void AutoplayLeftOffSummonsNothingForThePlayerWhoLoses()
		{
			var record = Play(BattleModes.Pvp, false);
			// With autoplay off and no input, the player never spawns a unit and does not win.
			Assert.Equal(0, Count(record, CombatSide.Player, MissionRecordEventTypes.UnitSpawn));
			Assert.False(record.IsPlayerVictory());
		}
	}
}
