using System.Collections.Generic;
using UnityEngine;

namespace Lib
{
	/// <summary>
	/// The device's model and performance class. The class comes from the lists given with
	/// SetDeviceClass, else DefaultClass, once DetectClass runs.
	/// </summary>
	public class DeviceInfo
	{
		/// <summary>
		/// Ordered from weakest to strongest.
		/// </summary>
		public enum PerformanceClass
		{
			Low,
			Hi,
		}

		private Dictionary<string, PerformanceClass> deviceClasses = new Dictionary<string, PerformanceClass>();
		private PerformanceClass performanceClass;

		public PerformanceClass DefaultClass { get; set; }

		public string Name
		{
			get { return SystemInfo.deviceModel; }
		}

		public void SetDeviceClass(PerformanceClass perfClass, string[] deviceNames)
		{
			foreach (var deviceName in deviceNames)
			{
				deviceClasses[deviceName] = perfClass;
			}
		}

		public void DetectClass()
		{
			if (!deviceClasses.TryGetValue(Name, out performanceClass))
			{
				performanceClass = DefaultClass;
			}
		}

		public bool IsDeviceBetterThan(PerformanceClass perfClass)
		{
			return performanceClass > perfClass;
		}

		public float DPI()
		{
			return Screen.dpi;
		}
	}
}
