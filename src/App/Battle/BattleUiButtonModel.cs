/*
 * Presents one charging entity as a UI button. Availability and use are delegated to callbacks
 * supplied by the owner, and charge values are read live from the ChargingComponentList.
 */
using Lib.ECS;
using System;
using App.Battle.Components;

namespace App.Battle
{
	public class BattleUiButtonModel : IBattleUiButtonModel
	{
		private readonly int entityId;
		private readonly Func<int, bool> availablePredicate;
		private readonly Action<int> useAction;
		private readonly ChargingComponentList chargeList;

		public BattleUiButtonModel (EntityManager manager, int entityId, int cost, string imageName, int stars, Func<int, bool> availablePredicate, Action<int> useAction)
		{
			this.entityId = entityId;
			Cost = cost;
			ImageName = imageName;
			Stars = stars;
			this.availablePredicate = availablePredicate;
			this.useAction = useAction;
			chargeList = manager.GetList<ChargingComponentList>();
		}

		public event Action OnChange = null;

		public int Cost { get; set;}

		public string ImageName { get; private set;}

		public int Stars { get; private set;}

		public int Level { get { return 0; } }

		public bool Available { get { return availablePredicate (entityId);} }

		/// <summary>
		/// Fraction of charge gathered. CurrentCharge 30 of MaxCharge 120 gives 0.25; a MaxCharge
		/// of 0 or below shows as fully charged.
		/// </summary>
		public float ChargeState { get { return chargeList[entityId].MaxCharge > 0 ? chargeList[entityId].CurrentCharge/chargeList[entityId].MaxCharge : 1.0f;} }

		/// <summary>
		/// Missing charge divided by ChargeSpeedMs, truncated to an int.
		/// </summary>
		public int TimeUntilChargeMs { get { return (int)((chargeList[entityId].MaxCharge - chargeList[entityId].CurrentCharge) / chargeList[entityId].ChargeSpeedMs); } }

		public int Entity { get { return entityId; } }

		public void FireChange ()
		{
			if (OnChange != null)
				OnChange ();
		}

		public void Use()
		{
			useAction (entityId);
		}

		/// <summary>
		/// Runs the use callback first, then notifies OnChange listeners so the UI reads the new
		/// state.
		/// </summary>
		public void InternalUse()
		{
			Use ();
			FireChange ();
		}

	}
}
