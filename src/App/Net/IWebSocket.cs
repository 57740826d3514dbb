/*
 * Wraps a WebSocketSharp socket behind asynchronous connect and close, text sending, a liveness
 * flag, and events for open, error, message and close.
 */
using System;
using WebSocketSharp;

namespace App.Net
{
    public interface IWebSocket
    {
        event EventHandler OnOpen;
        event EventHandler<ErrorEventArgs> OnError;
        event EventHandler<MessageEventArgs> OnMessage;
        event EventHandler<CloseEventArgs> OnClose;

        bool IsAlive { get; }

        void CloseAsync();
        void ConnectAsync();

        void Send(string data);
    }
}
