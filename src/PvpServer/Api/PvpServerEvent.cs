/*
 * Server-to-client PvP message made of an event type and an optional JSON payload, serialized as
 * {"event": name, "param": payload}. Deserialize maps the event name back to EventType.
 */
using Newtonsoft.Json.Linq;

namespace PvpServer.Api
{
    public class PvpServerEvent
    {
        public enum EventType
        {
            Connected,
            Disconnected,
            BattleUpdated,
            Error,
            UsedUnit,
            UsedEffect,
            Pinged,
            Taunt
        }

        public EventType Type;
        public JObject Payload;

        public PvpServerEvent(EventType type, JObject payload)
        {
            Type = type;
            Payload = payload;
        }

        public JObject Serialize()
        {
            return new JObject
            {
                {"event", Type.ToString()},
                {"param", Payload}
            };
        }

        public static PvpServerEvent Deserialize(JObject data)
        {
            // An unknown name makes Enum.Parse throw ArgumentException directly, since nothing
            // here catches it. A numeric string such as "99" parses but fails IsDefined and
            // becomes a PvpServerException.
            EventType type = (EventType)System.Enum.Parse(typeof(EventType), data.Value<string>("event"));
            if (!System.Enum.IsDefined(typeof(EventType), type))
            {
                throw new PvpServerException("Unknown event found: " + data.Value<string>("event"));
            }

            return new PvpServerEvent(type, data.Value<JObject>("param"));
        }
    }
}
