/*
 * Turns the fixed PublicUnit teams into cards for the versus screen. For each team it maps the
 * units to enemy unit definitions, then calls GetInitializedEnemyCards twice from the same prefab,
 * once per player. Each set goes through the controller's AddCardsSlots into that player's slots
 * for the team.
 */
namespace App.WthOMat
{
    using App.Ui;
    using App.Usr.Data;
    using System.Collections.Generic;
    using UnityEngine;

    public class WthOMatVersusDataLoader : BaseCardContentLoader
    {
        WthOMatVersusController versusController;

        public WthOMatVersusDataLoader(WthOMatVersusController versusController)
        {
            this.versusController = versusController;
        }

        public void LoadCards(List<List<PublicUnit>> teams)
        {
            GameObject prefab = LoadCardPrefab();
            
            // Team i goes to Player1Teams[i] and Player2Teams[i], so both lists need at least as
            // many entries as there are teams.
            for(int i=0;i<teams.Count;i++)
            {
                List<Db.EnemyDefinition.EnemyUnit> team = new List<Db.EnemyDefinition.EnemyUnit>(teams[i].Count);
                // ExtraPerks refers to the unit's own perk list; it is not copied.
                teams[i].ForEach(x =>
                {
                    team.Add(new Db.EnemyDefinition.EnemyUnit
                    {
                        UnitId = x.Id,
                        Level = x.Level,
                        ExtraPerks = x.EquippedPerks
                    });
                });
                List<CardController> cardsPlayer1 = GetInitializedEnemyCards(prefab, team);
                versusController.AddCardsSlots(cardsPlayer1, versusController.Player1Teams[i].Slots);
                List<CardController> cardsPlayer2 = GetInitializedEnemyCards(prefab, team);
                versusController.AddCardsSlots(cardsPlayer2, versusController.Player2Teams[i].Slots);
            }
            
        }


    }
}
