/*
 * Rules that read a named public property by reflection from a holder and compare it with a stored
 * value.
 */
namespace App.Tut
{
    public abstract class PropertyCondition
    {
        public string Name;
        /// <summary>
        /// The property is looked up on typeof(T), the static type at the call site, not on the
        /// runtime type.
        /// </summary>
        public abstract bool IsFulfilled<T>(T propertyHolder);
    }

    public class IntPropertyCondition : PropertyCondition
    {
        public int IntValue;

        public override bool IsFulfilled<T>(T propertyHolder)
        {
            // Passes when the property is at least IntValue, e.g. 5 against 3 passes and 2 fails.
            return (int) typeof(T).GetProperty(Name).GetValue(propertyHolder, null) >= IntValue;
        }
    }

    public class StringPropertyCondition : PropertyCondition
    {
        public string StrValue;

        public override bool IsFulfilled<T>(T propertyHolder)
        {
            // String equality compares contents.
            return (string)typeof(T).GetProperty(Name).GetValue(propertyHolder, null) == StrValue;
        }
    }
}
