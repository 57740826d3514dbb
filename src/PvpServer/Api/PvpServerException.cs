/*
 * An exception type for the server that carries a message like any exception and can turn that
 * message into a JSON error event.
 */
using System;

namespace PvpServer.Api
{
    // ReSharper disable once InheritdocConsiderUsage
    public class PvpServerException : Exception
    {
        public PvpServerException()
        {
        }

        public PvpServerException(string message)
            : base(message)
        {
        }

        public PvpServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
        /// <summary>
        /// Builds {"event": "Error", "param": {"message": Message}}; only Message is written, so
        /// any inner exception or stack trace is left out.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject Serialize()
        {
            var json = new Newtonsoft.Json.Linq.JObject();
            json.Add("event", new Newtonsoft.Json.Linq.JValue("Error"));
            var param = new Newtonsoft.Json.Linq.JObject();
            param.Add("message", new Newtonsoft.Json.Linq.JValue(this.Message));
            json.Add("param", param);
            return json;
        }
    }
}
