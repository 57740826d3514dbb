/*
 * Logger that passes only warnings and errors on to the matching Log methods, and only while
 * Enabled is true. Its Assert and Info bodies are empty, so those calls produce no output.
 */
using UnityEngine;

namespace Dbg
{
	/// <summary>
	/// Стандарты настройки логгера по умолчанию
	/// </summary>
    class DefaultLogger : BaseLog
    {
        /// <summary>
        /// Defaults to true in the constructor; setting it to false makes Warning and Error no-ops
        /// at runtime.
        /// </summary>
        public bool Enabled { get; set; } // Включение или выключения логирования

        public DefaultLogger()
        {
            Enabled = true;
        }

        public override void Assert(bool condition, string message, bool warningOnly = false)
        {
            if (Enabled)
            {
            }
        }

        public override void Info(string message)
        {
            if (Enabled)
            {
            }
        }

        public override void Warning(string message)
        {
            if (Enabled)
            {
                Log.Warning(message);
            }
        }

        public override void Error(string message)
        {
            if (Enabled)
            {
                Log.Error(message);
            }
        }
    }
}
