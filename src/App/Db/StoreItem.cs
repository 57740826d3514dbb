/*
 * Describes one store entry as public fields: SC and HC prices with their discounts, amounts,
 * bonus, order and display data, none of them computed or checked here.
 */
namespace App.Db {
    public class StoreItem {
        public string Name;
        public int Amount;
        public int Bonus;
        public bool Flag;
        public int HC;
        public int HCDiscount;
        public int Order;
        public int SC;
        public int SCDiscount;
        public string Value;
        public string IconName;
        public string Item;
        public int ItemAmount;
        public int ItemDiscount;
        public string Type;
    }
}
