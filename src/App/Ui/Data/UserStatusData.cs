using System.Collections.Generic;

namespace App.Ui.Data
{
    /// <summary>
    /// What the user had when UserSnapshot.Save ran, so a reward screen can tell new cards and
    /// level-ups.
    /// </summary>
    public class UserStatusData
    {
        public List<string> OwnedUnits;
        public int PlayerLevel;
    }
}
