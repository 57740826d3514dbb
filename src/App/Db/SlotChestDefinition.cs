/*
 * Plain data definition of a chest: id, type, name and description, minimum and maximum SC and HC
 * amounts, prices, speed-up cost, discounts, an hours value and four hint counts named by rarity.
 */
namespace App.Db
{
    public class SlotChestDefinition
    {
        public string ChestId;

        public string ChestType;

        public string Name;

        public string Description;

        public int MinSC;

        public int MaxSC;

        public int MinHC;

        public int MaxHC;

        public int PriceSC;

        public int PriceHC;

        public int SpeedUpCostHC;

        public int DiscountHC;

        public int DiscountSC;

        public int Hours;

        public int HintCommon;

        public int HintRare;

        public int HintEpic;

        public int HintLegendary;
    }
}
