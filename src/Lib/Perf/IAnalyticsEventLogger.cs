/*
 * Logs one analytics event with a single named parameter, a source and a type.
 */
namespace Lib.Perf
{
    public interface IAnalyticsEventLogger
    {
        void LogEvent(string eventName, string parameterName, string parameterValue, string source, string type);
    }
}
