/*
 * Defines the in-app purchase contract with four requests: list items, buy, fetch pending
 * purchases and consume. Each request has a matching result event and a handler method that takes
 * an int status and a string message.
 */
using System;
using System.Collections.Generic;

namespace Lib.Iap
{
    public interface IAPManager
    {
        event Action<List<IAPProduct>> OnGetItems;
        /// <summary>
        /// Only item listing and buying declare an error event; pending-purchase and consume
        /// requests do not.
        /// </summary>
        event Action<int, string> OnGetItemsError;
        event Action<string, string, string, string> OnBuy;
        event Action<int, string> OnBuyError;
        event Action<string, List<IAPProductPurchase>> OnGetPendingPurchases;
        event Action OnConsumePurchase;

        void GetItems(List<string> items);
		void Buy(string itemId, string userId);
		void GetPendingPurchases();
		void ConsumePurchase(string itemToken);

        void OnGetItemsMessage(int status, string message);
        void OnBuyMessage(int status, string message);
        void OnGetPendingPurchasesMessage(int status, string message);
        void OnConsumePurchaseMessage(int status, string message);
        void OnDestroy();
    }
}
