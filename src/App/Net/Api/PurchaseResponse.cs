/*
 * Response type carrying the Db.Reward granted by a purchase.
 */
namespace App.Net.Api
{
    public class PurchaseResponse : ActionResponse
    {
        public Db.Reward Reward;
    }
}
