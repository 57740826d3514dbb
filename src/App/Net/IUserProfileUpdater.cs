/*
 * Updates a user profile from JSON objects keyed by string.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using App.Usr;

namespace App.Net
{
	public interface IUserProfileUpdater
	{
		void UpdateFrom (Dictionary<string, JObject> source);
	}
}
