/*
 * A network layer that says whether it handles a request, sends requests and reports each response
 * through an event.
 */
using System;

namespace App.Net {
	public interface IServerLayer
	{
		event Action<ActionResponse> OnResponseReceived;
		bool HandledBy(ActionRequest request);
		void SendRequest(ActionRequest request);
	}
}
