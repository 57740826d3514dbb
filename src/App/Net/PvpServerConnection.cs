/*
 * Keeps one WebSocket link to the PvP server and routes its traffic. Socket callbacks run off the
 * main thread, so they only enqueue PvpServerEvents into a PvpServerConnectionQueue component,
 * which passes them back to HandleEvent from its Update. HandleEvent looks up one handler per
 * event type in a dictionary. Connect rebuilds that dictionary with Connected and Error handlers,
 * and callers add others through SetHandler. Opening the socket starts a PvpServerConnectionPing.
 * Destroying the queue's GameObject calls Disconnect, which stops the ping and closes the socket.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PvpServer.Api;
using UnityEngine;
using WebSocketSharp;
using ErrorEventArgs = WebSocketSharp.ErrorEventArgs;

namespace App.Net
{
    public class PvpServerConnection : IPvpServerConnection
    {
        /// <summary>
        /// Queue component on a DontDestroyOnLoad object under Root; it is the only path by which
        /// events reach handlers.
        /// </summary>
        private readonly PvpServerConnectionQueue queue;
        private IWebSocket socket;

        /// <summary>
        /// Holds one handler per event type. Dictionary.Add throws on a duplicate, so a type must
        /// be cleared before it is set again.
        /// </summary>
        private Dictionary<PvpServerEvent.EventType, Action<PvpServerEvent>> handlers;

        private PvpServerConnectionPing ping;

        public PvpServerConnection()
        {
            GameObject go = new GameObject("PvpServerConnectionQueue");
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.transform.SetParent(Root.Instance.transform);

            queue = go.AddComponent<PvpServerConnectionQueue>();
            queue.SetConnection(HandleEvent);
            queue.setDestroyHandler(Disconnect);

            handlers = new Dictionary<PvpServerEvent.EventType, Action<PvpServerEvent>>();
        }

        public bool IsConnected()
        {
            return socket != null && socket.IsAlive;
        }

        public void Connect(string url, Action<PvpServerEvent> onConnect)
        {
            // Secure schemes map to "wss"; any other scheme is forced to "ws".
            UriBuilder builder = new UriBuilder(url);
            builder.Scheme = builder.Scheme == "wss" || builder.Scheme == Uri.UriSchemeHttps ? "wss" : "ws";

            Connect(new WebSocketWrapper(new WebSocket(builder.Uri.ToString())), onConnect);
        }

        public void Connect(IWebSocket newSocket, Action<PvpServerEvent> onConnect)
        {
            // When a socket is still alive, it is closed first and the new connection waits for
            // the Disconnected event. Add throws if a Disconnected handler is already registered.
            if (socket != null && socket.IsAlive)
            {
                socket.CloseAsync();
                handlers.Add(PvpServerEvent.EventType.Disconnected, e => Connect(newSocket, onConnect));
            }
            else
            {
                socket = newSocket;

                socket.OnOpen += OnOpen;
                socket.OnError += OnError;
                socket.OnMessage += OnMessage;
                socket.OnClose += OnClose;

                // A fresh dictionary drops every handler from the earlier connection, including
                // the deferred reconnect that led here.
                handlers = new Dictionary<PvpServerEvent.EventType, Action<PvpServerEvent>>();

                // Handlers registered right after ConnectAsync still receive Connected, because
                // dispatch happens later in the queue's Update rather than in the socket callback.
                socket.ConnectAsync();

                handlers.Add(PvpServerEvent.EventType.Connected, onConnect);
                // Server errors are shown in a message box, using the "message" string from the
                // event payload.
                handlers.Add(PvpServerEvent.EventType.Error, (e) => Ui.UiMessageBox.OpenMessage("PVP SERVER ERROR", e.Payload.Value<string>("message")));
            }
        }

        public void Disconnect()
        {
            // The ping is stopped and dropped before the socket closes, so it also releases its
            // Pinged handler.
            if (ping != null)
            {
                ping.Destroy();
                ping = null;
            }

            if (socket != null)
            {
                socket.CloseAsync();
            }
        }

        public void SetHandler(PvpServerEvent.EventType type, Action<PvpServerEvent> handler)
        {
            // Throws ArgumentException when a handler for this type already exists; call
            // ClearHandler first.
            handlers.Add(type, handler);
        }

        public void ClearHandler(PvpServerEvent.EventType type)
        {
            handlers.Remove(type);
        }

        public void Perform(PvpServerAction action)
        {
            // Sends the action as compact single-line JSON. Requires an earlier Connect, since
            // socket is used unchecked.
            socket.Send(action.Serialize().ToString(Newtonsoft.Json.Formatting.None));
        }

        private void HandleEvent(PvpServerEvent pvpServerEvent)
        {
            Action<PvpServerEvent> handler;
            // Events whose type has no registered handler are dropped without any effect.
            if (handlers.TryGetValue(pvpServerEvent.Type, out handler))
            {
                handler(pvpServerEvent);
            }
        }

        private void OnOpen(object sender, EventArgs e)
        {
            // Runs on the socket's thread. The ping is created before Connected is queued, and the
            // queue delivers Connected on the main thread.
            ping = new PvpServerConnectionPing(this);

            queue.AddEvent(new PvpServerEvent(PvpServerEvent.EventType.Connected, null));
        }

        private void OnError(object sender, ErrorEventArgs e)
        {
            
        }

        private void OnMessage(object sender, MessageEventArgs e)
        {
            // Any text frame is parsed as a JSON object. An unknown event name makes Deserialize
            // throw on the socket thread, and nothing is queued.
            queue.AddEvent(PvpServerEvent.Deserialize(JObject.Parse(e.Data)));
        }

        private void OnClose(object sender, CloseEventArgs e)
        {
            // The queued Disconnected event is what triggers a deferred reconnect that Connect
            // registered.
            queue.AddEvent(new PvpServerEvent(PvpServerEvent.EventType.Disconnected, null));
        }
    }
}
