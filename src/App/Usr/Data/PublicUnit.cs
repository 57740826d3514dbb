/*
 * A unit as shown to other players: its id, level and equipped perk ids, which may be null.
 */
using System.Collections.Generic;

namespace App.Usr.Data
{
  public class PublicUnit
  {
    public string Id;
    public int Level;

    public List<string> EquippedPerks;
  }
}
