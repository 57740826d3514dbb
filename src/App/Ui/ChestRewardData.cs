/*
 * One revealed reward: a display name, with the amount gained kept in CardsCountObtained. Cards
 * and resources add their counts as they stood before the reward.
 */
namespace App.Ui {
    public class ChestRewardData {
        public string Name;
        public int CardsCountObtained;
    }

    public class CardData : ChestRewardData {
        public string CardId;
        public string Rarity;
        public int Level;
        public int Stars;
        public int CurrentCardCount;
        public int CardsNeededForLevelUp;
        public bool New;
        public bool Maxed;
    }

    public class ResourceData : ChestRewardData {
        public int CurrentCount;
    }
}
