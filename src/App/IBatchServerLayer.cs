/*
 * Sends a request batch; responses and errors come back only through its two events.
 */
using UnityEngine;

namespace App	{
namespace	Net
{
	public interface	IBatchServerLayer {

		event System.Action<RequestBatchResponse>	OnBatchResponseReceived;
		event System.Action<string, bool>			OnError;

		void	SendRequestBatch(RequestBatch batch);
	}
}
}
