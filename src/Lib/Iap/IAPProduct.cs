namespace Lib.Iap {
	/// <summary>
	/// A store product as the store reports it. The price in micro-units is kept as text, as the
	/// store sends it.
	/// </summary>
	public class IAPProduct {
		public string productId;
		public string title;
		public string localizedPrice;
		public string priceCurrencyCode;
		public string priceInMicropennies;
	}
}
