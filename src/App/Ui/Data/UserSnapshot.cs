using System.Collections.Generic;

namespace App.Ui.Data
{
    /// <summary>
    /// Save is called before a purchase or claim is sent; GetUserData then gives the user as it
    /// was before the reward was applied (null if Save never ran).
    /// </summary>
    public static class UserSnapshot
    {
        private static UserStatusData data;

        public static void Save()
        {
            var user = Root.Instance.Session.User;
            data = new UserStatusData { OwnedUnits = new List<string>(user.Cards.Keys), PlayerLevel = user.Level };
        }

        public static UserStatusData GetUserData()
        {
            return data;
        }
    }
}
