/*
 * Maps module names to logger instances, building the table on the first Get call. Only the net
 * and skills modules get a DefaultLogger; every other listed module, including default, gets a
 * NoLogger.
 */
using System.Collections.Generic;

using UnityEngine;
namespace Dbg
{
	/// <summary>
	/// Статический класс для работы с отладкой 
	/// </summary>
    public static class Logging
    {
        static Dictionary<string, BaseLog> loggers;

        public static BaseLog Get(string module = "default")
        {
            if (loggers == null)
                loggers = InitLoggers();

            BaseLog logger;

            // An unlisted module name, for example Get("audio"), returns the "default" logger
            // instead of throwing; a null name throws from the dictionary.
            if (!loggers.TryGetValue(module, out logger))
                logger = loggers["default"];

            return logger;
        }

        private static Dictionary<string, BaseLog> InitLoggers()
        {
            return new Dictionary<string, BaseLog>()
            {
                { "default", new NoLogger()},
                {"console", new NoLogger()},
                {"resourceManager", new  NoLogger()},
                {"assetBundleManager", new NoLogger()},
                {"ai", new NoLogger()},
                {"net", new DefaultLogger()},
                {"skills", new DefaultLogger()}
            };
        }
    }
}
