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
		/// <summary>The experiments passed (the server's setting).</summary>
		public ISet<string> Experiments = new HashSet<string>();
		/// <summary>The push tokens the client registered.</summary>
		public readonly List<string> DeviceTokens = new List<string>();
		/// <summary>Every player of the stand-in (this one too): the leaderboard's cohort and the PvP candidates.</summary>
		public IEnumerable<Player> Everyone = new Player[0];
		/// <summary>The opponent last offered by get_pvp_candidate, and the PvP missions started (by id: arena and enemy) till they finish.</summary>
		JObject candidate;
		long lastPvpMissionId;
		readonly Dictionary<long, JObject> fights = new Dictionary<long, JObject>();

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
			Profile["offers"]["cardOfferRefreshTimestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		JObject Property { get { return (JObject)Profile["property"]; } }
		JObject Info { get { return (JObject)Profile["info"]; } }

		/// <summary>Applies one action; adds the names of the profile sections it changed; returns the reaction's detail.</summary>
		public JObject Perform(string type, JObject action, HashSet<string> changed)
		{
			switch (type)
			{
				case "user_info": // a session's start
					Profile["analyticsdata"]["lastSessionStartTimestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
					goto case "refresh";
				case "refresh":
					foreach (var p in Profile.Properties()) changed.Add(p.Name);
					return new JObject();
				case "get_experiments":
					return new JObject { ["experiments"] = new JObject(((JArray)action["experiments"] ?? new JArray()).Select(e => new JProperty((string)e, Experiments.Contains((string)e)))) };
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
				case "finish_mission":
					return FinishMission(action, changed);
				case "buy_shop_chest":
					return BuyShopChest(action, changed);
				case "buy_cards_offer":
					return BuyCardsOffer(action, changed);
				case "purchase":
					return Purchase(action, changed);
				case "claim_free_gems":
					return ClaimFreeGems(action, changed);
				case "get_leaderboard":
					return Leaderboard(action);
				case "get_pvp_candidate":
					return PvpCandidate(action, changed);
				case "start_pvp_mission":
					return StartPvpMission(action, changed);
				case "finish_pvp_mission":
					return FinishPvpMission(action, changed);
				case "claim_quest_reward":
					return ClaimQuestReward(action, changed);
				case "skip_quest_task":
					return SkipQuestTask(action, changed);
				case "consume_promo_code":
					return ConsumePromoCode(action, changed);
				case "refill_stamina":
					Pay(0, (int)data["Globals"]["StaminaRefillCostHC"]);
					Property["stamina"] = Property["staminaMax"];
					Property["staminaLastRefill"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
					changed.Add("property");
					return new JObject();
				case "level_up_unit":
					return LevelUpUnit(action, changed);
				case "update_team":
					Profile["units"]["teams"] = new JArray(((JArray)action["teams"]).Select(t => new JArray(t.Select(u => new JObject { ["Slot"] = u["slot"], ["Id"] = u["id"] }))));
					changed.Add("units");
					return new JObject();
				case "apply_cheat":
					return ApplyCheat(action, changed);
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

		/// <summary>A coins pack of the game data's store (StoreItems.Coins), bought with its HC price; a free one once per "FreeSCBundle" lock of a day.</summary>
		JObject BuyCoins(JObject action, HashSet<string> changed)
		{
			int amount = (int)action["amount"];
			var pack = ((JArray)data["StoreItems"]["Coins"]).FirstOrDefault(p => (int)p["Amount"] == amount);
			if (pack == null) throw new InvalidOperationException("no coins pack of " + amount);
			if ((int)pack["HC"] == 0)
			{
				if (HasTimed("timedLocks", "FreeSCBundle")) throw new InvalidOperationException("free coins not ready");
				AddTimed("timedLocks", "FreeSCBundle", TimeSpan.FromDays(1));
				changed.Add("info");
			}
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
			AddCards(drops, changed);
			changed.Add("property");
			return new JObject { ["contentList"] = new JArray(new JObject { ["SC"] = 0, ["HC"] = 0, ["Units"] = drops }) };
		}

		/// <summary>Adds the cards (type id: count) to the player's, a new one at level 1.</summary>
		void AddCards(JObject cards, HashSet<string> changed)
		{
			var all = (JArray)Profile["units"]["all"];
			foreach (var drop in cards.Properties())
			{
				var card = all.FirstOrDefault(c => (string)c["typeId"] == drop.Name);
				if (card == null) all.Add(new JObject { ["typeId"] = drop.Name, ["count"] = (int)drop.Value, ["level"] = 1, ["perks"] = new JArray() });
				else card["count"] = (int)card["count"] + (int)drop.Value;
			}
			changed.Add("units");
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

		/// <summary>Reads the battle's record: a win (the enemy's PlayerDeath) marks the mission completed and grants coins and XP by the mission's level, with the game data's level-ups (UserProgression: each new level's row grants its coins, gems and stamina, as the level-up window shows them), moves the wonMissionPVE quest tasks, and on the first win the mission's SpecialCardReward card (a card new to the player joins the first team while it has a free slot); a loss grants nothing. Either way the enemy's unit deaths count as minions defeated.</summary>
		JObject FinishMission(JObject action, HashSet<string> changed)
		{
			var missionId = (string)action["levelId"];
			var mission = data["Missions"][missionId];
			if (mission == null) throw new InvalidOperationException("no mission " + missionId);
			CountKills(action, changed);
			var death = ((JArray)action["record"]["events"]).FirstOrDefault(e => (string)e["eventType"] == "2" || (string)e["eventType"] == "PlayerDeath");
			if (death == null || ((string)death["side"] != "1" && (string)death["side"] != "Enemy")) return new JObject();
			var progress = (JObject)Profile["progress"];
			var records = (JArray)progress["records"];
			var cards = new JObject();
			var card = (string)mission["SpecialCardReward"];
			if (!string.IsNullOrEmpty(card) && !records.Any(r => (string)r["missionId"] == missionId))
			{
				cards[card] = 1;
				var all = (JArray)Profile["units"]["all"];
				var owned = all.FirstOrDefault(c => (string)c["typeId"] == card);
				var team = (JArray)Profile["units"]["teams"][0];
				if (owned != null) owned["count"] = (int)owned["count"] + 1;
				else
				{
					all.Add(new JObject { ["typeId"] = card, ["count"] = 1, ["level"] = 1, ["perks"] = new JArray() });
					var free = Enumerable.Range(0, 6).FirstOrDefault(i => !team.Any(t => (int)t["Slot"] == i), -1);
					if (free >= 0) team.Add(new JObject { ["Slot"] = free, ["Id"] = card });
				}
				changed.Add("units");
			}
			foreach (var r in records.Where(r => (string)r["missionId"] == missionId).ToList()) r.Remove();
			records.Add(new JObject { ["missionId"] = missionId, ["lastRun"] = DateTime.UtcNow.ToString("o") });
			progress["pveMissionsWon"] = (int)progress["pveMissionsWon"] + 1;
			MoveTasks("wonMissionPVE", missionId, changed);
			int level = (int)mission["Level"], soft = 20 * level, xp = 25 * level;
			Property["soft"] = (int)Property["soft"] + soft;
			AddXp(xp);
			changed.Add("progress");
			changed.Add("property");
			changed.Add("info");
			return new JObject { ["content"] = new JObject { ["SC"] = soft, ["HC"] = 0, ["Xp"] = xp, ["Units"] = cards }, ["chestType"] = "wooden" };
		}

		/// <summary>Adds the record's unit deaths on the enemy's side to the minions the player defeated.</summary>
		void CountKills(JObject action, HashSet<string> changed)
		{
			var events = (JArray)action["record"]?["events"] ?? new JArray();
			Profile["progress"]["minionsKilled"] = (int)Profile["progress"]["minionsKilled"] + events.Count(e => ((string)e["eventType"] == "1" || (string)e["eventType"] == "UnitDeath") && ((string)e["side"] == "1" || (string)e["side"] == "Enemy"));
			changed.Add("progress");
		}

		/// <summary>Moves the running quests' tasks of that type (whose Param, if any, is the given one) by one, up to the task's Count.</summary>
		void MoveTasks(string type, string param, HashSet<string> changed)
		{
			foreach (JObject running in (JArray)Profile["questprogress"]["progress"])
			{
				var tasks = (JArray)data["Quests"][(string)running["questId"]]?["Tasks"] ?? new JArray();
				for (int i = 0; i < tasks.Count; i++)
					if ((string)tasks[i]["Type"] == type && (string.IsNullOrEmpty((string)tasks[i]["Param"]) || (string)tasks[i]["Param"] == param))
						running["progress"][i] = Math.Min((int)running["progress"][i] + 1, (int)tasks[i]["Count"]);
			}
			changed.Add("questprogress");
		}

		/// <summary>The first team's power as the client's DBUtils.CalculateTeamPower reckons it: each card's power is its damage at its level (at most its rarity's MinionMaxLevel) against a Common level 1 card's, times 10; the team's is the root of their squares' sum, times the cards.</summary>
		public int TeamPower()
		{
			var stats = data["UnitStatsProgression"];
			var powers = ((JArray)Profile["units"]["teams"][0]).Select(s => ((JArray)Profile["units"]["all"]).First(u => (string)u["typeId"] == (string)s["Id"])).Select(u =>
			{
				var rarity = (string)data["Minions"][(string)u["typeId"]]["Rarity"];
				int level = Math.Min((int)u["level"], (int?)data["Globals"]["MinionMaxLevel" + rarity] ?? 25);
				return (int)((float)stats[rarity + "Damage"][level - 1] / (float)stats["CommonDamage"][0] * 10);
			}).ToList();
			return (int)(Math.Sqrt(powers.Sum(p => Math.Pow(p, 2))) * powers.Count);
		}

		/// <summary>Adds XP, with the game data's level-ups (UserProgression) and their coins and gems.</summary>
		void AddXp(int xp)
		{
			Info["xp"] = (int)Info["xp"] + xp;
			var levels = (JArray)data["UserProgression"];
			for (int l = (int)Info["level"]; l < levels.Count && (int)Info["xp"] >= (int)levels[l - 1]["XPNeeded"]; l++)
			{
				Info["xp"] = (int)Info["xp"] - (int)levels[l - 1]["XPNeeded"];
				Info["level"] = l + 1;
				Property["soft"] = (int)Property["soft"] + (int)levels[l]["SC"];
				Property["hard"] = (int)Property["hard"] + (int)levels[l]["HC"];
				Property["stamina"] = (int)Property["stamina"] + (int)levels[l]["StaminaReward"];
			}
		}

		/// <summary>As the client's LevelUpUnitHandler: the card's copies and coins for its level (UnitStatsProgression by its rarity) are spent, it goes up a level and the player gains that level's XP.</summary>
		JObject LevelUpUnit(JObject action, HashSet<string> changed)
		{
			var id = (string)action["unitId"];
			var card = ((JArray)Profile["units"]["all"]).FirstOrDefault(c => (string)c["typeId"] == id);
			if (card == null) throw new InvalidOperationException("no unit " + id);
			var stats = data["UnitStatsProgression"];
			var rarity = (string)data["Minions"][id]["Rarity"];
			int level = (int)card["level"];
			Pay((int)stats[rarity + "SC"][level - 1], 0);
			card["count"] = (int)card["count"] - (int)stats[rarity + "Copies"][level - 1];
			card["level"] = level + 1;
			AddXp((int)stats[rarity + "XP"][level - 1]);
			changed.Add("units");
			changed.Add("property");
			changed.Add("info");
			return new JObject();
		}

		/// <summary>The options' cheats: UnlockContent finishes every mission of the game data; with neither flag set, coins and gems (made-up amounts).</summary>
		JObject ApplyCheat(JObject action, HashSet<string> changed)
		{
			var records = (JArray)Profile["progress"]["records"];
			if ((bool)action["unlockContent"])
				foreach (var id in ((JObject)data["Missions"]).Properties().Select(m => m.Name).Where(id => !records.Any(r => (string)r["missionId"] == id)).ToList())
					records.Add(new JObject { ["missionId"] = id });
			else if (!(bool)action["unlockInbox"])
			{
				Property["soft"] = (int)Property["soft"] + 10000;
				Property["hard"] = (int)Property["hard"] + 1000;
			}
			changed.Add("progress");
			changed.Add("property");
			return new JObject();
		}

		int Trophies(string arena) { return (int?)Match["trophies"][arena] ?? 0; }

		/// <summary>The arena's cohort: every player of the stand-in with their trophies there.</summary>
		JObject Leaderboard(JObject action)
		{
			var arena = (string)action["arena"];
			return new JObject { ["records"] = new JArray(Everyone.Select(p => new JObject
			{
				["id"] = p.Info["id"], ["nick"] = p.Info["nick"], ["level"] = p.Info["level"],
				["trophies"] = p.Trophies(arena), ["visual"] = p.Profile["visual"].DeepClone(),
			})) };
		}

		/// <summary>The player as an opponent in the arena sees them (UserUpdater.ReadUserInfo's shape): one who has not played there is in its first league with no trophies.</summary>
		JObject PublicInfo(string arena)
		{
			var trophies = (JObject)Match["trophies"].DeepClone();
			var leagues = (JObject)Match["leagueIndexes"].DeepClone();
			if (trophies[arena] == null) trophies[arena] = 0;
			if (leagues[arena] == null) leagues[arena] = 0;
			return new JObject
			{
				["key"] = Key, ["id"] = Info["id"], ["nick"] = Info["nick"], ["level"] = Info["level"],
				["trophies"] = trophies, ["leagueIndexes"] = leagues,
				["teamPower"] = Match["teamPower"], ["visual"] = Profile["visual"].DeepClone(),
				["team"] = new JArray(((JArray)Profile["units"]["teams"][0]).Select(s => ((JArray)Profile["units"]["all"]).First(u => (string)u["typeId"] == (string)s["Id"]))
					.Select(u => new JObject { ["prototypeId"] = u["typeId"], ["level"] = u["level"], ["equippedPerks"] = u["perks"].DeepClone() })),
			};
		}

		/// <summary>With no other player on the stand-in: a bot with this player's team.</summary>
		JObject Bot(string arena)
		{
			var bot = PublicInfo(arena);
			bot["key"] = bot["id"] = "bot";
			bot["nick"] = "Bot";
			return bot;
		}

		/// <summary>Another player of the stand-in (or a bot) whose team the AI plays; a refresh offers the next one at the Replace cost (game data).</summary>
		JObject PvpCandidate(JObject action, HashSet<string> changed)
		{
			var arena = (string)action["arena"];
			bool refresh = (bool?)action["refresh"] == true;
			if (refresh)
			{
				var price = data["CumulativeCosts"]["Replace"][0];
				Pay((int)price["DirectSC"], (int)price["DirectHC"]);
				changed.Add("property");
			}
			var others = Everyone.Where(p => p != this).Select(p => p.PublicInfo(arena)).ToList();
			if (others.Count == 0) others.Add(Bot(arena));
			int last = candidate == null ? -1 : others.FindIndex(p => (string)p["key"] == (string)candidate["key"]);
			candidate = others[refresh ? (last + 1) % others.Count : Math.Max(last, 0)];
			return new JObject { ["candidate"] = candidate.DeepClone() };
		}

		/// <summary>Takes the PvP stamina (game data) for a fight against the offered candidate, or for a revenge or retry of a fight in the inbox, once, at its cost (game data); the first mission is the battle's template.</summary>
		JObject StartPvpMission(JObject action, HashSet<string> changed)
		{
			var enemyKey = (string)action["enemyKey"];
			if (enemyKey != null && (candidate == null || (string)candidate["key"] != enemyKey)) throw new InvalidOperationException("no such candidate");
			int stamina = (int)Property["stamina"], cost = (int)data["Globals"]["PVPBattleStaminaCost"];
			if (stamina < cost) throw new InvalidOperationException("not enough stamina");
			var enemy = candidate;
			if (enemyKey == null)
			{
				var message = Profile["inbox"]["messages"][(string)action["messageIndex"]];
				if (message == null || (int)message["actionsTaken"] > 0) throw new InvalidOperationException("no such fight to revenge or retry");
				var price = data["CumulativeCosts"][(bool)message["payload"]["attacker"] ? "Retry" : "Revenge"][0];
				Pay((int)price["DirectSC"], (int)price["DirectHC"]);
				message["actionsTaken"] = 1;
				enemy = (JObject)message["payload"]["enemy"];
				changed.Add("inbox");
			}
			Property["stamina"] = stamina - cost;
			changed.Add("property");
			var template = ((JObject)data["Missions"]).Properties().Where(m => (string)m.Value["Episode"] != "Tutorial").OrderBy(m => (int)m.Value["Order"]).First().Name;
			fights[++lastPvpMissionId] = new JObject { ["arena"] = action["arena"], ["enemy"] = enemy.DeepClone() };
			return new JObject { ["missionTemplate"] = template, ["pvpMissionId"] = lastPvpMissionId, ["seed"] = new Random().Next(1000000) };
		}

		/// <summary>
		/// Ends a started PvP mission: a win gains the league's TrophyReward, a loss loses half of it down to the start of
		/// the league (the opponent, if a player, the reverse); the player moves up to the league their trophies reach
		/// (game data) and never down, the arena's trophy quests count them, a win
		/// pays a silver chest's Amount in coins and counts among the PvP battles won, and both sides find the fight in their inbox.
		/// Reaching a new league starts its arena quests and grants its LeagueVictoryCard, LeagueVictoryCardAmount times, as the league reward.
		/// </summary>
		JObject FinishPvpMission(JObject action, HashSet<string> changed)
		{
			JObject fight;
			if (!fights.TryGetValue((long)action["pvpMissionId"], out fight)) throw new InvalidOperationException("no such PvP mission");
			fights.Remove((long)action["pvpMissionId"]);
			var arena = (string)fight["arena"];
			var enemy = (JObject)fight["enemy"];
			bool win = (bool)action["win"];
			CountKills(action, changed);
			if (win) Profile["progress"]["pvpMissionsWon"] = (int)Profile["progress"]["pvpMissionsWon"] + 1;
			int oldLeague = (int?)Match["leagueIndexes"][arena] ?? 0;
			int reward = (int)Leagues(arena)[oldLeague]["TrophyReward"];
			int change = AddTrophies(arena, win ? reward : -reward / 2);
			bool newLeague = (int)Match["leagueIndexes"][arena] > oldLeague;
			if (newLeague) AddLeagueQuests(arena, (int)Match["leagueIndexes"][arena]);
			foreach (JObject running in (JArray)Profile["questprogress"]["progress"])
			{
				var quest = data["Quests"][(string)running["questId"]];
				if (quest != null && (string)quest["QuestType"] == "Pvp_" + arena && (string)quest["Tasks"][0]["Type"] == "wonTrophies" && Trophies(arena) >= int.Parse((string)quest["Tasks"][0]["Param"]))
					running["progress"][0] = 1;
			}
			int coins = win ? ((JObject)data["Chests"]).Properties().Where(c => (string)c.Value["ChestType"] == "silver").Select(c => (int)c.Value["Amount"]).FirstOrDefault() : 0;
			Property["soft"] = (int)Property["soft"] + coins;
			PostFight(arena, change, true, enemy, (long)action["pvpMissionId"]);
			var defender = Everyone.FirstOrDefault(p => p.Key == (string)enemy["key"] && p != this);
			if (defender != null) defender.PostFight(arena, defender.AddTrophies(arena, -change), false, PublicInfo(arena), (long)action["pvpMissionId"]);
			changed.Add("property");
			changed.Add("questprogress");
			changed.Add("inbox");
			var leagueCards = new JObject();
			var league = Leagues(arena)[(int)Match["leagueIndexes"][arena]];
			if (newLeague && !string.IsNullOrEmpty((string)league["LeagueVictoryCard"]))
			{
				leagueCards[(string)league["LeagueVictoryCard"]] = int.Parse((string)league["LeagueVictoryCardAmount"]);
				AddCards(leagueCards, changed);
			}
			return new JObject
			{
				["content"] = new JObject { ["SC"] = coins, ["HC"] = 0, ["Units"] = new JObject() }, ["chestType"] = "silver",
				["trophies"] = change, ["newLeagueReached"] = newLeague, ["leagueReward"] = new JObject { ["SC"] = 0, ["HC"] = 0, ["Units"] = leagueCards },
			};
		}

		/// <summary>Starts the arena's quests of a league (QuestType Pvp_&lt;arena&gt;, an id naming League&lt;index+1&gt;, as the client reads them) that are neither running nor claimed.</summary>
		void AddLeagueQuests(string arena, int leagueIndex)
		{
			var progress = (JArray)Profile["questprogress"]["progress"];
			var claimed = (JArray)Profile["questprogress"]["claimed"];
			foreach (var quest in ((JObject)data["Quests"]).Properties())
				if ((string)quest.Value["QuestType"] == "Pvp_" + arena && quest.Name.Contains("League" + (leagueIndex + 1))
					&& !progress.Any(q => (string)q["questId"] == quest.Name) && !claimed.Any(q => (string)q == quest.Name))
					progress.Add(new JObject { ["questId"] = quest.Name, ["progress"] = new JArray(((JArray)quest.Value["Tasks"]).Select(task => 0)) });
		}

		List<JToken> Leagues(string arena) { return ((JArray)data["Leagues"]).Where(l => (string)l["Arena"] == arena).OrderBy(l => (int)l["Start"]).ToList(); }

		/// <summary>Adds trophies in the arena (never below the start of the player's league, which is kept once reached) and moves the player to the last league they reach; returns the change made.</summary>
		int AddTrophies(string arena, int change)
		{
			int before = Trophies(arena), after = Math.Max((int)Leagues(arena)[(int?)Match["leagueIndexes"][arena] ?? 0]["Start"], before + change);
			Match["trophies"][arena] = after;
			Match["leagueIndexes"][arena] = Math.Max(0, Leagues(arena).FindLastIndex(l => after >= (int)l["Start"]));
			return after - before;
		}

		/// <summary>An attacked message (the client's inbox type 4) in an inbox keyed by message id.</summary>
		void PostFight(string arena, int trophies, bool attacker, JObject enemy, long pvpMissionId)
		{
			var inbox = (JObject)Profile["inbox"];
			if (!(inbox["messages"] is JObject)) inbox["messages"] = new JObject();
			int id = (int)inbox["lastId"] + 1;
			inbox["lastId"] = id;
			var now = DateTime.UtcNow.ToString("o");
			inbox["messages"][id.ToString()] = new JObject
			{
				["inboxId"] = id, ["type"] = 4, ["created"] = now, ["actionsTaken"] = 0,
				["payload"] = new JObject
				{
					["enemy"] = enemy.DeepClone(), ["arena"] = arena, ["trophiesUpdate"] = trophies, ["attacker"] = attacker,
					["timeOfBattle"] = now, ["duration"] = 0, ["pvpMissionId"] = pvpMissionId,
				},
			};
		}

		/// <summary>Sets a running quest's task done for the task's SkipPrice in gems.</summary>
		JObject SkipQuestTask(JObject action, HashSet<string> changed)
		{
			var id = (string)action["questId"];
			var running = ((JArray)Profile["questprogress"]["progress"]).FirstOrDefault(q => (string)q["questId"] == id);
			if (running == null) throw new InvalidOperationException("no quest " + id);
			int index = (int)action["taskIndex"];
			var task = data["Quests"][id]["Tasks"][index];
			Pay(0, (int?)task["SkipPrice"] ?? 0);
			running["progress"][index] = task["Count"];
			changed.Add("questprogress");
			changed.Add("property");
			return new JObject();
		}

		/// <summary>A quest whose first task has progress is claimed once: its chest's Amount in coins.</summary>
		JObject ClaimQuestReward(JObject action, HashSet<string> changed)
		{
			var id = (string)action["questId"];
			var quests = (JObject)Profile["questprogress"];
			var running = ((JArray)quests["progress"]).FirstOrDefault(q => (string)q["questId"] == id);
			if (running == null || (int)running["progress"][0] < 1) throw new InvalidOperationException("quest not done");
			running.Remove();
			((JArray)quests["claimed"]).Add(id);
			int coins = (int)data["Chests"][(string)data["Quests"][id]["RewardChest"]]["Amount"];
			Property["soft"] = (int)Property["soft"] + coins;
			changed.Add("questprogress");
			changed.Add("property");
			return new JObject { ["content"] = new JObject { ["SC"] = coins, ["HC"] = 0, ["Units"] = new JObject() } };
		}
	}
}
