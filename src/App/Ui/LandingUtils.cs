/*
 * Decides whether a landing chapter is open by turning its name into a league number and comparing
 * it with the user's map league.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Lib.Ui.Comp;
using TMPro;

namespace App.Ui
{
    public static class LandingUtils
    {
        public static bool IsChapterUnlocked(string chapterName)
        {
            int league = ChapterNameToLeague(chapterName);
            // For example, MapLeague 2 unlocks Horde (1) and Dwarves (2) but not Elves (3).
            return Root.Instance.Session.User.Progress.MapLeague >= league;
        }

        public static int ChapterNameToLeague(string name)
        {
            switch (name)
            {
                case "Horde": return 1;
                case "Dwarves": return 2;
                case "Elves": return 3;
                case "Robots": return 4;
                // Any other name, Arena included, maps to -1.
                default: return -1;
            }
        }
    }
}
