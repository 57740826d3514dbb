/*
 * Runs some request types in-process instead of over the network. Each registered type name maps
 * to a handler that edits the session's user directly. SendRequest calls the handler
 * synchronously, stamps the response and queues it. Update, which the constructor registers with
 * the scheduler, drains the queue and raises OnResponseReceived, so replies arrive when the
 * scheduler next runs Update rather than inside SendRequest. Callers check HandledBy first,
 * because an unregistered type makes the dictionary lookup throw.
 */
using System.Collections.Generic;
using System;
using App.Usr;
using Dbg;
using UnityEngine;

namespace App.Net
{
    public class LocalServer : IServerLayer
    {
        private readonly BaseLog log;
        /// <summary>
        /// Keyed by ActionRequest.Type; each handler receives the user, the request and the current
        /// UTC frame time.
        /// </summary>
        private readonly Dictionary<string, Func<IEditableUser, ActionRequest, int, ActionResponse>> methods;
        private readonly Session session;
        /// <summary>
        /// Responses wait here until Update delivers them in send order.
        /// </summary>
        private readonly Queue<ActionResponse> responses = new Queue<ActionResponse>();
        public event Action<ActionResponse> OnResponseReceived;

        public LocalServer(IScheduler scheduler, Session session)
        {
            scheduler.Add(Update);
            this.session = session;
            methods = new Dictionary<string, Func<IEditableUser, ActionRequest, int, ActionResponse>>();
            RegisterMethods();
            log = Logging.Get("default");
        }

        public bool HandledBy(ActionRequest request)
        {
            return methods.ContainsKey(request.Type);
        }

        public void SendRequest(ActionRequest request)
        {
            ActionResponse response;
            try
            {
                // The session user is cast to IEditableUser, so handlers can change it in place.
                response = methods[request.Type]((IEditableUser)session.User, request, SystemTime.UtcFrameTime);
                response.ResponseCode = ActionResponse.Ok;
            }
            catch (App.Net.InvalidRequestException e)
            {
                log.Error(e.ToString());
                log.Error(e.StackTrace);
                response = new InvalidResponse { Code = e.Code, Message = e.ToString() };
                response.ResponseCode = ActionResponse.InvalidError;
                // Both catch blocks log and rethrow, so a failing handler propagates to the caller
                // of SendRequest.
                throw;
            }
            catch (System.Exception e)
            {
                log.Error(e.ToString());
                log.Error(e.StackTrace);
                response = new InternalErrorResponse { Code = ServerConnection.ServerErrorCodes.INTERNAL_ERR, Message = e.ToString() };
                response.ResponseCode = ActionResponse.InternalError;
                throw;
            }

            // The response takes the request Id so subscribers can match it to the request that
            // produced it.
            response.Timestamp = SystemTime.UtcFrameTime;
            response.Id = request.Id;
            responses.Enqueue(response);
        }

        public void Update(int time)
        {
            // Loops until the queue is empty, so every response queued since the last tick is
            // raised in one call. If no one is subscribed, responses are dropped.
            while (responses.Count > 0)
            {
                var response = responses.Dequeue();
                if (OnResponseReceived != null)
                {
                    OnResponseReceived(response);
                }
            }
        }

        /// <summary>
        /// Adding a type name twice would make Dictionary.Add throw in the constructor.
        /// </summary>
        private void RegisterMethods()
        {
            methods.Add("apply_cheat", Server.Methods.ApplyCheatHandler.Process);
            methods.Add("level_up_unit", Server.Methods.LevelUpUnitHandler.Process);
            methods.Add("update_team", Server.Methods.UpdateTeamHandler.Process);
        }
    }
}
