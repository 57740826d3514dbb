// Stand-in for the game's server: one player's profile and the plain rules the stand-in applies to each request type.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>A user's profile on the stand-in: the client's profile sections (as App.Net.UserUpdater reads them) and its match profile.</summary>
	public class Player
	{
		public readonly string Key;
		public readonly string SessionKey = Guid.NewGuid().ToString("N");
		public readonly JObject Profile;
		public readonly JObject Match;
		/// <summary>The push tokens the client registered.</summary>
		public readonly List<string> DeviceTokens = new List<string>();

		readonly JObject data;

		public Player(string key, JObject newPlayer, JObject gameData)
		{
			Key = key;
			data = gameData;
			Profile = (JObject)newPlayer["userProfile"];
			Match = (JObject)newPlayer["matchProfile"];
			Profile["info"]["id"] = key.Substring(0, 8);
			Profile["property"]["staminaLastRefill"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		JObject Property { get { return (JObject)Profile["property"]; } }

		/// <summary>The player's row in an arena's leaderboard.</summary>
		public JObject Record(string arena)
		{
			return new JObject { ["id"] = Info["id"], ["nick"] = Info["nick"], ["level"] = Info["level"], ["trophies"] = Match["trophies"][arena ?? ""] ?? 0, ["visual"] = Profile["visual"].DeepClone() };
		}

		/// <summary>The player's public profile, with the units of the first team.</summary>
		public JObject PublicInfo()
		{
			var units = ((JArray)Profile["units"]["all"]).ToDictionary(u => (string)u["typeId"]);
			var team = ((JArray)Profile["units"]["teams"][0]).Select(s => units[(string)s["Id"]]);
			return new JObject
			{
				["key"] = Key, ["id"] = Info["id"], ["nick"] = Info["nick"], ["level"] = Info["level"],
				["trophies"] = Match["trophies"].DeepClone(), ["leagueIndexes"] = Match["leagueIndexes"].DeepClone(),
				["visual"] = Profile["visual"].DeepClone(), ["teamPower"] = Match["teamPower"],
				["team"] = new JArray(team.Select(u => new JObject { ["prototypeId"] = u["typeId"], ["level"] = u["level"], ["equippedPerks"] = u["perks"] ?? new JArray() })),
			};
		}
		JObject Info { get { return (JObject)Profile["info"]; } }

		/// <summary>Applies one action; adds the names of the profile sections it changed; returns the reaction's detail.</summary>
		public JObject Perform(string type, JObject action, HashSet<string> changed)
		{
			switch (type)
			{
				case "user_info":
				case "refresh":
					foreach (var p in Profile.Properties()) changed.Add(p.Name);
					return new JObject();
				case "get_experiments":
					return new JObject { ["experiments"] = new JObject(((JArray)action["experiments"] ?? new JArray()).Select(e => new JProperty((string)e, false))) };
				case "register_for_notifications":
					DeviceTokens.Add((string)action["deviceToken"]);
					return new JObject();
				case "update_profile":
					return UpdateProfile(action, changed);
				case "buy_coins":
					return BuyCoins(action, changed);
				case "start_mission":
					return StartMission(action, changed);
				case "inbox":
					return DeleteInbox(action, changed);
				default:
					return new JObject();
			}
		}

		void Pay(int soft, int hard)
		{
			if ((int)Property["soft"] < soft || (int)Property["hard"] < hard) throw new InvalidOperationException("not enough currency");
			Property["soft"] = (int)Property["soft"] - soft;
			Property["hard"] = (int)Property["hard"] - hard;
		}

		JObject UpdateProfile(JObject action, HashSet<string> changed)
		{
			var nick = (string)action["userNick"];
			var detail = new JObject();
			if (nick != null)
			{
				bool ok = nick.Trim().Length > 0;
				if (ok) Info["nick"] = nick;
				detail["userNick"] = ok ? "OK" : "REJECTED";
				changed.Add("info");
			}
			foreach (JObject item in (JArray)action["spriteOptions"] ?? new JArray())
				Profile["visual"]["sprites"][(string)item["id"]] = item["count"] ?? item["value"] ?? 0;
			changed.Add("visual");
			return detail;
		}

		/// <summary>A coins pack of the game data's store (StoreItems.Coins), bought with its HC price.</summary>
		JObject BuyCoins(JObject action, HashSet<string> changed)
		{
			int amount = (int)action["amount"];
			var pack = ((JArray)data["StoreItems"]["Coins"]).FirstOrDefault(p => (int)p["Amount"] == amount);
			if (pack == null) throw new InvalidOperationException("no coins pack of " + amount);
			Pay(0, (int)pack["HC"]);
			Property["soft"] = (int)Property["soft"] + amount;
			changed.Add("property");
			return new JObject();
		}

		/// <summary>Removes the inbox messages (an object of messages by id, as the client reads it) that the client deletes.</summary>
		JObject DeleteInbox(JObject action, HashSet<string> changed)
		{
			var ids = ((JArray)action["deleteIds"] ?? new JArray()).Select(i => (int)i).ToList();
			foreach (var m in Profile["inbox"]["messages"].Children<JProperty>().Where(m => ids.Contains((int)m.Value["inboxId"])).ToList()) m.Remove();
			changed.Add("inbox");
			return new JObject();
		}

		/// <summary>Takes the mission's stamina (game data) and records the mission and the team that plays it.</summary>
		JObject StartMission(JObject action, HashSet<string> changed)
		{
			var missionId = (string)action["levelId"];
			var mission = data["Missions"][missionId];
			if (mission == null) throw new InvalidOperationException("no mission " + missionId);
			int stamina = (int)Property["stamina"], cost = (int)mission["Stamina"];
			if (stamina < cost) throw new InvalidOperationException("not enough stamina");
			Property["stamina"] = stamina - cost;
			var team = (JArray)Profile["units"]["teams"][(int?)action["teamIndex"] ?? 0];
			Profile["currentMission"] = new JObject
			{
				["missionId"] = missionId,
				["friendId"] = action["friendId"],
				["unitIds"] = new JArray(team.Select(s => s["Id"])),
			};
			changed.Add("property");
			changed.Add("currentMission");
			return new JObject();
		}
	}
}
