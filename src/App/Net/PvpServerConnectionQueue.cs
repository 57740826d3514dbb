/*
 * Buffers PvP events from socket threads and passes them to the handler given by SetConnection, at
 * most one per Update. Update calls the handler without a null check, so SetConnection must run
 * before any event arrives. When the component is destroyed, the action given to setDestroyHandler
 * is run.
 */
using System;
using System.Collections.Generic;
using PvpServer.Api;
using UnityEngine;

namespace App.Net
{
    /// <summary>
    /// Hands events from socket threads over to the Unity main thread. The Queue is used from both
    /// sides under a lock.
    /// </summary>
    class PvpServerConnectionQueue : MonoBehaviour
    {
        /// <summary>
        /// Callback set by SetConnection and called from Update without a null check.
        /// </summary>
        private Action<PvpServerEvent> handler;
        private readonly Queue<PvpServerEvent> actions;
        private Action onDestroy;

        public PvpServerConnectionQueue()
        {
            actions = new Queue<PvpServerEvent>();
        }

        public void SetConnection(Action<PvpServerEvent> handler)
        {
            this.handler = handler;
        }

        public void setDestroyHandler(Action onDestroy)
        {
            this.onDestroy = onDestroy;
        }

        public void AddEvent(PvpServerEvent pvpServerEvent)
        {
            lock (actions)
            {
                actions.Enqueue(pvpServerEvent);
            }
        }

        public void Update()
        {
            PvpServerEvent next;
            lock (actions)
            {
                // Only one event is dequeued per frame, so a burst of five events takes five
                // frames to deliver.
                if (actions.Count == 0)
                {
                    return;
                }
                next = actions.Dequeue();
            }
            // The handler runs outside the lock, so socket threads calling AddEvent are not
            // blocked while it works.
            handler(next);
        }

        public void OnDestroy()
        {
            if (onDestroy != null)
            {
                onDestroy();
            }
        }
    }
}
