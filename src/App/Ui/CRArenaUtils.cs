/*
 * Formats durations as short strings with localized unit abbreviations, and reports whether the
 * user has fewer than four chest slots.
 */
using UnityEngine;
using System;
using Lib.Ui;

namespace App.Ui
{
    public static class CRArenaUtils
    {
		public static String MilisecToHours(float ms)
		{
			// Fractional hours are printed as is, e.g. 5400000 ms gives 1.5 followed by the hour
			// abbreviation.
			return TimeSpan.FromMilliseconds(ms).TotalHours.ToString() + TimeUtils.HAbbr();
		}

		public static String SecToHMFormat(double seconds)
		{
			TimeSpan t = TimeSpan.FromSeconds(seconds);
			// Hours and minutes only; days are folded into hours, so 90000 s reads as 25 h 0 m.
			return String.Format(" {0}{1} {2}{3}", (int)t.TotalHours, TimeUtils.HAbbr(), t.Minutes, TimeUtils.MAbbr());
		}

		public static String SecToMSFormat(double seconds)
		{
			TimeSpan t = TimeSpan.FromSeconds(seconds);
			// Only the minute and second components are shown and hours are dropped, so 3725 s
			// reads as 2 m 5 s.
			return String.Format(" {0}{1} {2}{3}", t.Minutes, TimeUtils.MAbbr(), t.Seconds, TimeUtils.SAbbr());
		}

		public static bool ExistsFreeSlot()
	    {
		    int slotCount = Root.Instance.Session.User.ChestSlots.Count;
		    return slotCount < 4;
	    }
    }
}
