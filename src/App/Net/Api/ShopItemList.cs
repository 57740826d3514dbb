/*
 * Builds an order for one shop as a list of item orders, each holding the item's value, its
 * content amount and how many are bought.
 */
using System.Collections.Generic;
using App.Db;

namespace App.Net.Api
{
	public class ShopItemList
    {
	    public List<BuyItemsRequest.ItemOrder> Order { get; private set; }

	    public string Shop { get; private set; }

	    public ShopItemList(string shop)
	    {
		    Shop = shop;
		    Order = new List<BuyItemsRequest.ItemOrder>();
	    }

	    public void Add(StoreItem item, int amount) {
            Order.Add(new BuyItemsRequest.ItemOrder {Value = item.Value, ContentAmount = item.Amount, Amount = amount});
        }

        public void Add(IData data, string itemValue, int contentAmount, int amount) {
            // Looks up the first store item in this list's shop that matches both the value and
            // the content amount, then adds it with the given count.
            Add(data.StoreItems[Shop].Find(x => x.Value == itemValue && x.Amount == contentAmount), amount);
        }
    }
}
