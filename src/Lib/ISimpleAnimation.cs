/*
 * Contract for a time-driven value that callers advance by calling Update after Start.
 */
using System;

namespace Lib
{
	public interface ISimpleAnimation<T>
	{
		Action FinishAction { get; set;}
		bool Looped { get; set;}
		T Value { get; }

		void Update();
		void Start ();
	}
}
