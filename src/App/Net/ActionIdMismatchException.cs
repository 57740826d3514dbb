/*
 * Exception raised when a reply's action Id differs from the expected one; ToString reports both
 * numbers.
 */
using System;

namespace App.Net
{
	public class ActionIdMismatchException : Exception
	{
		private readonly int _expected, _actual;

		public ActionIdMismatchException(int expected, int actual)
		{
			_expected = expected;
			_actual = actual;
		}

		public override string ToString()
		{
			return string.Format("[App.Net.ActionIdMismatchException: expected {0}, actual {1}]", _expected, _actual);
		}
	}
}
