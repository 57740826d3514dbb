/*
 * Reads and writes a public instance property by name, using reflection on the object's runtime
 * type.
 */
using System;
using System.Reflection;

namespace Lib
{
    public static class Reflection
    {
        public static void SetValue(object inputObject, string propertyName, object propertyVal)
        {
            Type type = inputObject.GetType();
            PropertyInfo propertyInfo = type.GetProperty(propertyName);
            // GetProperty returns null when no public property has that name, so this call then
            // throws.
            propertyInfo.SetValue(inputObject, propertyVal, null);
        }

        public static T GetValue<T>(object inputObject, string propertyName)
        {
            Type type = inputObject.GetType();
            PropertyInfo propertyInfo = type.GetProperty(propertyName);
            return (T)propertyInfo.GetValue(inputObject, null);
        }
    }
}
