using System.Collections.Generic;

namespace App.Ui.Data
{
    /// <summary>
    /// Keeps the ids of units the user has just got for the first time, saved comma-joined under
    /// RCUiConfig.DataKey.NewUnits.
    /// </summary>
    public static class NewUnitsHelper
    {
        public static void AddNewUnits(params string[] unitIds)
        {
            var sav = Root.Instance.DataSaver;
            var units = new List<string>();
            if (sav.HasKey(RCUiConfig.DataKey.NewUnits) && sav.GetString(RCUiConfig.DataKey.NewUnits) != string.Empty)
            {
                units.AddRange(sav.GetString(RCUiConfig.DataKey.NewUnits).Split(','));
            }
            foreach (var id in unitIds)
            {
                if (!units.Contains(id))
                {
                    units.Add(id);
                }
            }
            sav.Save(RCUiConfig.DataKey.NewUnits, string.Join(",", units.ToArray()));
        }

        /// <summary>
        /// Adds the units of a reward that are not among those owned before it.
        /// </summary>
        public static void CheckForNewUnits(List<string> rewardUnits, List<string> ownedUnits)
        {
            AddNewUnits(rewardUnits.FindAll(x => !ownedUnits.Contains(x)).ToArray());
        }
    }
}
