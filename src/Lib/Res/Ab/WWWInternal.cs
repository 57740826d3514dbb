/*
 * Wraps a Unity WWW request with its name, progress callback, and the last progress, time and byte
 * count seen.
 */
using System;
using UnityEngine;

namespace Lib.Res.Ab
{
	public class WWWInternal
	{
		public WWW WWW;
		public string Name;
		public Action<string, float> ProgressAction;
		public float LastProgress;
		public float LastProgressTime;
		public int LastBytesDownloaded;
		public bool Disposed;
		public Action<AssetBundle> AssetBundleOnFinish;
		
		public WWWInternal(WWW www, string name, Action<string, float> onProgress)
		{
			WWW = www;
			Name = name;
			ProgressAction = onProgress;
			LastProgress = 0.0f;
			// Time.time counts seconds since startup, so the first progress interval is measured
			// from construction.
			LastProgressTime = Time.time;
		}
	}
}
