/*
 * Turns a reward JSON object into an App.Db.Reward.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace App.Net
{
    public static class RewardParser
    {
        public static App.Db.Reward ParseReward(JToken reward)
        {
            // A missing reward yields a default Reward instead of failing.
            if (reward == null)
            {
                return new App.Db.Reward();
            }
            // "Xp" is optional and defaults to 0, while "SC" and "HC" are read directly. For
            // example, {"SC":10,"HC":2,"Units":{"x":3}} gives Soft 10, Hard 2, Experience 0 and
            // Units {x:3}.
            var result = new App.Db.Reward {
                Soft = (int)reward["SC"],
                Hard = (int)reward["HC"],
                Experience = (int)(reward["Xp"] ?? 0),
                Units = new Dictionary<string, int>()
            };
            // Each property of "Units" becomes a name-to-count entry.
            foreach (var unit in reward["Units"].ToList())
            {
                result.Units.Add(((JProperty)unit).Name, (int)unit);
            }
            return result;
        }
    }
}
