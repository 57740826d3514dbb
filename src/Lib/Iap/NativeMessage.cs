using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lib.Iap {
	/// <summary>
	/// A reply of the native store plugin: {"action", "status", "message"}. The message is a JSON
	/// object, kept here as its JSON text for the manager to read by action.
	/// </summary>
	public class NativeMessage {
		[JsonProperty("action")]
		public string Action;

		[JsonProperty("status")]
		public int Status;

		[JsonProperty("message")]
		private JToken message;

		[JsonIgnore]
		public string Message {
			get { return message == null ? null : message.ToString(Formatting.None); }
		}
	}
}
