/// <summary>
/// Holds the iOS version string and integer bundle code as static fields.
/// </summary>
public static class Version_iOS
{
	public static readonly string Version = "0.8.8";
	public static readonly int BundleCode = 11;
}
