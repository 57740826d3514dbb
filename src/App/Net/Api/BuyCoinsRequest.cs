/*
 * Action request "buy_coins" that carries only the amount to buy.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class BuyCoinsRequest : ActionRequest
    {
        public int Amount;
        public BuyCoinsRequest() : base("buy_coins")
        {
        }
    }
}
