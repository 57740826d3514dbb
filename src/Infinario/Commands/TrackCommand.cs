/*
 * Builds the payload for one tracked event. The constructor stores the event type, properties,
 * ids, project token and timestamp, and Execute nests them in a dictionary under the track
 * endpoint name. Execute sends nothing; it only returns the object for the caller to use.
 */
using System;
using System.Collections.Generic;

namespace Infinario.Commands
{
	/// <summary>
	/// Класс, описывающий действия трекинга игрока инфинариа
	/// </summary>
    class TrackCommand : Command
    {
        string eventType;
        Dictionary<string, Object> properties;
        double timestamp;
        Dictionary<string, Object> ids;
        string projectToken;

        public TrackCommand(string eventType, Dictionary<string, Object> properties, double timestamp, string projectToken, Dictionary<string, Object> ids)
        {
            this.eventType = eventType;
            this.properties = properties;
            // If Utils.IsDoubleDefined rejects the given value, the current timestamp is taken
            // here at construction, not later when Execute runs.
            this.timestamp = Utils.IsDoubleDefined(timestamp) ? timestamp : Utils.GetCurrentTimestamp();
            this.ids = ids;
            this.projectToken = projectToken;
        }

        public object Execute()
        {
            return new Dictionary<string, Object>()
            {
                {"name", Constants.ENDPOINT_TRACK},
                {"data", new Dictionary<string, Object>()
                    {
                        { "customer_ids", ids},
                        { "project_id", projectToken },
                        { "type", eventType },
                        { "properties", (properties != null ? properties : new Dictionary<string, Object>()) },
                        { "timestamp", timestamp }
                    }
                }
            };
        }
    }

}
