/*
 * Turns a player's button entities into UI button models whose availability checks and actions are
 * the private methods of this class. Every action spends charge from the player's entity as well
 * as resetting the button's own charge. A summon either spawns a unit through the factory or, for
 * effect-only stats, fires the effect and reports the skill.
 */
using Lib.ECS;
using App.Battle.Components;
using System;
using System.Collections.Generic;
using App.Battle.Skills;

namespace App.Battle
{
	/// <summary>
	/// Client-side model for the battle UI. This provides all the constraints set by the UI and sits between the user and the logic.
	/// </summary>
	public class BattleUiModel : IBattleUiModel
	{
		private readonly int playerEntity;
		private readonly IEntityFactory factory;
		private readonly EntityManager manager;
		private readonly ComponentLookup lookup;
		private readonly EventReporter reporter;

		public BattleUiModel(EntityManager manager, ComponentLookup lookup, IEntityFactory factory, EventReporter reporter, List<int> unitButtonEntities, int playerEntity)
		{
			this.playerEntity = playerEntity;
			this.factory = factory;
			this.manager = manager;
			this.lookup = lookup;
            this.reporter = reporter;
            // The stats Id doubles as the button's image name.
            UnitButtons = CreateList(unitButtonEntities, x => {return lookup.Stats[x].Id;}, GetUnitRank, GetUnitCost,IsUnitAvailable, SummonUnit);
			// The factory creates the entity that backs the upgrade button.
			EnergyUpgrade = new BattleUiUpgradeButtonModel(manager, lookup, reporter, playerEntity, factory.CreateChargeButton(lookup.Character[playerEntity], playerEntity));
			Energy = new ChargingValueModel (manager, playerEntity);
		}

		public List<IBattleUiButtonModel> UnitButtons {get; private set;}
		public IBattleUiButtonModel Friend {get; private set;}
		public IBattleUiButtonModel EnergyUpgrade {get; private set;}
		public IRechargeableValue Energy {get; private set;}

		private List<IBattleUiButtonModel> CreateList(List<int> sourceList, Func<int, string> nameGetter, Func<int, int> starsGetter, Func<int, int> costGetter, Func<int, bool> predicate, Action<int> action)
		{
		    List<IBattleUiButtonModel> result = new List<IBattleUiButtonModel>();
		    foreach (int id in sourceList)
		    {
                result.Add(new BattleUiButtonModel(manager, id, costGetter(id), nameGetter(id), starsGetter(id), predicate, action));
		    }
		    return result;
		}

		private int GetUnitRank(int buttonEntity)
		{
            return lookup.Stats[buttonEntity].Stars;
		}

		private int GetRank(int buttonEntity)
		{
			return 0;
		}

		private int GetUnitCost(int buttonEntity)
		{
            return lookup.Stats[buttonEntity].Cost;
		}

		private bool IsUnitAvailable(int buttonEntity)
		{
            // Both conditions must hold: the button is fully recharged and the player has enough
            // energy. With Cost 4 and player charge 3.5 the button is unavailable.
            return (lookup.Charging[buttonEntity].CurrentCharge >= lookup.Charging[buttonEntity].MaxCharge && lookup.Stats[buttonEntity].Cost <= lookup.Charging[playerEntity].CurrentCharge);
		}

		private void SummonUnit(int buttonEntity)
		{
            // Charge is spent before the unit or effect is created.
            lookup.Charging.ResetCharge(buttonEntity);
            lookup.Charging.ReduceChargeByAmount(playerEntity, lookup.Stats[buttonEntity].Cost);
			if (lookup.Stats[buttonEntity].EffectOnly){
				UseSkill(buttonEntity);
			}
			else{
				factory.CreateUnit(playerEntity, lookup.Stats[buttonEntity]);
			}
		}

		private int GetEffectCost(int entity)
		{
            return lookup.EffectStats[entity].Cost;
		}

		private bool IsEffectAvailable(int entity)
		{
            return (lookup.Charging[entity].CurrentCharge >= lookup.Charging[entity].MaxCharge && (lookup.EffectStats[entity].Count == -1 || lookup.EffectStats[entity].Count > 0) && lookup.EffectStats[entity].Cost <= lookup.Charging[entity].CurrentCharge);
		}

		/// <summary>
		/// The side starts as the button's team and passes through Tools.FlipSide when the effect
		/// is friendly. That side picks both the reference character and the side handed to
		/// NearestTargetFor.
		/// </summary>
		private void UseEffect(int entity, bool friendly)
		{
			CombatSide side = lookup.Team[entity];
			if (friendly)
				side = Tools.FlipSide (side);

            lookup.Charging.ResetCharge(entity);
            lookup.Charging.ReduceChargeByAmount(playerEntity, lookup.EffectStats[entity].Cost);

			// A Count of -1 is never decremented, so such effects stay unlimited; positive counts
			// drop by one per use.
			if (lookup.EffectStats[entity].Count > 0)
				lookup.EffectStats[entity].Count--;

            int referenceEntity = side == CombatSide.Player ? lookup.Logic.PlayerId : lookup.Logic.EnemyId;
			factory.CreateEffect(playerEntity, lookup.TargetMemory.NearestTargetFor(side, lookup.Position[referenceEntity]), lookup.EffectStats[entity]);
		}

		private void UseSkill(int entity)
		{
            UseEffect(entity, lookup.EffectStats[entity].Friendly);
            // Reported after the effect exists, with the effect type.
            reporter.SkillUsed(entity, lookup.EffectStats[entity].Type);
		}
		private IBattleUiButtonModel CreateFriendButton(int entity, EntityManager manager, int playerEntity)
		{
            return new BattleUiButtonModel(manager, entity, GetUnitCost(entity), lookup.Stats[entity].Id, GetUnitRank(entity), IsUnitAvailable, SummonUnit);
		}
	}
}
