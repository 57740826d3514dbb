using System.Collections.Generic;
using System.Linq;
using App.Support;
using Lib.Iap;
using SdkStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The services that wrap mobile SDKs: support (Helpshift) and gem purchases (Lib.Iap on Android billing).</summary>
	[Collection("Engine")]
	public class SdkServicesTests
	{
		public SdkServicesTests() { Engine.Reset(); }

		static List<string> CallsSince(int start) { return SdkLog.Calls.Skip(start).ToList(); }

		[Fact]
		public void SupportShowsFaqsUntilMessagesArriveThenTheConversation()
		{
			var support = new SupportController();
			var counts = new List<int>();
			support.OnSupportMessageCountUpdated += counts.Add;
			int start = SdkLog.Calls.Count;

			support.Init("user-1");
			support.OpenSupportOption();
			Helpshift.HelpshiftSdk.getInstance().ReceiveMessages(2);
			support.RefreshUnreadMessageCount();
			support.OpenSupportOption();

			Assert.Equal(new[] { 0, 0, 2, 0 }, counts);
			var calls = CallsSince(start);
			Assert.Contains("Helpshift.setUserIdentifier(user-1)", calls);
			Assert.True(calls.IndexOf("Helpshift.showFAQs()") < calls.IndexOf("Helpshift.showConversation()"));
		}

		[Fact]
		public void GemsPurchaseEndsUnpaid()
		{
			IAPManager iap = new AndroidIAPManager();
			var bought = new List<string>();
			var errors = new List<int>();
			iap.OnBuy += (platform, productId, data, signature) => bought.Add(productId);
			iap.OnBuyError += (code, message) => errors.Add(code);

			iap.Buy("gems_80", "user-1");

			Assert.Empty(bought);
			Assert.Equal(new[] { AndroidBilling.BillingUnavailable }, errors);
		}

		[Fact]
		public void PendingPurchaseIsReportedUntilConsumed()
		{
			IAPManager iap = new AndroidIAPManager();
			List<IAPProductPurchase> pending = null;
			iap.OnGetPendingPurchases += (platform, purchases) => pending = purchases;
			AndroidBilling.Pay("gems_160");

			iap.GetPendingPurchases();
			Assert.Equal("gems_160", AndroidIAPManager.getProductId(Assert.Single(pending)));

			iap.ConsumePurchase(pending[0].purchaseData);
			iap.GetPendingPurchases();
			Assert.Empty(pending);
		}

		[Fact]
		public void StoreProductsAndPurchaseAreReadFromTheStoreMessages()
		{
			var iap = new EditorIAPManager();
			List<IAPProduct> products = null;
			string bought = null;
			iap.OnGetItems += items => products = items;
			iap.OnBuy += (platform, productId, data, signature) => bought = platform + ":" + productId;

			iap.GetItems(new List<string> { "android_2" });
			iap.Buy("android_2", "user-1");

			var product = products.Single(p => p.productId == "android_2");
			Assert.Equal(new[] { "80 Gems", "€2.99", "EUR", "873575" },
				new[] { product.title, product.localizedPrice, product.priceCurrencyCode, product.priceInMicropennies });
			Assert.Equal("android:android_2", bought);
		}
	}
}
