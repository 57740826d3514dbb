namespace Lib.Iap {
	/// <summary>
	/// The message of a native reply whose status is an error.
	/// </summary>
	public class IAPError {
		public int ErrorCode;
		public string Message;
	}
}
