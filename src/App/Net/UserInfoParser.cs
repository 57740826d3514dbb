/*
 * Converts UserInfo to and from its network JSON form. The field names match in both directions:
 * key, id, nick, level, trophies, leagueIndexes, visual, teamPower and team. The nick rule is a
 * round trip, because a name equal to the id is sent empty and an empty nick is read back as the
 * id. Customization has its own pair of methods for the "visual" object. Parsing casts most fields
 * directly, so a missing required field throws, while teamPower defaults to 0.
 */
using System.Collections.Generic;
using System.Linq;
using App.Db;
using App.Net.Api;
using App.Usr.Data;
using Newtonsoft.Json.Linq;
using Config = App.Usr.Data.CustomizationConfig;

namespace App.Net
{
    internal class UserInfoParser
    {
        public UserInfoParser()
        {
        }

        public static JObject SerializeUserInfo(Usr.Data.UserInfo userInfo)
        {
            if (userInfo == null)
                return null;

            var json = new JObject();
            json["key"] = userInfo.Key;
            json["id"] = userInfo.Id;
            // A name equal to the id is sent as an empty string; ParseUserInfo turns it back into
            // the id.
            json["nick"] = userInfo.Name != userInfo.Id ? userInfo.Name : string.Empty;
            json["level"] = userInfo.LastKnownLevel;

            json["trophies"] = new JObject();
            foreach (var trophyConfig in userInfo.LastKnownTrophies)
                json.Value<JObject>("trophies").Add(trophyConfig.Key, trophyConfig.Value);

            json["leagueIndexes"] = new JObject();
            foreach (var leagueConfig in userInfo.LeagueIndexes)
                json.Value<JObject>("leagueIndexes").Add(leagueConfig.Key, leagueConfig.Value);

            json["visual"] = SerializeCustomization(userInfo.Customization);
            json["teamPower"] = userInfo.TeamPower;

            json["team"] = new JArray();
            // Each unit becomes an object with prototypeId, level and an array of equipped perk
            // strings.
            foreach (var unit in userInfo.Units)
            {
                JObject unitJson = new JObject();
                unitJson.Add("prototypeId", unit.Id);
                unitJson.Add("level", unit.Level);
                unitJson.Add("equippedPerks", new JArray(unit.EquippedPerks));
                json.Value<JArray>("team").Add(unitJson);
            }

            return json;
        }

        public static Usr.Data.UserInfo ParseUserInfo(JToken data)
        {
            if (data == null)
                return null;

            var userInfo = new Usr.Data.UserInfo();
            userInfo.Key = (string)data["key"];
            userInfo.Id = (string)data["id"];
            // Example: nick "" and id "u42" give Name "u42".
            userInfo.Name = !string.IsNullOrEmpty((string)data["nick"]) ? (string)data["nick"] : (string)data["id"];
            // Casting a missing "level" token to int throws, so level is required.
            userInfo.LastKnownLevel = (int)data["level"];

            userInfo.LastKnownTrophies = new Dictionary<string, int>();
            // Each child of "trophies" is a JProperty, whose name becomes the key and whose value
            // is cast to int. A missing "trophies" field throws here.
            foreach (var trophyConfig in data["trophies"].ToList())
                userInfo.LastKnownTrophies.Add(((JProperty)trophyConfig).Name, (int)trophyConfig);

            userInfo.LeagueIndexes = new Dictionary<string, int>();
            foreach (var leagueConfig in data["leagueIndexes"].ToList())
                userInfo.LeagueIndexes.Add(((JProperty)leagueConfig).Name, (int)leagueConfig);

            userInfo.Customization = ParseCustomization(data["visual"]);
            // teamPower is the one optional numeric field and becomes 0 when absent.
            userInfo.TeamPower = (int)(data["teamPower"] ?? 0);

            userInfo.Units = new List<PublicUnit>();
            // "team" is required. Each entry needs "level", "prototypeId" and "equippedPerks".
            foreach (var unitJson in data["team"].ToList())
            {
                userInfo.Units.Add(new PublicUnit()
                {
                    Level = (int)unitJson["level"],
                    Id = (string)unitJson["prototypeId"],
                    EquippedPerks = unitJson["equippedPerks"].Select(x => (string)x).ToList()
                });
            }

            return userInfo;
        }

        /// <summary>
        /// data must not be null. ParseUserInfo passes data["visual"] through unchecked, so
        /// "visual" is required.
        /// </summary>
        public static Config ParseCustomization(JToken data)
        {
            var config = new Config();

            config.BodyId = (string)data["bodyTypeId"];
            // A missing or empty body type falls back to Globals.SummonerMale.
            if (string.IsNullOrEmpty(config.BodyId))
            {
                config.BodyId = Globals.SummonerMale;
            }

            var spriteOptionsJson = data["spriteOptions"];

            // Without "spriteOptions", SpriteOptions keeps whatever value Config gives it by
            // default.
            if (spriteOptionsJson != null)
            {
                config.SpriteOptions = spriteOptionsJson.ToDictionary(key => ((JProperty)key).Name, key => (int)key);
            }
            
            config.ProfilePhotoUrl = (string)data["profilePhotoUrl"];

            return config;
        }

        /// <summary>
        /// Mirror of ParseCustomization, writing bodyTypeId, spriteOptions as name-to-int pairs,
        /// and profilePhotoUrl.
        /// </summary>
        public static JObject SerializeCustomization(Config customization)
        {
            var json = new JObject();

            json["bodyTypeId"] = customization.BodyId;
            json["spriteOptions"] = new JObject();
            foreach (var optionConfig in customization.SpriteOptions)
                json.Value<JObject>("spriteOptions").Add(optionConfig.Key, optionConfig.Value);

            json["profilePhotoUrl"] = customization.ProfilePhotoUrl;

            return json;
        }
    }
}
