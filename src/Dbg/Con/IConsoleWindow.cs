/*
 * Adds a sub-window of the given Type and name to a console and returns it.
 */
using System;

namespace Dbg.Con
{
	public interface IConsoleWindow
	{
		ConsoleSubWindow AddSubWindow(Type subWindowType, string name);
	}
}
