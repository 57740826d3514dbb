using UnityEngine;

namespace Dbg
{
	/// <summary>
	/// Warnings and errors for the whole game, written to the engine's log
	/// </summary>
    public static class Log
    {
        public static void Warning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void Error(string message)
        {
            Debug.LogError(message);
        }
    }
}
