namespace Lib.Iap {
	/// <summary>
	/// An Android purchase: the store's purchase JSON and its signature, both as the store sent
	/// them, for the server to validate.
	/// </summary>
	public class IAPProductPurchase {
		public string purchaseData;
		public string signature;
	}
}
