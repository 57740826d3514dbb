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
				case "finish_mission":
					return FinishMission(action, changed);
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

		/// <summary>Reads the battle's record: a win (the enemy's PlayerDeath) marks the mission completed and grants coins and XP by the mission's level, with the game data's level-ups (UserProgression); a loss grants nothing.</summary>
		JObject FinishMission(JObject action, HashSet<string> changed)
		{
			var missionId = (string)action["levelId"];
			var mission = data["Missions"][missionId];
			if (mission == null) throw new InvalidOperationException("no mission " + missionId);
			var death = ((JArray)action["record"]["events"]).FirstOrDefault(e => (string)e["eventType"] == "2" || (string)e["eventType"] == "PlayerDeath");
			if (death == null || ((string)death["side"] != "1" && (string)death["side"] != "Enemy")) return new JObject();
			var progress = (JObject)Profile["progress"];
			var records = (JArray)progress["records"];
			foreach (var r in records.Where(r => (string)r["missionId"] == missionId).ToList()) r.Remove();
			records.Add(new JObject { ["missionId"] = missionId, ["lastRun"] = DateTime.UtcNow.ToString("o") });
			progress["pveMissionsWon"] = (int)progress["pveMissionsWon"] + 1;
			int level = (int)mission["Level"], soft = 20 * level, xp = 25 * level;
			Property["soft"] = (int)Property["soft"] + soft;
			Info["xp"] = (int)Info["xp"] + xp;
			var levels = (JArray)data["UserProgression"];
			for (int l = (int)Info["level"]; l <= levels.Count && (int)Info["xp"] >= (int)levels[l - 1]["XPNeeded"]; l++)
			{
				Info["xp"] = (int)Info["xp"] - (int)levels[l - 1]["XPNeeded"];
				Info["level"] = l + 1;
				Property["soft"] = (int)Property["soft"] + (int)levels[l - 1]["SC"];
				Property["hard"] = (int)Property["hard"] + (int)levels[l - 1]["HC"];
			}
			changed.Add("progress");
			changed.Add("property");
			changed.Add("info");
			return new JObject { ["content"] = new JObject { ["SC"] = soft, ["HC"] = 0, ["Xp"] = xp, ["Units"] = new JObject() }, ["chestType"] = "wooden" };
		}
	}
}
