/// <summary>
/// Returns the Android version and bundle code for the platform, and Test always returns false.
/// </summary>
public static class Version_Platform
{
	public static string Version()
	{
		return Version_Android.Version;
	}

	public static int BundleCode()
	{
		return Version_Android.BundleCode;
	}

	public static bool Test()
	{
		return false;
	}
}
