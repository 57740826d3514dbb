/*
 * Provides Unix-time helpers and formats second counts as short text with localized day, hour,
 * minute and second labels. The labels are read from Root.Instance.Text when the class's static
 * fields are initialised, so that text manager must exist before TimeUtils is first used.
 * LanguageChanged re-reads the labels after a language switch.
 */
using System;
using UnityEngine;

namespace App.Ui
{
	public static class TimeUtils
	{
		public enum TimeMode
		{
			CLASSIC,
			HH_MM_SS,
			DIGITAL_BATTLE
		}

		private static string lblDays = Root.Instance.Text.GetText("STR_DAY_D");
		private static string lblHours = Root.Instance.Text.GetText("STR_HOUR_H");
		private static string lblMinutes = Root.Instance.Text.GetText("STR_MINUTE_M");
		private static string lblSeconds = Root.Instance.Text.GetText("STR_SECOND_S");

		public static long UnixTimeNow()
		{
			// Whole seconds since the Unix epoch, with fractions truncated.
			var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
			return (long)timeSpan.TotalSeconds;
		}

		public static long UnixTimeNowMilliseconds()
		{
			var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
			return (long)timeSpan.TotalMilliseconds;
		}

		/// <summary>
		/// Re-reads the unit labels in the language now in force.
		/// </summary>
		public static void LanguageChanged()
		{
			lblDays = Root.Instance.Text.GetText("STR_DAY_D");
			lblHours = Root.Instance.Text.GetText("STR_HOUR_H");
			lblMinutes = Root.Instance.Text.GetText("STR_MINUTE_M");
			lblSeconds = Root.Instance.Text.GetText("STR_SECOND_S");
		}

		public static string HAbbr()
		{
			return lblHours;
		}

		public static string MAbbr()
		{
			return lblMinutes;
		}

		public static string SAbbr()
		{
			return lblSeconds;
		}

		/// <summary>
		/// DIGITAL_BATTLE gives a clock, minutes and two-digit seconds (125.4 gives "2:05"); the
		/// other modes are those of GetTimeLeft.
		/// </summary>
		public static string FormatTime(double seconds, TimeMode mode = TimeMode.CLASSIC)
		{
			if (mode == TimeMode.DIGITAL_BATTLE)
			{
				long total = (long)seconds;
				return (total / 60).ToString() + ":" + (total % 60).ToString("00");
			}
			return GetTimeLeft((long)seconds, mode);
		}

		/// <summary>
		/// lastStamp is in seconds; a stamp later than now gives a negative result.
		/// </summary>
		public static long GetElapsedTime(long lastStamp)
		{
			return UnixTimeNow() - lastStamp;
		}

		/// <summary>
		/// Splits countdown into days, hours within the day, minutes and seconds: 90061 gives 1, 1,
		/// 1 and 1. CLASSIC shows the first nonzero unit and the one after it (days then hours for
		/// 90061), or seconds alone. HH_MM_SS shows hours within the day down to seconds. Zero or
		/// negative input leaves every part at zero or below, so the result is an empty string.
		/// </summary>
		public static string GetTimeLeft(long countdown, TimeMode mode = TimeMode.CLASSIC)
		{
			long days = countdown / 86400;
			long hours = countdown / 3600 % 24;
			long minutes = countdown / 60 % 60;
			long seconds = countdown % 60;

			string sdays = days.ToString() + lblDays;
			string shours = hours.ToString() + lblHours;
			string sminutes = minutes.ToString() + lblMinutes;
			string sseconds = seconds.ToString() + lblSeconds;

			string str = string.Empty;

			if (mode == TimeMode.CLASSIC)
			{
				if (days > 0) {
					str = sdays + " " + shours;
				} else if (hours > 0) {
					str = shours + " " + sminutes;
				} else if (minutes > 0) {
					str = sminutes + " " + sseconds;
				} else if (seconds > 0) {
					str = sseconds;
				}
			}
			else if (mode == TimeMode.HH_MM_SS) {
				if (hours > 0)
				{
					str = shours + " " + sminutes + " " + sseconds;
				}
				else if (minutes > 0)
				{
					str = sminutes + " " + sseconds;
				}
				else if (seconds > 0)
				{
					str = sseconds;
				}
			}

			return str;
		}
	}
}
