using System;

namespace Dbg
{
	/// <summary>
	/// Стэнадрт вывод данных на консоль для система логирования
	/// Для вывода в дебаггер - не используется, доступен только дляотладки через самописный консоле вывод
	/// </summary>
    class ConsoleLogger : BaseLog
    {
        /// <summary>
        /// On by default. When false, every method does nothing.
        /// </summary>
        public bool Enabled { get; set; } // Включение или выключения логирования

        public ConsoleLogger()
        {
            Enabled = true;
        }

        /// <summary>
        /// warningOnly has no effect here. Only failed assertions get a prefix.
        /// </summary>
        public override void Assert(bool condition, string message, bool warningOnly = false)
        {
            if (Enabled && !condition)
                Console.WriteLine("ASSERTION FAILED!: " + message);
        }

        public override void Info(string message)
        {
            if (Enabled)
                Console.WriteLine(message);
        }

        /// <summary>
        /// Warnings and errors are printed like Info, with no level marker.
        /// </summary>
        public override void Warning(string message)
        {
            if (Enabled)
                Console.WriteLine(message);
        }

        public override void Error(string message)
        {
            if (Enabled)
                Console.WriteLine(message);
        }
    }
}
