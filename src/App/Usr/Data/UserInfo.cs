/*
 * Public data about another player: ids, name, appearance, level, team power, trophies, league
 * indexes, last assist time and visible units. The constructor creates only Units; the
 * dictionaries and other references stay null until filled, for example by InboxMessageFactory.
 */
using System;
using System.Collections.Generic;

namespace App.Usr.Data
{
  public class UserInfo
  {
    public UserInfo()
    {
      Units = new List<PublicUnit>();
    }

    public string Key { get; set; }
    public string Id { get; set; }
    public string Name { get; set; }
    public CustomizationConfig Customization { get; set; }
    public int LastKnownLevel { get; set; }
    public int TeamPower { get; set; }
    public string LastMainMissionId { get; set; }
    public Dictionary<string, int> LastKnownTrophies { get; set; }
    public Dictionary<string, int> LeagueIndexes { get; set; }
    public DateTime TimeOfLastAssist { get; set; }
    public List<PublicUnit> Units { get; set; }
  }
}
