/*
 * Keeps the player's owned cards by id and a list of teams, each mapping a slot index to an owned
 * card id, with CurrentTeam selecting one team by index. GetAsTeam turns one team into a
 * fixed-size list of cards, and IsCardInParty searches every team for a card id.
 */
using System.Collections.Generic;
using App.Db;
using Lib;

namespace App.Usr.Data
{
  public class CardTeams
  {
    public CardTeams()
    {
      OwnedCards = new DbDictionary<string, CardInfo>();
      Teams = new List<Dictionary<int, string>>();
    }
    
    public static int MaxInTeam = 6;
    public static string Empty;
    public DbDictionary<string, CardInfo> OwnedCards { get; set; }
    public List<Dictionary<int, string>> Teams { get; set; }
    public int CurrentTeam { get; set; }

    /// <summary>
    /// Returns exactly MaxInTeam entries, with null for empty slots; e.g. a team {0:"a", 2:"b"}
    /// gives [a, null, b, null, null, null]. Slot keys at or above MaxInTeam are ignored.
    /// </summary>
    public List<CardInfo> GetAsTeam(int index)
    {
      var result = new List<CardInfo>();
      for (int i = 0; i < MaxInTeam; i++)
      {
        if (Teams[index].ContainsKey(i))
        {
          result.Add(OwnedCards[Teams[index][i]]);
        }
        else
        {
          result.Add(null);
        }
      }
      return result;
    }
    
    /// <summary>
    /// Checks all teams, not only CurrentTeam.
    /// </summary>
    public bool IsCardInParty(string id)
    {
      foreach (var team in Teams)
      {
        foreach(var card in team) 
          if (card.Value == id) 
            return true;
      }
      return false;
    }
  }
}
