/*
 * Action request "buy_items" naming a shop and a list of item orders, each with a value, a content
 * amount and an amount. The list starts empty, not null.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace App.Net.Api
{
    public class BuyItemsRequest : ActionRequest
    {
        public string Shop;

        public List<ItemOrder> Items = new List<ItemOrder>();

        public BuyItemsRequest() : base("buy_items")
        {
        }

        public class ItemOrder
        {
            public string Value;
            public int ContentAmount;
            public int Amount;
        }
    }
}
