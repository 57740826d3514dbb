/*
 * Holds the player's friends keyed by string id, plus the friend requests they sent and received;
 * the constructor starts all three collections empty.
 */
using System.Collections.Generic;

namespace App.Usr.Data
{
  public class Friends
  {
    public Friends()
    {
      All = new Dictionary<string, UserInfo>();
      IssuedRequests = new List<FriendRequestRecord>();
      ReceivedRequests = new List<FriendRequestRecord>();
    }

    public Dictionary<string, UserInfo> All { get; set; }
    public List<FriendRequestRecord> IssuedRequests { get; set; }
    public List<FriendRequestRecord> ReceivedRequests { get; set; }
  }
}
