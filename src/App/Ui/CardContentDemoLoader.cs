/*
 * Fills a cards screen controller with the player's team cards and inventory cards, all built
 * through the base loader from one shared card prefab. Load places the team cards first, then adds
 * the inventory sorted by star count.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Net.Api;
using App.Usr.Data;
using App.Db;
namespace App.Ui
{
   public class CardContentDemoLoader : BaseCardContentLoader
   {
      private readonly CardsContentController cardContentController;

      public CardContentDemoLoader(CardsContentController cardContentController)
      {
         this.cardContentController = cardContentController;
      }

      public void Load()
      {
         GameObject cardPrefab = LoadCardPrefab();
         InitTeam(cardPrefab);
         InitInventory(cardPrefab);
      }

      private void InitInventory(GameObject cardPrefab, int team = 0)
      {
         // The list is sorted in place before the cards are added, so inventory order follows
         // StarComparer.
         List<CardController> initializedInventoryCards = GetInitializedInventoryCards(cardPrefab, 0);
         CardSorter cardSorter = new CardSorter();
         cardSorter.Sort(initializedInventoryCards, new CardSorter.StarComparer());
         initializedInventoryCards.ForEach(delegate (CardController x)
         {
            cardContentController.AddCardToInventory(x, -1, false);
         });
      }

      private void InitTeam(GameObject cardPrefab)
      {
         List<CardController> initializedPlayerTeamCards = GetInitializedPlayerTeamCards(cardPrefab);
         // Index i of the flat team list is used as the slot index, so Slots needs at least as
         // many entries as all teams' slots together; empty slots are skipped.
         for (int i = 0; i < initializedPlayerTeamCards.Count; i++)
         {
            if (!(initializedPlayerTeamCards[i] == null))
            {
               cardContentController.AddCardToTeam(initializedPlayerTeamCards[i], cardContentController.Slots[i]);
            }
         }
      }
   }
}
