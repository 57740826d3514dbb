/*
 * Holds the three float coefficients star, lin and exp as public fields.
 */
namespace App.Db {
    public class PowerScoreDefinition {
        public float star;
        public float lin;
        public float exp;
    }
}
