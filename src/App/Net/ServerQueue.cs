using System;
using System.Collections.Generic;
using System.Linq;
using Dbg;
using UnityEngine;

namespace App.Net
{
	/**
	 * Provides the means to submit user requests to the server and process them when they
	 * return a reply. <p>
	 * 
	 * Manages two queues internally; 'upload' and 'response'. Requests are submitted and
	 * queued into 'upload'. The 'upload' queue is collected into a batch at regular intervals
	 * and sent to the server. Response requests from the server are queued into 'response', and
	 * are then handled by processing handlers.
	 */
	public class ServerQueue
	{
		/// <summary>
		/// Pass as the wait argument of AcceptRequest so the call reads as a deferred request.
		/// </summary>
		public const bool Wait = true; // alias use to make source more readable

		private const int UploadLimit = 1; // batch upload queue when it reaches this size
		private const int RetryTimingMs = 5;

		private readonly IServerLayer local;
		private readonly IBatchServerLayer remote;
		private readonly Session session;
		private string currentWorldVersion;
		private int lastResponseId;
		private int requestId;
		private int errorCount;
		private bool bufferCleanup;
		private RequestBatch currentBatch;
		private BaseLog log;
		private IScheduler scheduler;
		private bool bufferCleanupSetup = true;

		private Queue<ActionOrder> requestOrderQueue = new Queue<ActionOrder>();
		private Queue<ActionOrder> delayedOrderQueue = new Queue<ActionOrder>();
		private Queue<ActionOrder> waitingOrderQueue = new Queue<ActionOrder>();
		private Queue<ActionOrder> localOrderQueue = new Queue<ActionOrder>();
		private Queue<ActionOrder> uploadQueue = new Queue<ActionOrder>();
		private Queue<ActionResponse> responseQueue = new Queue<ActionResponse>();

		public ServerQueue(Session session, IScheduler scheduler, IServerLayer localServerLayer, IBatchServerLayer remote)
		{
			log = Logging.Get("net");
			this.scheduler = scheduler;
			scheduler.Add(Update);

			local = localServerLayer;
			this.session = session;
			this.remote = remote;
			
			localServerLayer.OnResponseReceived += OnResponseReceived;
			remote.OnBatchResponseReceived += OnBatchResponse;
			remote.OnError += OnError;

			// Restores the reply counter and world version persisted by earlier runs, so the first
			// batch continues the server's sequence.
			lastResponseId = UserSerializer.ReadLastResponseId();
			currentWorldVersion = UserSerializer.ReadVersion();
		}

		/// <summary>
		/// Flushes all requests still waiting for user input into the main pool
		/// </summary>
		public void FlushRequests()
		{
			while (delayedOrderQueue.Any())
				requestOrderQueue.Enqueue(delayedOrderQueue.Dequeue());
		}

		/// <summary>
		/// Updates the local buffer for last received response
		/// 
		/// This will mostly be used for debugging and testing.
		/// </summary>
		/// <param name="id">The validated id for the action recieved</param>
		public void UpdateLastResponseId(int id)
		{
			lastResponseId = id;
			UserSerializer.SaveLastResponseId(lastResponseId);
		}

		/// <summary>
		/// Accepts the action request for sending to actual server, and passes off a callback.
		/// </summary>
		/// <param name="request">Request Type to use</param>
		/// <param name="responseHandler">Callback to mark event as completed.</param>
		/// <param name="wait">indicates whether the request should be instantly added to the pool or wait for FlushRequests</param>
		public void AcceptRequest<TResponse>(ActionRequest request, Action<TResponse> responseHandler, bool wait = false) where TResponse: ActionResponse
		{
			// Ids only need to be unique within one batch, because CollectUploadQueue resets the
			// counter to the highest id still waiting to be batched (0 when none) when a batch is built.
			request.Id = ++requestId;
			var order = new ActionOrder { Id = request.Id,
				Request = request,
				Handler = (ActionResponse response) => {
					if (responseHandler != null)
					{
						// A reply of a different response type throws instead of reaching the
						// handler. A null handler discards the reply.
						var typedResponse = response as TResponse;
						if (typedResponse != null)
							responseHandler(typedResponse);
						else
							throw new InvalidCastException();
					}
				}
			};

			if (wait) 
				delayedOrderQueue.Enqueue(order);
			else
				requestOrderQueue.Enqueue(order);
		}

		/// <summary>
		/// Listens to Responses coming in through the local server layer.
		/// </summary>
		/// <param name="response">From the local server layer</param>
		private void OnResponseReceived(ActionResponse response)
		{
			// Local replies come in the order their orders were sent to the local server, apart
			// from any batch in flight.
			HandleResponse(response, localOrderQueue.Dequeue());
		}

		public void ProcessResponses()
		{
			// Replies are paired with waiting orders strictly first in, first out. They must
			// arrive in the order the orders were batched, or the id check throws.
			while (responseQueue.Count > 0)
				HandleResponse(responseQueue.Dequeue(), waitingOrderQueue.Dequeue());
		}

		private void HandleResponse(ActionResponse response, ActionOrder order)
		{
			if (response.Id != order.Id)
				throw new ActionIdMismatchException(order.Id, response.Id);

			response.OriginalRequest = order.Request;
			order.Handler(response);
		}

