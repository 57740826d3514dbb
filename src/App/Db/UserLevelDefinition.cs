/*
 * Holds one user level's XP threshold and its reward and bonus values.
 */
namespace App.Db {
    public class UserLevelDefinition {
        public int XPNeeded;
        public int SC;
        public int HC;
        public string ItemReward;
        public int Amount;
        public int Health;
        public int StaminaReward;
    }
}
