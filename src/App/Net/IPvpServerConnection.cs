using System;
using PvpServer.Api;

namespace App.Net
{
    /// <summary>
    /// The PvP server connection as the battle and the ping use it: event handlers by type, and
    /// actions sent to the server.
    /// </summary>
    public interface IPvpServerConnection
    {
        bool IsConnected();
        void SetHandler(PvpServerEvent.EventType type, Action<PvpServerEvent> handler);
        void ClearHandler(PvpServerEvent.EventType type);
        void Perform(PvpServerAction action);
    }
}
