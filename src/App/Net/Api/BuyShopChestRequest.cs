/*
 * Action request "buy_shop_chest" for a chest id, a shop id and an amount. Its response is turned
 * into a list of rewards.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace App.Net.Api
{
    public class BuyShopChestRequest : ActionRequest
    {
        public string ChestId;
        public string ShopId;
        public int Amount;

        public BuyShopChestRequest() : base("buy_shop_chest")
        {
        }

        public override ActionResponse ParseResponse(JObject data)
        {
            BuyShopChestResponse response = new BuyShopChestResponse
            {
                Rewards = new List<Db.Reward>()
            };

            // Casts data["contentList"] to a JArray and turns each element into one reward, in
            // order. An empty array gives an empty list.
            foreach (var item in ((JArray)data["contentList"]).ToList())
            {
                response.Rewards.Add(RewardParser.ParseReward(item));
            }

            return response;
        }
    }

    public class BuyShopChestResponse : ActionResponse
    {
        public List<Db.Reward> Rewards;
    }
}
