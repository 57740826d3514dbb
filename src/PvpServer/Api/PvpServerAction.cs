/*
 * Client-to-server PvP message made of an action type and an optional JSON payload. Serialize
 * writes {"action": name, "param": payload}. Deserialize reverses this and turns any unknown or
 * undefined action name into a PvpServerException.
 */
using Newtonsoft.Json.Linq;

namespace PvpServer.Api
{
    public class PvpServerAction
    {
        public enum ActionType
        {
            Ready,
            UseUnit,
            UseEffect,
            Ping,
            Taunt
        }

        public ActionType Type;
        public JObject Payload;

        /// <summary>
        /// Payload stays null here, so Serialize writes "param": null.
        /// </summary>
        public PvpServerAction(ActionType type)
        {
            Type = type;
        }

        public PvpServerAction(ActionType type, JObject payload)
        {
            Type = type;
            Payload = payload;
        }

        public JObject Serialize()
        {
            return new JObject
            {
                {"action", Type.ToString()},
                {"param", Payload}
            };
        }

        public static PvpServerAction Deserialize(JObject data)
        {
            try
            {
                // Enum.Parse matches case-sensitively and throws ArgumentException for an unknown
                // name; a missing name raises ArgumentNullException, which is also an
                // ArgumentException. Both end in the catch below.
                ActionType type = (ActionType)System.Enum.Parse(typeof(ActionType), data.Value<string>("action"));
                // A numeric string such as "42" parses without error but matches no member, so it
                // is rejected here.
                if (!System.Enum.IsDefined(typeof(ActionType), type))
                {
                    throw new PvpServerException("Unknown action found: " + data.Value<string>("action"));
                }

                // A missing "param" gives a null payload.
                return new PvpServerAction(type, data.Value<JObject>("param"));
            }
            catch (System.ArgumentException)
            {
                throw new PvpServerException("Unknown action found: " + data.Value<string>("action"));
            }
        }
    }
}
