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

		static string Play(BattleModes mode, Action<BattleLogic> eachSecond = null)
		{
			var user = GameRun.Boot().Session.User;
			var mission = user.Data.Missions.Values.First();
			var config = new BattleConfig(user);
			config.InitPveBattle(user.GetTeam(0), mission);
			var rng = new BattleRandom();
			rng.Init(7);
			var logic = new BattleECSFactory().Create(new Visuals(), config.GlobalParams, mode, rng);
			string result = null;
			logic.Events.OnVictory += r => result = "victory";
			logic.Events.OnLoss += r => result = "loss";
			logic.InitEntities(config, user.Data, rng);
			logic.SetAutoplay(true);
			for (int t = 0; result == null && t < 900000; t += 100)
			{
				logic.Update(100);
				if (eachSecond != null && t % 1000 == 0) eachSecond(logic);
			}
			return result;
		}

		[Fact]
		public void PveBattleAgainstTheMissionAiEndsInAResult()
		{
			Assert.NotNull(Play(BattleModes.Pve));
		}

		[Fact]
		public void PvpBattleAgainstTheWeightedAiEndsInAResult()
		{
			Assert.NotNull(Play(BattleModes.Pvp));
		}
	}
}
