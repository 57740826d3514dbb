/*
 * Sets up device performance classes: devices default to Hi, the listed older iPhone, iPad and
 * iPod models are marked Low, and DetectClass runs last so it sees both settings.
 */
using Lib;

namespace App
{
	public static class RCDeviceInfoInit
	{
		public static void Init( DeviceInfo device )
		{
			device.DefaultClass = DeviceInfo.PerformanceClass.Hi;
			device.SetDeviceClass( DeviceInfo.PerformanceClass.Low,
				new string[] {
				"iPhone4S",
                "iPadMini1Gen",
				"iPodTouch5Gen",
				"iPhone5",
                "iPad2Gen",
                "iPad3Gen",
                "iPad4Gen"
				}
			);
            device.DetectClass();
		}
	}
}
