/*
 * Reports one entity's current and maximum charge, reading the charging list on every get rather
 * than keeping copies of the values.
 */
using Lib.ECS;
using App.Battle.Components;

namespace App.Battle
{
	public class ChargingValueModel : IRechargeableValue
	{
		private readonly ChargingComponentList charging;
		private readonly int entity;
		public ChargingValueModel (EntityManager manager, int entity) {
			this.entity = entity;
			charging = manager.GetList<ChargingComponentList>();
		}

		public float Value {
			get {
				return charging[entity].CurrentCharge;
			}
		}

		public int MaxValue {
			get {
				return charging[entity].MaxCharge;
			}
		}
	}
}
