/*
 * Common reply shape: HTTP-like code constants, timing and Id fields, server message and status.
 */
namespace App.Net
{
	public class ActionResponse
	{
	    public const int Ok = 200;
	    public const int InvalidError = 400;
	    public const int InternalError = 500;

		public int ResponseCode { get; set; }
        public int Timestamp { get; set; }
        public int Id { get; set; }
        public string Message { get; set; }
	    public string Status { get; set; }
        public bool SilentError { get; set; }

        public ActionRequest OriginalRequest { get; set; }

		/// <summary>
		/// Success ignores case, so a Status of "ok" or "Ok" counts the same as "OK".
		/// </summary>
		public virtual bool Success()
		{
			return Status.ToUpper() == "OK";
		}
	}
}
