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
			Profile["offers"]["cardOfferRefreshTimestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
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
				case "buy_shop_chest":
					return BuyShopChest(action, changed);
				case "buy_cards_offer":
					return BuyCardsOffer(action, changed);
				case "purchase":
					return Purchase(action, changed);
				case "claim_free_gems":
					return ClaimFreeGems(action, changed);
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

		/// <summary>
		/// A chest of the game data's store (StoreItems[shopId]): the free chest (Globals.FreeChestId) once per
		/// "FreeChest" lock of 4 hours, any other for its price. It holds the chest's Amount cards, one of each
		/// unit of the game data in turn.
		/// </summary>
		JObject BuyShopChest(JObject action, HashSet<string> changed)
		{
			var chestId = (string)action["chestId"];
			var item = ((JArray)data["StoreItems"][(string)action["shopId"]] ?? new JArray()).FirstOrDefault(i => (string)i["Value"] == chestId);
			var chest = data["Chests"][chestId];
			if (item == null || chest == null) throw new InvalidOperationException("no chest " + chestId);
			if (chestId == (string)data["Globals"]["FreeChestId"])
			{
				if (HasTimed("timedLocks", "FreeChest")) throw new InvalidOperationException("free chest not ready");
				AddTimed("timedLocks", "FreeChest", TimeSpan.FromHours(4));
				changed.Add("info");
			}
			else Pay((int?)item["SC"] ?? 0, (int?)item["HC"] ?? 0);
			var drops = new JObject();
			var unitIds = ((JObject)data["Minions"]).Properties().Select(p => p.Name).ToList();
			for (int i = 0; i < (int)chest["Amount"]; i++)
			{
				var id = unitIds[i % unitIds.Count];
				drops[id] = ((int?)drops[id] ?? 0) + 1;
			}
			var all = (JArray)Profile["units"]["all"];
			foreach (var drop in drops.Properties())
			{
				var card = all.FirstOrDefault(c => (string)c["typeId"] == drop.Name);
				if (card == null) all.Add(new JObject { ["typeId"] = drop.Name, ["count"] = (int)drop.Value, ["level"] = 1, ["perks"] = new JArray() });
				else card["count"] = (int)card["count"] + (int)drop.Value;
			}
			changed.Add("units");
			changed.Add("property");
			return new JObject { ["contentList"] = new JArray(new JObject { ["SC"] = 0, ["HC"] = 0, ["Units"] = drops }) };
		}

		JToken Package(string platform, Func<JToken, bool> which)
		{
			var package = ((JArray)data["StorePackages"][platform] ?? new JArray()).FirstOrDefault(which);
			if (package == null) throw new InvalidOperationException("no package");
			return package;
		}

		void AddTimed(string section, string type, TimeSpan length)
		{
			var now = DateTime.UtcNow;
			((JArray)Info[section]).Add(new JObject { ["effectType"] = type, ["startedAt"] = now.ToString("o"), ["lastsUntil"] = now.Add(length).ToString("o"), ["counter"] = 1 });
		}

		bool HasTimed(string section, string type) { return ((JArray)Info[section]).Any(l => (string)l["effectType"] == type && DateTime.Parse((string)l["lastsUntil"]).ToUniversalTime() > DateTime.UtcNow); }

		/// <summary>
		/// A paid store purchase (the store's purchase data names the product, a package of StorePackages):
		/// its gems and bonus; a "monthly" package also starts the 30 day "monthly" effect.
		/// </summary>
		JObject Purchase(JObject action, HashSet<string> changed)
		{
			var productId = (string)JObject.Parse((string)action["purchaseData"])["productId"];
			var package = Package("Android", p => (string)p["ID"] == productId);
			int gems = (int)package["BonusGems"] + ((string)package["Type"] == "monthly" ? 0 : (int)package["GemAmount"]);
			if ((string)package["Type"] == "monthly") { AddTimed("timedEffects", "monthly", TimeSpan.FromDays(30)); changed.Add("info"); }
			Property["hard"] = (int)Property["hard"] + gems;
			changed.Add("property");
			return new JObject { ["reward"] = new JObject { ["SC"] = 0, ["HC"] = gems, ["Units"] = new JObject() } };
		}

		/// <summary>
		/// The free gems package once per "FreeHCBundle" lock of a day, or, while the "monthly" effect lasts, its
		/// daily gems once per "monthlyPickedUp" lock of a day.
		/// </summary>
		JObject ClaimFreeGems(JObject action, HashSet<string> changed)
		{
			var monthly = (string)action["packageType"] == "monthly";
			var lockType = monthly ? "monthlyPickedUp" : "FreeHCBundle";
			if (HasTimed("timedLocks", lockType) || monthly && !HasTimed("timedEffects", "monthly")) throw new InvalidOperationException("nothing to claim");
			var package = Package((string)action["platform"], p => (string)p["Type"] == (monthly ? "monthly" : "free"));
			AddTimed("timedLocks", lockType, TimeSpan.FromDays(1));
			Property["hard"] = (int)Property["hard"] + (int)package["GemAmount"];
			changed.Add("info");
			changed.Add("property");
			return new JObject();
		}

		/// <summary>
		/// One card of the day's offer in a slot: slot 0 free for its first card; each card costs its base price
		/// times the cards of that slot bought before plus one.
		/// </summary>
		JObject BuyCardsOffer(JObject action, HashSet<string> changed)
		{
			int slot = (int)action["slotId"];
			var offers = (JArray)Profile["offers"]["cardOffers"];
			var bought = (JArray)Profile["offers"]["cardOfferPurchases"];
			if (slot < 0 || slot >= offers.Count || (string)offers[slot]["prototypeId"] != (string)action["prototypeId"]) throw new InvalidOperationException("no offer in slot " + slot);
			int before = (int)bought[slot];
			if (slot != 0 || before > 0) Pay(((int?)offers[slot]["baseSC"] ?? 0) * (before + 1), ((int?)offers[slot]["baseHC"] ?? (int)offers[slot]["baseCost"]) * (before + 1));
			bought[slot] = before + 1;
			var id = (string)action["prototypeId"];
			var all = (JArray)Profile["units"]["all"];
			var card = all.FirstOrDefault(c => (string)c["typeId"] == id);
			if (card == null) all.Add(new JObject { ["typeId"] = id, ["count"] = 1, ["level"] = 1, ["perks"] = new JArray() });
			else card["count"] = (int)card["count"] + 1;
			changed.Add("offers");
			changed.Add("units");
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
	}
}
