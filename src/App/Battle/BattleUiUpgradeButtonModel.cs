/*
 * Backs the energy upgrade slot, which is never available and costs 0. Its working behaviour is
 * the kill bonus wired up in the constructor.
 */
using Lib.ECS;
using App.Battle.Components;
using System;

namespace App.Battle
{
	/// <summary>
	/// Button model for the energy upgrade. In mixed charge mode, each killed enemy unit grants the owner energy.
	/// </summary>
	public class BattleUiUpgradeButtonModel : IBattleUiButtonModel
	{
		private readonly int entity, owner;
		private readonly ComponentLookup lookup;
        private readonly EventReporter reporter;

        public BattleUiUpgradeButtonModel(EntityManager manager, ComponentLookup lookup, EventReporter reporter, int owner, int entity)
		{
            this.owner = owner;
            this.entity = entity;
            this.reporter = reporter;
			this.lookup = lookup;

			if (lookup.Character [owner].ChargeMode == ChargeModes.Mixed) {
				// Runs on every Health removal. It counts only entities that have stats and a team
				// different from the button entity's team. With Cost 4 and EnergyKillChargeBonus
				// 0.5, the owner gains 2 charge.
				lookup.Health.OnRemoved += x => {
					if (manager.EntityHas (x, lookup.Stats.Id) && lookup.Team[x] != lookup.Team[entity]) {
						float chargeGain = lookup.Stats[x].Cost * lookup.GlobalParams.EnergyKillChargeBonus;
						lookup.Charging.IncChargeByAmount (owner, chargeGain);
                        reporter.EnergyKillCharge(x, chargeGain);
					}
				};
			}

			ConfigureButton (0);
		}

		public event Action OnChange = null;

		public int Cost { get; set;}

		public string ImageName { get; private set;}

		public int Stars { get; private set;}

        public bool Available { get { return false; } }

		public float ChargeState { get { return 1.0f; } }

		public int Entity { get { return entity; } }

		public void FireChange ()
		{
			if (OnChange != null)
				OnChange ();
		}

		public void InternalUse()
		{
		    Use();
		    FireChange();
		}

		public void Use()
		{
		}

		public void ConfigureButton(int level = 0)
		{
			// The level is ignored; every configuration sets Cost to 0.
			Cost = 0;
		}
	}
}
