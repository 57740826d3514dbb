/*
 * Inbox message data for a shop offer: store ids, display texts, prices, timing and popup setting,
 * plus checks that classify how the offer is paid.
 */
using System.Collections.Generic;

namespace App.Usr.Data.Inbox
{
    public class ShopOfferMessage : BaseInboxMessage
    {
        public enum ShowPopUpTypes
        {
            Once,
            Never,
            Always
        }

        public string Key;
        public string Name;

        public Dictionary<string, string> StoreIds;

        public string PrefabName;
        public string Image;
        public string Description;
        public string LocalizedName;
        public string LocalizedTitle;
        public string LocalizedSubtitle;
        public string Sale;
        public string Chest;
        public bool IsOneTimeOffer;
        public long LastsUntil;

        public int PriceSoft;
        public int PriceHard;
        public string ShowPopup;
        public override void Accept(IInboxMessageVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Counts as IAP when at least one store id exists.
        /// </summary>
        public bool IsIAP()
        {
            return StoreIds != null && StoreIds.Count > 0;
        }

        public bool IsInGamePurchase()
        {
            return PriceSoft > 0 || PriceHard > 0;
        }

        /// <summary>
        /// Free means no store ids and both prices zero; with no store ids and PriceHard 50 the
        /// offer is an in-game purchase instead. An offer with store ids and a price counts as both
        /// IAP and in-game purchase.
        /// </summary>
        public bool IsFree()
        {
            return !IsIAP() && PriceSoft == 0 && PriceHard == 0;
        }
    }
}
