/*
 * Abstract logger with four levels. Calls to Assert and Info compile only when DEBUG_LOG is
 * defined; calls to Warning and Error are always kept.
 */
using System.Diagnostics;

namespace Dbg
{
    public abstract class BaseLog
    {
        [Conditional("DEBUG_LOG")]
        public abstract void Assert(bool condition, string message, bool warningOnly = false);

        [Conditional("DEBUG_LOG")]
        public abstract void Info(string message);

        public abstract void Warning(string message);

        public abstract void Error(string message);
    }
}
