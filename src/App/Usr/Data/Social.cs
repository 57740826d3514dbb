/*
 * Holds the player's guild id and name, and their friends keyed by string.
 */
using System.Collections.Generic;

namespace App.Usr.Data
{
  public class Social
  {
    public Social()
    {
      Friends = new Dictionary<string, UserInfo>();
    }

    public string GuildId { get; set; }
    public string GuildName { get; set; }
    public Dictionary<string, UserInfo> Friends { get; set; }
  }
}
