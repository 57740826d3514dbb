/*
 * Adapts a WebSocketSharp WebSocket to IWebSocket by forwarding each event subscription, each call
 * and IsAlive to the wrapped socket. Every member is an explicit interface implementation, so it
 * can be reached only through an IWebSocket reference. That interface is what
 * PvpServerConnection's second Connect overload takes.
 */
using System;
using WebSocketSharp;
using ErrorEventArgs = WebSocketSharp.ErrorEventArgs;

namespace App.Net
{
    public class WebSocketWrapper : IWebSocket
    {
        private readonly WebSocket socket;

        /// <summary>
        /// add and remove pass the delegate straight to the wrapped socket, so unsubscribing with
        /// the same delegate detaches it there.
        /// </summary>
        event EventHandler IWebSocket.OnOpen
        {
            add { socket.OnOpen += value; }
            remove { socket.OnOpen -= value; }
        }

        event EventHandler<ErrorEventArgs> IWebSocket.OnError
        {
            add { socket.OnError += value; }
            remove { socket.OnError -= value; }
        }

        event EventHandler<MessageEventArgs> IWebSocket.OnMessage
        {
            add { socket.OnMessage += value; }
            remove { socket.OnMessage -= value; }
        }

        event EventHandler<CloseEventArgs> IWebSocket.OnClose
        {
            add { socket.OnClose += value; }
            remove { socket.OnClose -= value; }
        }

        public WebSocketWrapper(WebSocket socket)
        {
            this.socket = socket;
        }

        void IWebSocket.CloseAsync()
        {
            socket.CloseAsync();
        }

        void IWebSocket.ConnectAsync()
        {
            socket.ConnectAsync();
        }

        void IWebSocket.Send(string data)
        {
            socket.Send(data);
        }

        bool IWebSocket.IsAlive
        {
            get { return socket.IsAlive; }
        }
    }
}
