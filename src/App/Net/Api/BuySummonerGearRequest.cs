/*
 * Request for the "buy_summoner_gear" action, carrying the chosen GearId.
 */
namespace App.Net.Api
{
    public class BuySummonerGearRequest : ActionRequest
    {
       public string GearId;


        public BuySummonerGearRequest() : base("buy_summoner_gear")
        {
        }
    }
}
