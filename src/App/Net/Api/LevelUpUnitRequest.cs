/*
 * Sends the id of the unit to level up as level_up_unit.
 */
namespace App.Net.Api {
    public class LevelUpUnitRequest : ActionRequest {
        public string UnitId;

        public LevelUpUnitRequest() : base("level_up_unit") {
        }
    }
}
