/*
 * Data record describing a gear item: id, SC and HC amounts, icon, type, an Order number and a
 * shop flag.
 */
namespace App.Db
{
    public class SummonerGearDefinition
    {
        public string ID;
        public int SC;
        public int HC;
        public string Icon;
        public string Type;
        public int Order;
        public bool InShop;
    }
}
