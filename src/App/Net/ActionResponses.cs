/*
 * Reply types for a rejected (400) or failed (500) request, each with its own code and message.
 */
namespace App.Net
{
	// 400
	public class InvalidResponse : ActionResponse
	{
		public int Code { get; set; }
		public string Message { get; set; }
	}
		
	// 500
	public class InternalErrorResponse : ActionResponse
	{
		public int Code { get; set; }
		public string Message { get; set; }
	}
}
