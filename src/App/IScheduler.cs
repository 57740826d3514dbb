/*
 * Add returns an action whose Repeat, At and Once return actions too, allowing chained setup;
 * Remove takes that action.
 */
using UnityEngine;
using System;

namespace 	App
{
	public interface IScheduledAction
	{
		long				NextTimeMs	{ get; }
		IScheduledAction	Repeat	(int intervalMs);
		IScheduledAction	At		(int nextTimeMs);

		IScheduledAction	Once	();
	}
	
	public interface IScheduler
	{
		IScheduledAction	Add		(Action<int> handler);
		void				Remove	(IScheduledAction action);
	}
}
