/*
 * Gives whole seconds since the Unix epoch in UTC, plus a copy cached by UpdateFrametime that
 * stays fixed until the next call.
 */
using System;

public static class SystemTime
{
	private static long epochTicks = 0;

	public static int UtcFrameTime { get; private set; }

	public static int UtcNow()
	{
		if (epochTicks == 0)
			epochTicks = new DateTime(1970, 1, 1).Ticks;

		return (int)((DateTime.UtcNow.Ticks - epochTicks) / TimeSpan.TicksPerSecond); // 10000000			
	}

	public static void UpdateFrametime()
	{
		UtcFrameTime = UtcNow();
	}
}
