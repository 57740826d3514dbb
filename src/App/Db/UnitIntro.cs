/*
 * Links a minion id to an intro type, both as strings.
 */
namespace App.Db {
    public class UnitIntro {
        public string MinionId;
        public string IntroType;
    }
}
