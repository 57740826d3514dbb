/// <summary>
/// Holds the OSX version string and integer bundle code as static fields.
/// </summary>
public static class Version_OSX
{
    public static readonly string Version = "0.0.1";
    public static readonly int BundleCode = 6;
}
