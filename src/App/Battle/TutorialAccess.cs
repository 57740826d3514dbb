/*
 * Lets tutorial code reach into a running BattleLogic to delete units, set player energy and
 * button charge, and read a unit's stats.
 */
using App.Battle.Components;

namespace App.Battle
{
    public class TutorialAccess
    {
        private BattleLogic logic;

        public TutorialAccess(BattleLogic logic)
        {
            this.logic = logic;
        }

        public void RemoveUnit(int entityId)
        {
            logic.Lookup.Health.RemoveComponent(entityId);
            logic.Manager.DeleteEntity(entityId);
        }

        public void SetEnergy(int playerEntity, float energyCharge)
        {
            logic.Lookup.Charging.SetCharge(playerEntity, energyCharge);
        }
		
        public void SetCharge(IBattleUiButtonModel button, float cooldownRatio)
        {
            // Charge is set as a fraction of the maximum, so MaxCharge 100 with ratio 0.25 sets
            // 25.
            logic.Lookup.Charging.SetCharge(button.Entity, logic.Lookup.Charging[button.Entity].MaxCharge * cooldownRatio);
        }

        public void SetChargeByRemainingTime(IBattleUiButtonModel button, int remainMs)
        {
            ChargingComponentList.Charging charging = logic.Lookup.Charging[button.Entity];
            // Backs the charge off by the time still needed: MaxCharge 100, ChargeSpeedMs 0.01 and
            // 2000 ms left set 80.
            logic.Lookup.Charging.SetCharge(button.Entity, charging.MaxCharge - remainMs * charging.ChargeSpeedMs );
        }
        
        public UnitStats GetUnitStatsOfEntity(int entityId)
        {
            // Returns null for an entity without a Stats component.
            if (logic.Manager.EntityHas(entityId, logic.Lookup.Stats.Id))
            {
                return logic.Lookup.Stats[entityId];
            }
            return null;
        }
    }
}
