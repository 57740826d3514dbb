/*
 * Logger that discards info, warning and error messages and reports only failed assertions,
 * writing them to standard console output.
 */
using System;

namespace Dbg
{

	/// <summary>
	/// Нулевое логирования
	/// </summary>
    class NoLogger : BaseLog
    {
        public bool Enabled { get; set; } // Включение или выключения логирования

        public NoLogger()
        {
            Enabled = true;
        }

        /// <summary>
        /// Prints only when both Enabled is true and the condition is false.
        /// </summary>
        public override void Assert(bool condition, string message, bool warningOnly = false)
        {
            if (Enabled && !condition)
                Console.WriteLine("ASSERTION FAILED!: " + message);
        }

        public override void Info(string message)
        {
        }

        public override void Warning(string message)
        {
        }

        public override void Error(string message)
        {
        }
    }
}
