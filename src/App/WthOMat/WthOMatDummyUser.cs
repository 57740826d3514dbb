/*
 * Builds a local user from loaded game data. It creates one owned card per unit key, each at level
 * 1 with count 0 and no perks, plus a single empty team and profile level 1. Data must be assigned
 * before AddUnit runs, because each card resolves its unit definition from it.
 */
using System.Collections.Generic;
using App.Usr;
using App.Usr.Data;
using App.Db;

namespace App.WthOMat
{
    public class WthOMatDummyUser: User
    {
        public WthOMatDummyUser(IData data)
        {
            Data = data;
            Profile = new UserProfile();
            Profile.Customization.BodyId = "SummonerMale";

            foreach (string k in Data.Units.Keys)
            {
                AddUnit(k);
            }

            Profile.Cards.Teams = new List<Dictionary<int, string>>();
            Profile.Cards.Teams.Add(new Dictionary<int, string>());
            Profile.Level = 1;

        }

        private void AddUnit(string id)
        {

            var card = new CardInfo();
            card.Id = id;
            card.DefinitionId = id;
            card.Count = 0;
            card.Level = 1;
            card.EquippedPerks = new List<string>();
            card.SetUnitDefinition(Data);

            // The card's Id is also its dictionary key, so adding the same id twice throws.
            Profile.Cards.OwnedCards.Add(id, card);
        }
    }
}
