// Stand-in for the game's server: the clans, kept in memory for all players, with their chats.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>The clan requests (create, find, join, leave, info, chat), as the client's App.Net.Api clan classes read the answers.</summary>
	public class Clans
	{
		class Clan
		{
			public string Key, Name, Country, Icon;
			public readonly List<Player> Members = new List<Player>();
			public readonly List<string> Leaders = new List<string>();
			public readonly JArray Chat = new JArray();
			public long LastUpdate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		readonly Dictionary<string, Clan> clans = new Dictionary<string, Clan>();

		/// <summary>The answer to a clan request, or null when the type is no clan request.</summary>
		public JObject Perform(Player player, string type, JObject action, HashSet<string> changed)
		{
			switch (type)
			{
				case "create_clan":
					var name = ((string)action["name"] ?? "").Trim();
					if (name.Length == 0) throw new InvalidOperationException("no clan name");
					var clan = new Clan { Key = Guid.NewGuid().ToString("N"), Name = name, Country = (string)action["country"], Icon = (string)action["icon"] };
					clans[clan.Key] = clan;
					Join(player, clan);
					clan.Leaders.Add(MemberKey(player));
					return new JObject();
				case "join_clan":
					Join(player, Find((string)action["key"]));
					return new JObject();
				case "leave_clan":
					Leave(player);
					return new JObject();
				case "find_clan":
					var query = (string)action["query"] ?? "";
					bool nonEmpty = (bool?)action["nonEmptyOnly"] ?? false;
					return new JObject
					{
						["clans"] = new JArray(clans.Values.Where(c => c.Name.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0 && (!nonEmpty || c.Members.Count > 0))
							.Select(c => new JObject { ["key"] = c.Key, ["name"] = c.Name, ["country"] = c.Country, ["icon"] = c.Icon, ["memberCount"] = c.Members.Count }))
					};
				case "get_clan_info":
					clan = Find((string)action["key"]);
					return new JObject
					{
						["clan"] = new JObject
						{
							["key"] = clan.Key, ["name"] = clan.Name, ["country"] = clan.Country, ["icon"] = clan.Icon,
							["members"] = new JArray(clan.Members.Select(InfoOf)),
							["elders"] = new JArray(),
							["leaders"] = new JArray(clan.Leaders),
						}
					};
				case "get_clan_chat":
					clan = ClanOf(player);
					return new JObject { ["lastUpdateTimestamp"] = clan.LastUpdate, ["messages"] = clan.Chat.DeepClone() };
				case "send_clan_chat_message":
					clan = ClanOf(player);
					clan.Chat.Add(new JObject
					{
						["senderMatchProfileKey"] = MemberKey(player),
						["created"] = DateTime.UtcNow.ToString("o"),
						["index"] = clan.Chat.Count,
						["type"] = "plain_text",
						["payload"] = new JObject { ["text"] = (string)action["text"] },
					});
					clan.LastUpdate = Math.Max(clan.LastUpdate + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
					return new JObject();
				default:
					return null;
			}
		}

		/// <summary>The chat's last update (the answer to the client's chat polling), 0 for no such clan.</summary>
		public long ChatUpdated(string clanKey)
		{
			Clan clan;
			return clans.TryGetValue(clanKey ?? "", out clan) ? clan.LastUpdate : 0;
		}

		Clan Find(string key)
		{
			Clan clan;
			if (!clans.TryGetValue(key ?? "", out clan)) throw new InvalidOperationException("no clan " + key);
			return clan;
		}

		Clan ClanOf(Player player) { return Find((string)player.Match["clanKey"]); }

		void Join(Player player, Clan clan)
		{
			Leave(player);
			clan.Members.Add(player);
			player.Match["clanKey"] = clan.Key;
		}

		void Leave(Player player)
		{
			Clan clan;
			if (!clans.TryGetValue((string)player.Match["clanKey"] ?? "", out clan)) return;
			clan.Members.Remove(player);
			clan.Leaders.Remove(MemberKey(player));
			player.Match["clanKey"] = null;
		}

		static string MemberKey(Player player) { return "mp-" + (string)player.Profile["info"]["id"]; }

		/// <summary>A member as UserUpdater.ReadUserInfo reads one (its id is the user's key, as the chat compares it with the session's).</summary>
		static JObject InfoOf(Player player)
		{
			var units = (JArray)player.Profile["units"]["all"];
			return new JObject
			{
				["key"] = MemberKey(player),
				["id"] = player.Key,
				["nick"] = (string)player.Profile["info"]["nick"] == "" ? player.Profile["info"]["id"] : player.Profile["info"]["nick"], // the name the game shows for the player: the account id till a name is chosen
				["level"] = player.Profile["info"]["level"],
				["highestMissionId"] = null,
				["trophies"] = player.Match["trophies"].DeepClone(),
				["leagueIndexes"] = player.Match["leagueIndexes"].DeepClone(),
				["visual"] = player.Profile["visual"].DeepClone(),
				["teamPower"] = player.Match["teamPower"],
				["team"] = new JArray(((JArray)player.Profile["units"]["teams"][0]).Select(s => new JObject
				{
					["level"] = units.FirstOrDefault(u => (string)u["typeId"] == (string)s["Id"])?["level"] ?? 1,
					["prototypeId"] = s["Id"],
					["equippedPerks"] = new JArray(),
				})),
			};
		}
	}
}
