using System;
using System.Collections;
using System.Linq;
using App.Battle;
using App.Battle.Components;
using App.Vis;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Battles as the battle session joins them: BattleECSFactory.Create, InitEntities with the booted user's config, Update until a result.</summary>
	public class BattleRunTests
	{
		/// <summary>Stands in for the battle scene's visuals (App.Vis.BattleFactory needs the unit prefabs): bare visual units.</summary>
		class Visuals : IBattleFactory
		{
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
			public DropItem CreateDropItem(Visual visual, string id) { return null; }
			public BattleEnv CreateEnv(GameObject envPrefab) { return null; }
			public IEnumerator LoadEnv(string name, Action<GameObject> onFinished) { yield break; }
		}

		/// <summary>Plays a battle of the booted user's first team on the first mission until it ends; the record of what happened.</summary>
		static MissionRecord Play(BattleModes mode, bool autoplay = true, Action beforeCreate = null, Action eachSecond = null)
		{
			var user = GameRun.Boot().Session.User;
			var config = new BattleConfig(user);
			config.InitPveBattle(user.GetTeam(0), user.Data.Missions.Values.First());
			if (beforeCreate != null) beforeCreate();
			var rng = new BattleRandom();
			rng.Init(7);
			var logic = new BattleECSFactory().Create(new Visuals(), config.GlobalParams, mode, rng);
			bool over = false;
			logic.Events.OnVictory += r => over = true;
			logic.Events.OnLoss += r => over = true;
			logic.InitEntities(config, user.Data, rng);
			logic.SetAutoplay(autoplay);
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
			Assert.Equal(1, Count(record, CombatSide.Enemy, MissionRecordEventTypes.PlayerDeath) + Count(record, CombatSide.Player, MissionRecordEventTypes.PlayerDeath));
		}

		[Fact]
		public void PvpBattleAgainstTheWeightedAiEndsInAResult()
		{
			var record = Play(BattleModes.Pvp);
			Assert.True(Count(record, CombatSide.Enemy, MissionRecordEventTypes.UnitSpawn) > 0);
			Assert.Equal(1, Count(record, CombatSide.Enemy, MissionRecordEventTypes.PlayerDeath) + Count(record, CombatSide.Player, MissionRecordEventTypes.PlayerDeath));
		}

		[Fact]
		public void HotseatBattleIsPlayedFromBothControllers()
		{
			App.WthOMat.WthOMatRoot root = null;
			// The hotseat app's own scenes are not hosted here, so the key events go to the controllers' OnGUI without a frame.
			Action press = () =>
			{
				foreach (var pad in new[] { root.Player1Controller, root.Player2Controller })
				{
					Event.current = new Event { type = EventType.KeyDown, keyCode = pad == root.Player1Controller ? KeyCode.Q : KeyCode.Z };
					((Component)pad).gameObject.SendMessage("OnGUI");
				}
			};
			var record = Play(BattleModes.Hotseat, false, () =>
			{
				App.Root.instance = null;
				root = new GameObject("WthOMatRoot").AddComponent<App.WthOMat.WthOMatRoot>();
			}, press);
			Assert.True(Count(record, CombatSide.Player, MissionRecordEventTypes.UnitSpawn) > 0);
			Assert.True(Count(record, CombatSide.Enemy, MissionRecordEventTypes.UnitSpawn) > 0);
		}
	}
}
