/*
 * Declares serializer setting enums and the line-info interface. Enums marked Flags combine by
 * bitwise OR; the others are single choices.
 */
using System;

using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
namespace Newtonsoft.Json
{
    public enum ConstructorHandling
    {
        Default = 0,
        AllowNonPublicDefaultConstructor = 1
    }

    /// <summary>
    /// IgnoreAndPopulate is 3, which is Ignore (1) OR Populate (2), so it tests true for both
    /// flags.
    /// </summary>
    [Flags]
    public enum DefaultValueHandling
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        IgnoreAndPopulate = 3
    }

    public enum Formatting
    {
        None = 0,
        Indented = 1
    }

    /// <summary>
    /// Gives the line and position a reader or token can report.
    /// </summary>
    public interface IJsonLineInfo
    {

        bool HasLineInfo();

        int LineNumber { get; }

        int LinePosition { get; }
    }

    /// <summary>
    /// Implicit values: OptOut is 0 and OptIn is 1.
    /// </summary>
    public enum MemberSerialization
    {
        OptOut,
        OptIn
    }

    public enum MissingMemberHandling
    {
        Ignore,
        Error
    }

    public enum NullValueHandling
    {
        Include,
        Ignore
    }

    public enum ObjectCreationHandling
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2
    }

    /// <summary>
    /// All is 3, which is Objects (1) OR Arrays (2), so HasFlag(Objects) is true for All.
    /// </summary>
    [Flags]
    public enum PreserveReferencesHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        All = 3
    }

    public enum ReferenceLoopHandling
    {
        Error = 0,
        Ignore = 1,
        Serialize = 2
    }

    public enum Required
    {
        Default = 0,
        AllowNull = 1,
        Always = 2
    }

    /// <summary>
    /// All is 3, which is Objects OR Arrays, and does not include Auto (4). So All | Auto is 7, and
    /// All.HasFlag(Auto) is false.
    /// </summary>
    [Flags]
    public enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        Auto = 4,
        All = 3
    }
}
