/*
 * Builds the payload for a properties update. The constructor keeps the properties, project token
 * and ids, and Execute returns a dictionary that names the update endpoint and holds these in its
 * data part.
 */
using System;
using System.Collections.Generic;using System.Text;

namespace Infinario.Commands
{
	/// <summary>
	/// Класс, описывающий действия обновления состояния аккаунта игрока инфинарио
	/// </summary>
    class UpdateCommand : Command
    {
        Dictionary<string, Object> properties;
        string projectToken;
        Dictionary<string, Object> ids;

        public UpdateCommand(Dictionary<string, Object> properties, string projectToken, Dictionary<string, Object> ids)
        {
            this.properties = properties;
            this.projectToken = projectToken;
            this.ids = ids;
        }

        public object Execute()
        {
            // Null properties become an empty dictionary, so the data part always has a properties
            // entry. The ids go under the key "ids", while the track payload uses "customer_ids".
            return new Dictionary<string, Object>()
            {
                {"name", Constants.ENDPOINT_UPDATE},
                {"data", new Dictionary<string, Object>()
                    {
                        {"ids", ids},                
                        {"project_id", projectToken},
                        {"properties", (properties != null ? properties : new Dictionary<string, Object>())}
                    }
                }
            };
            
        }
    }
}
