/*
 * Holds one friend request entry: its id, nickname and key, plus the related user info.
 */
namespace App.Usr.Data
{
    public class FriendRequestRecord
    {

        #region PROPERTIES

        public string Id { get; set; }
        public string Nick { get; set; }
        public string Key { get; set; }
        public UserInfo Info { get; set; }

        #endregion

    }
}
