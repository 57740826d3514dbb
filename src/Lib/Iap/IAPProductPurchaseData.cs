namespace Lib.Iap {
	/// <summary>
	/// An iOS purchase: the product bought and the receipt for the server to validate.
	/// </summary>
	public class IAPProductPurchaseData {
		public string productId;
		public string purchaseReceipt;
	}
}
