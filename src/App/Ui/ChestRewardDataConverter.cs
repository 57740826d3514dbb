/*
 * Turns a ChestData payload into the ordered list of ChestRewardData items that the reward window
 * reveals. Coins, gems and XP become ResourceData, each unit drop becomes CardData filled from the
 * user's card info and the unit definitions, and ChestRewardSorter orders the result. Counts are
 * rebuilt as they stood before the reward by subtracting the amount gained from the user's current
 * totals. The parameterless Convert returns a fixed sample list instead.
 */
using System;
using System.Collections.Generic;
using App.Usr.Data;
using App.Ui.Data;

namespace App.Ui {
    public static class ChestRewardDataConverter {

        public static Db.UnitDefinition GetUnitDef(string unitId)
        {
            return Root.Instance.Session.Data.Units[unitId];
        }
        
        public static CardInfo GetCardInfo(string unitId)
        {
            return Root.Instance.Session.User.Cards[unitId];
        }

        public static List<ChestRewardData> Convert(ChestData chestData, ChestRewardController.ChestParams param) {
            var result = new List<ChestRewardData>();
            var user = User();
            // A resource appears only when its amount is positive. CurrentCount is the balance
            // minus the reward, floored at 0; for example, 150 coins with SC 50 gives 100.
            if (chestData.SC > 0) {
                result.Add(new ResourceData {
                    Name = "coin",
                    CardsCountObtained = chestData.SC,
                    CurrentCount = Math.Max(0, user.SoftCurrency - chestData.SC)
                });
            }
            if (chestData.HC > 0) {
                result.Add(new ResourceData {
                    Name = "gem",
                    CardsCountObtained = chestData.HC,
                    CurrentCount = Math.Max(0, user.HardCurrency - chestData.HC)
                });
            }
            // XP is measured against the lifetime total from GetGlobalUserXP, not the XP within
            // the current level.
            if (chestData.UserXp > 0)
            {
                result.Add(new ResourceData
                {
                    Name = "xp",
                    CardsCountObtained = chestData.UserXp,
                    CurrentCount = Math.Max(0, GetGlobalUserXP() - chestData.UserXp)
                });
            }
            foreach (var drop in chestData.Drops) {
                // A card is marked New when its unit is missing from OwnedUnits in the params.
                result.Add(ConvertToCardData(drop.Key, drop.Value, !param.UserStatusData.OwnedUnits.Contains(drop.Key)));  
            }
            ChestRewardSorter.Sort(result);
            
            return result;
        }

        private static CardData ConvertToCardData(string unitId, int count, bool isNew) {
            var cardInfo = GetCardInfo(unitId);
            var unitDef = GetUnitDef(unitId);
            var cardData = new CardData();
            cardData.CardId = unitId;
            cardData.Rarity = unitDef.Rarity;
            cardData.Level = cardInfo.Level;
            // This is the count before the chest: 12 held with 5 obtained gives 7.
            cardData.CurrentCardCount = cardInfo.Count - count;
            cardData.CardsCountObtained = count;
            cardData.CardsNeededForLevelUp = cardInfo.CopiesRequired;
            // Stars come from the card level together with the unit's rarity.
            cardData.Stars = Root.Instance.Session.Data.Utils.GetStarsFromLevel(cardData.Level, unitDef.Rarity);
            cardData.Name = TextUtils.GetUnitName(GetUnitDef(cardData.CardId).Name, cardData.Stars, null);
            cardData.New = isNew;
            // A card is Maxed once its level reaches or passes MaxLevel.
            cardData.Maxed = cardInfo.Level >= cardInfo.MaxLevel;
            
            return cardData;
        }

        private static Usr.IUser User() {
            return Root.Instance.Session.User;
        }

        private static Db.IData Data() {
            return Root.Instance.Session.Data;
        }
        
        /// <summary>
        /// Adds the XP needed for every completed level to the XP within the current level. For
        /// example, level 3 with CurrentXp 40 and level costs 100 and 200 gives 340.
        /// </summary>
        public static int GetGlobalUserXP()
        {
            int userXp = User().CurrentXp;
            // At level 1 the loop runs zero times, so only CurrentXp is returned.
            for (int i = 0; i < User().Level - 1; i++)
            {
                userXp += Data().UserLevels[i].XPNeeded;
            }
            return userXp;
        }
        
        public static List<ChestRewardData> Convert() {
            var result = GetTestData();
            ChestRewardSorter.Sort(result);
            
            return result;
        }

        /// <summary>
        /// Builds one coin entry and three cards with fixed counts. Their stars and names come from
        /// the unit definitions.
        /// </summary>
        private static List<ChestRewardData> GetTestData() {
            var chestRewardData = new List<ChestRewardData>();
            
            var resourceData = new ResourceData();
            resourceData.Name = "coin";
            resourceData.CardsCountObtained = 99;
            chestRewardData.Add(resourceData);
            
            var cardData = new CardData();
            cardData.CardId = "Angela1";
            cardData.Rarity = "Rare";
            cardData.Level = 3;
            cardData.CurrentCardCount = 10;
            cardData.CardsCountObtained = 15;
            cardData.CardsNeededForLevelUp = 20;
            cardData.Stars = CardInfoUtils.GetStars(GetUnitDef(cardData.CardId), cardData.Level);
            cardData.Name = TextUtils.GetUnitName(GetUnitDef(cardData.CardId).Name, cardData.Stars, null);
            chestRewardData.Add(cardData);
            
            cardData = new CardData();
            cardData.CardId = "Peasant1";
            cardData.Rarity = "Epic";
            cardData.Level = 10;
            cardData.CurrentCardCount = 14;
            cardData.CardsCountObtained = 5;
            cardData.CardsNeededForLevelUp = 23;
            cardData.Stars = CardInfoUtils.GetStars(GetUnitDef(cardData.CardId), cardData.Level);
            cardData.Name = TextUtils.GetUnitName(GetUnitDef(cardData.CardId).Name, cardData.Stars, null);
            chestRewardData.Add(cardData);
            
            cardData = new CardData();
            cardData.CardId = "Grandpa1";
            cardData.Rarity = "Legendary";
            cardData.Level = 3;
            cardData.CurrentCardCount = 4;
            cardData.CardsCountObtained = 5;
            cardData.CardsNeededForLevelUp = 18;
            cardData.Stars = CardInfoUtils.GetStars(GetUnitDef(cardData.CardId), cardData.Level);
            cardData.Name = TextUtils.GetUnitName(GetUnitDef(cardData.CardId).Name, cardData.Stars, null);
            chestRewardData.Add(cardData);
            return chestRewardData;
        }
    }
}