		public void Update(int time)
		{
			if (requestOrderQueue.Any())
			{
				// This runs once, on the first tick that has a request. A batch saved by an
				// earlier run is resent only if its RequestId still equals the persisted reply id.
				// It is not saved again.
				if (bufferCleanupSetup)
				{
					var lastRequest = UserSerializer.ReadLastRequest();
					if (lastRequest != null && lastRequest.RequestId == lastResponseId)
					{
						SendBatch(lastRequest, false);
						// Blocks new uploads until the reply to the resent batch arrives.
						bufferCleanup = true;
					}
					bufferCleanupSetup = false;
				}

				// Only one order is moved per tick.
				var order = requestOrderQueue.Dequeue();

				// A locally answered order is answered at once and still goes to the server in a
				// batch, whose reaction to it is skipped.
				if (local.HandledBy(order.Request))
				{
					local.SendRequest(order.Request);
					localOrderQueue.Enqueue(order);
				}
				uploadQueue.Enqueue(order);
			}

			if (IsUploadQueueReady())
			{
				var batch = CollectUploadQueue();
				SendBatch(batch, true);
			}

			ProcessResponses();
		}

		private void Upload(ActionOrder order)
		{
			uploadQueue.Enqueue(order);

			if (uploadQueue.Count > 0 && uploadQueue.Count >= UploadLimit)
			{
				currentBatch = CollectUploadQueue();
				UserSerializer.SaveLastRequest(currentBatch);
				remote.SendRequestBatch(currentBatch);
			}
		}


		private void OnBatchResponse(RequestBatchResponse response)
		{
			errorCount = 0;
			// The server echoing our id counts as a new reply. With 7 echoed we go to 8 and stamp
			// the in-flight batch with 8. Any other value, such as 9, is adopted as is.
			if (lastResponseId == response.LastResponseId)
			{
				lastResponseId++;
				if (currentBatch != null)
					currentBatch.RequestId = lastResponseId;
			}
			else
			{
				lastResponseId = response.LastResponseId;
			}
			UserSerializer.SaveLastResponseId(lastResponseId);
			UserSerializer.ClearLastRequest();

			// On "START" the reply is not processed further and the batch in flight stays set.
			if (response.ResponseCode == "START")
			{
				session.FireUserDesync();
				return;
			}

			if (response.Key != null)
				session.UserId = response.Key;
			if (response.SessionKey != null)
				session.SessionKey = response.SessionKey;

			//ignore any further processing if this is a buffer cleanup run
			if (bufferCleanup)
			{
				currentBatch = null;
				bufferCleanup = false;
				return;
			}

			session.SetServerTime(response.Time);

			session.UserUpdater.UpdateFrom(response.UserProfileUpdates, response.MatchProfileUpdates);

			foreach (var reaction in response.Reactions)
			{
				var request = currentBatch.Actions.Find(x => x.Id == reaction.Id);
				if (!local.HandledBy(request))
				{
					var resp = request.CreateResponse(reaction.Detail);
					resp.Id = request.Id;
					// A non-silent failure offers a restart. The response is still queued for its
					// caller.
					if (!resp.Success() && !resp.SilentError)
						OnError(resp.Message, true);
					responseQueue.Enqueue(resp);
				}
			}

			TrackWorldChange(response);

			currentBatch = null;
		}

		private void TrackWorldChange(RequestBatchResponse response)
		{
			if (!string.IsNullOrEmpty(response.World))
			{
				UserSerializer.SaveWorldToCache(response.World);
				UserSerializer.SaveWorldVersion(response.Version);
				currentWorldVersion = response.Version;
				session.FireWorldUpdate(response.Version);
			}
		}

		private void OnError(string error, bool reset)
		{
			var translatedError = error;
			// Known error prefixes are replaced by localized text. Any other message is shown raw.
			if (translatedError.StartsWith("JSON/")) translatedError = Root.Instance.Text.GetText("STR_SERVER_INTERNAL_ERROR");
			else if (translatedError.StartsWith("Invalid/")) translatedError = Root.instance.Text.GetText("STR_WARNING_USER_CHANGED");

			if (reset)
			{
				// After a reset, the dropped batch is not resent on the next start.
				UserSerializer.ClearLastRequest();
				session.FireNetError(new NetError { Message = translatedError, Resume = Root.instance.Restart });
			}
			else
			{
				session.FireNetError(new NetError { Message = translatedError, Resume = Retry });
				errorCount++;
			}
		}

		private bool IsUploadQueueReady()
		{
			// At most one batch is in flight, and none while a resent batch is awaiting its reply.
			return !bufferCleanup && currentBatch == null && uploadQueue.Count >= UploadLimit;
		}

		private RequestBatch CollectUploadQueue()
		{
			requestId = requestOrderQueue.Select(x => x.Id).DefaultIfEmpty().Max();
			var batch = new RequestBatch
			{
				Key = session.UserId,
				SessionKey = session.SessionKey,
				RequestId = lastResponseId,
				Actions = delayedOrderQueue.Select(x => x.Request).Concat(uploadQueue.Select(x => x.Request)).ToList(),
				Version = currentWorldVersion
			};
			foreach (var order in delayedOrderQueue)
				waitingOrderQueue.Enqueue(order);
			foreach (var order in uploadQueue)
				if (!local.HandledBy(order.Request))
					waitingOrderQueue.Enqueue(order);

			uploadQueue.Clear();
			delayedOrderQueue.Clear();

			return batch;
		}

		private void SendBatch(RequestBatch batch, bool store)
		{
			currentBatch = batch;
			remote.SendRequestBatch(batch);
			if (store)
				UserSerializer.SaveLastRequest(batch);
		}

		private void RetrySend(int time)
		{
		}
		
		public void Retry()
		{
			// Resends the unchanged batch, including its RequestId.
			remote.SendRequestBatch(currentBatch);
		}
	}
}
