/*
 * Loads in-app purchase product data and store packages for Android. Init must run first: it
 * creates an AndroidIAPManager if none exists and reads the "Android" package list from the
 * session's user data. GetIapProducts subscribes to the manager's success and error callbacks,
 * then requests the items. Whichever reply arrives unsubscribes both callbacks and raises
 * OnIAPitemsLoaded. Price and product lookups read the last successful product list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
 
using Lib.ECS;
using Lib.Iap;
using App.Db;

namespace App
{
    public class IapController
    {
        public IAPManager IapManager { get; private set; }

        public Action OnIAPitemsLoaded;

        public string PlatformId { get; private set; }
        public List<StorePackage> Packages { get; private set; }

        private List<IAPProduct> products = new List<IAPProduct>();

        public void Init()
        {
            if (IapManager == null)
                IapManager = new AndroidIAPManager();

            Packages = Root.Instance.Session.User.Data.StorePackages["Android"];
            PlatformId = "Android";
        }

        public void GetIapProducts (List<string> ids)
        {
            IapManager.OnGetItems += OnGetItems;
            IapManager.OnGetItemsError += OnGetItemsError;
            IapManager.GetItems(ids);            
        }

        public StorePackage GetPackage(string id)
        {
            return Packages.Find(p => p.ID.Equals(id));
        }

        public string GetProductPrice(string id)
        {
            var product = products.Find(x => x.productId.Equals(id));
            // Returns an empty string when the product is unknown or the items have not loaded
            // yet.
            return product != null ? product.localizedPrice : string.Empty;
        }

        public IAPProduct GetProduct(string id)
        {
            return products.Find(x => x.productId.Equals(id));
        }

        void OnGetItems(List<IAPProduct> products)
        {
            this.products = products;
            IapManager.OnGetItems -= OnGetItems;
            IapManager.OnGetItemsError -= OnGetItemsError;

            if (OnIAPitemsLoaded != null)
                OnIAPitemsLoaded();
        }

        /// <summary>
        /// On error the earlier product list is kept and listeners are still notified, so lookups
        /// afterwards may return null or an empty price.
        /// </summary>
        void OnGetItemsError(int errorCode, string errorMessage)
        {
            IapManager.OnGetItems -= OnGetItems;
            IapManager.OnGetItemsError -= OnGetItemsError;

            if (OnIAPitemsLoaded != null)
                OnIAPitemsLoaded();
        }

        public void OnDestroy()
        {
            if (IapManager != null)
                IapManager.OnDestroy();
        }
    }
}
