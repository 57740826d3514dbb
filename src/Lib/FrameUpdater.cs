using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lib
{
	/// <summary>
	/// Runs scheduled work from its own object: in Update, or at the end of the frame, once or every
	/// frame until stopped; delayed work runs once in the first Update after its time.
	/// </summary>
	public class FrameUpdater : MonoBehaviour, IFrameUpdater
	{
		private class Entry
		{
			public Action Action;
			public bool Repeat;
			public bool EndFrame;
			public float Time;
		}

		private readonly List<Entry> entries = new List<Entry>();

		public void Schedule(Action action, bool repeat = false, bool endFrame = true)
		{
			entries.Add(new Entry { Action = action, Repeat = repeat, EndFrame = endFrame });
		}

		public void Schedule(Action action, float after)
		{
			entries.Add(new Entry { Action = action, Time = Time.time + after });
		}

		public void Stop(Action action)
		{
			entries.RemoveAll(e => e.Action == action);
		}

		private void OnEnable()
		{
			StartCoroutine(EndOfFrames());
		}

		private void Update()
		{
			Run(false);
		}

		private IEnumerator EndOfFrames()
		{
			while (true)
			{
				yield return new WaitForEndOfFrame();
				Run(true);
			}
		}

		private void Run(bool endFrame)
		{
			// Work scheduled while running waits for the next pass.
			foreach (Entry entry in entries.ToArray())
			{
				if (entry.EndFrame != endFrame || entry.Time > Time.time || !entries.Contains(entry))
				{
					continue;
				}
				if (!entry.Repeat)
				{
					entries.Remove(entry);
				}
				entry.Action();
			}
		}
	}
}
