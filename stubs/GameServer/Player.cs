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
		/// <summary>What the player gives, with the account id (info.id), to recover this account on another device.</summary>
		public readonly string RecoveryToken = Guid.NewGuid().ToString("N").Substring(0, 8);
		public readonly JObject Profile;
		public readonly JObject Match;
		/// <summary>The push tokens the client registered.</summary>
		public readonly List<string> DeviceTokens = new List<string>();

		readonly JObject data;
		readonly HashSet<string> usedCodes = new HashSet<string>();

		/// <summary>The promo codes the stand-in knows and what each gives (made-up values).</summary>
		static readonly Dictionary<string, JObject> PromoCodes = new Dictionary<string, JObject> { ["WELCOME"] = new JObject { ["SC"] = 100, ["HC"] = 10 } };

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
				case "consume_promo_code":
					return ConsumePromoCode(action, changed);
				case "refill_stamina":
					Pay(0, (int)data["Globals"]["StaminaRefillCostHC"]);
					Property["stamina"] = Property["staminaMax"];
					Property["staminaLastRefill"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
					changed.Add("property");
					return new JObject();
				case "find_facebook_friends":
					// No account of the stand-in is ever linked to Facebook (its SDK is never logged in): 1 asks the client to log in.
					return new JObject { ["responseCode"] = 1 };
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

		/// <summary>A known promo code gives its currency once per player: Valid, then UsedUp; any other code is Invalid.</summary>
		JObject ConsumePromoCode(JObject action, HashSet<string> changed)
		{
			var code = ((string)action["code"] ?? "").Trim().ToUpperInvariant();
			JObject reward;
			if (!PromoCodes.TryGetValue(code, out reward)) return new JObject { ["Result"] = "Invalid" };
			if (!usedCodes.Add(code)) return new JObject { ["Result"] = "UsedUp" };
			Property["soft"] = (int)Property["soft"] + (int)reward["SC"];
			Property["hard"] = (int)Property["hard"] + (int)reward["HC"];
			changed.Add("property");
			var detail = (JObject)reward.DeepClone();
			detail["Result"] = "Valid";
			return detail;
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
