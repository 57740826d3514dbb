/*
 * Action request "buy_cards_offer" with a slot number and a prototype id.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace App.Net.Api
{
    public class BuyCardsOfferRequest : ActionRequest
    {
        public int SlotId;
        public string PrototypeId;

        public BuyCardsOfferRequest() : base("buy_cards_offer")
        {
        }
    }
}
