/*
 * Pairs a condition Type with a Value, both kept as strings.
 */
namespace App.Db {
    public class StarCondition {
        public string Type;
        public string Value;
    }
}
