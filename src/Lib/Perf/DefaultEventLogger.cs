/*
 * Logs each analytics event to the Unity console as its five fields joined by hyphens, such as
 * "Level - stars - 3 - Menu - click".
 */
namespace Lib.Perf
{
    using System;
    using UnityEngine;

    public class DefaultEventLogger : IAnalyticsEventLogger
    {
        public void LogEvent(string eventName, string parameterName, string parameterValue, string source, string type)
        {
            Debug.Log(String.Format("{0} - {1} - {2} - {3} - {4}", eventName, parameterName, parameterValue, source, type)); 
        }
    }
}
