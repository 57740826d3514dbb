/*
 * Converts team card lists to lists of unit ids and compares teams slot by slot, reading the
 * user's current teams from the shared session. Empty slots stay null in every list so that
 * positions keep matching slots.
 */
using System.Collections.Generic;
using System.Linq;
using App.Usr.Data;
using UnityEngine;
namespace App.Ui
{
   public static class CardContentHelper
   {
      /// <summary>
      /// Returns every team's id list, with the given team replaced by units; the caller's list
      /// itself is stored, not a copy. A team index outside 0 to TeamCount-1 leaves every team as
      /// the user has it.
      /// </summary>
      public static List<List<string>> GetUpdatedTeams(List<string> units, int team)
      {
         List<List<string>> teams = new List<List<string>>();
         for (int i = 0; i < Root.Instance.Session.User.TeamCount; i++)
         {
            if (i == team)
            {
               teams.Add(units);
            }
            else
            {
               teams.Add(UnitInfosToListId(Root.Instance.Session.User.GetTeam(i)));
            }
         }
         return teams;
      }

      public static List<string> UnitInfosToListId(List<CardInfo> infos)
      {
         List<string> ids = new List<string>(infos.Count);
         infos.ForEach(delegate (CardInfo x)
         {
            ids.Add(x == null ? null : x.Id);
         });
         return ids;
      }

      /// <summary>
      /// Both lists must hold at least CardTeams.MaxInTeam entries. Two empty slots match, an empty
      /// and a filled slot differ, and two filled slots match only by Id.
      /// </summary>
      public static bool IsTeamEqual(List<CardInfo> unitInfos1, List<CardInfo> unitInfos2)
      {
         for (int i = 0; i < CardTeams.MaxInTeam; i++)
         {
            int notNull1 = ((unitInfos1[i] != null) ? 1 : 0);
            int notNull2 = ((unitInfos2[i] != null) ? 1 : 0);
            int notNullDiff = notNull1 - notNull2;
            int notNullSum = notNull1 + notNull2;
            if (notNullDiff != 0)
            {
               return false;
            }

            // notNullDiff is 0 at this point, so a positive sum means both slots are filled.
            if (notNullSum > 0 && unitInfos1[i].Id != unitInfos2[i].Id)
            {
               return false;
            }
         }

         return true;
      }

      public static List<string> GetUnitsId(List<CardInfo> unitInfos)
      {
         List<string> ids = new List<string>();
         unitInfos.ForEach(delegate (CardInfo x)
         {
            ids.Add(x == null ? null : x.Id);
         });
         return ids;
      }
   }
}
