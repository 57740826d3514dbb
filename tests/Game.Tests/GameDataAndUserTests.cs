/*
 * Checks game data loading and the user model built from server-shaped JSON. LoadData writes or
 * deletes the cached world file and then builds the data through JSONDataFactory, so each fact
 * controls whether the cache is read. NewUser boots a session, builds its profile, applies a
 * reply's property, info and units objects through UserUpdater, and only then builds the User,
 * which is the order the user code needs. The rest tests paying, XP levels and DBUtils' table
 * lookups on that user or on loaded data.
 */
using System.Collections.Generic;
using System.IO;
using App;
using App.Db;
using App.Net;
using App.Usr;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game data loads from Resources/Data/gamedb; a new user is built and takes a server reply's profile updates; the user's own rules (User, DBUtils).</summary>
	public class GameDataAndUserTests
	{
		static IData LoadData(string cachedWorld)
		{
			var cache = Path.Combine(Application.persistentDataPath, "currentdb.json");
			// A null argument removes the cached world so the data comes from Resources; any other
			// text becomes the cache the factory reads.
			if (cachedWorld == null) File.Delete(cache); else File.WriteAllText(cache, cachedWorld);
			return new JSONDataFactory { Id = DBUtils.GetId() }.Create();
		}

		static User NewUser(string property, string info = "{level: 1, xp: 0, nick: 'Ann', id: 'u1'}", string units = "{all: [], teams: []}")
		{
			var session = GameRun.Boot().Session;
			// The profile must exist before UserUpdater can write the reply into it.
			session.UserProfile = new UserProfileFactory(session).Create();   // as UserProfileDownloader and UserFinalizer do
			session.UserUpdater = new UserUpdater(session);
			session.UserUpdater.UpdateFrom(new Dictionary<string, JObject> {
				{ "property", JObject.Parse(property) }, { "info", JObject.Parse(info) }, { "units", JObject.Parse(units) } },
				JObject.Parse("{trophies: {Arena1: 5}, leagueIndexes: {}, clanKey: null, teamPower: 10}"));
			return new UserFactory(session, new Scheduler()).Create();
		}

		[Fact]
		public void GameDataLoadsFromResources()
		{
			var data = LoadData(null);
			Assert.Equal(MissionTypes.Boss, data.Missions["ep01_main03"].MissionType);
			Assert.Equal("Archer", data.Missions["ep01_main02"].EnemyTeam.Units[1].UnitId);
			Assert.Equal(1000, data.UserLevels[0].Health);
			Assert.Equal("ep01_main03", data.MapLeagueRewards[0].LastMission);
		}

		[Fact]
		public void CachedWorldWithTildesForQuotesIsRepairedAndCached()
		{
			var world = File.ReadAllText(Path.Combine(Resources.Root, "Data", "gamedb.txt"));
			var data = LoadData(world.Replace('"', '~'));
			Assert.Equal(((JObject)JObject.Parse(world)["Minions"]).Count, data.Units.Count);
			Assert.Equal(world, UserSerializer.ReadCachedWorld());
		}

		[Fact]
		public void NewUserTakesTheServerReplysProfileUpdates()
		{
			var user = NewUser("{staminaMax: 30, stamina: 12, staminaLastRefill: 0, hard: 7, soft: 250}", "{level: 2, xp: 40, nick: 'Ann', id: 'u1'}",
				"{all: [{typeId: 'Knight', count: 3, level: 1, perks: []}], teams: [[{Slot: 0, Id: 'Knight'}]]}");

			Assert.Equal(250, user.SoftCurrency);
			Assert.Equal(12, user.Stamina.Currency.Value);
			Assert.Equal(2, user.Level);
			Assert.Equal(3, user.Cards["Knight"].Count);
			Assert.Equal(5, user.Trophies["Arena1"]);
		}

		[Fact]
		public void PayingClampsCurrenciesAndUsesUpItems()
		{
			var user = NewUser("{staminaMax: 30, stamina: 30, staminaLastRefill: 0, hard: 7, soft: 250}");
			user.AddItems("Ticket", 2);

			// 300 coins is more than the 250 held, so CanPay refuses, yet Pay still goes through:
			// coins drop to 0 instead of going negative and the two tickets are used up, removing
			// the item key.
			var cost = new Cost { Soft = 300, Items = { { "Ticket", 2 } } };
			Assert.False(user.CanPay(cost));
			user.Pay(cost, 0);
			Assert.Equal(0, user.SoftCurrency);
			Assert.False(user.Profile.Items.ContainsKey("Ticket"));
			// The 7 gems were not touched by the payment.
			Assert.True(user.CanPay(new Cost { Hard = 7 }));
		}

		[Fact]
		public void GainingXpRaisesLevelsUpToTheTablesLast()
		{
			var user = NewUser("{staminaMax: 30, stamina: 30, staminaLastRefill: 0, hard: 0, soft: 0}", "{level: 2, xp: 40, nick: 'Ann', id: 'u1'}");

			// From level 2 with 40 XP, 200 more reaches level 3 with 120 left, so that step took
			// 120 of the 240.
			user.AddXp(200);
			Assert.Equal(3, user.Level);
			Assert.Equal(120, user.CurrentXp);
			user.AddXp(100000);
			// A huge gain stops at level 5, the last row of the level table.
			Assert.Equal(5, user.Level);
		}

		[Fact]
		public void LevelUpCostsStarsAndSpeedTextsFollowTheTables()
		{
			var data = (Data)LoadData(null);
			var utils = data.Utils;
			// The price and count lookups take a level and a rarity name, and the stars lookups
			// convert in both directions for Common.
			Assert.Equal(150, utils.GetLevelUpPrice(3, "Epic"));
			Assert.Equal(4, utils.GetLevelUpCount(2, "Rare"));
			Assert.Equal(3, utils.GetStarsFromLevel(3, "Common"));
			Assert.Equal(4, utils.GetLevelFromStars(4, "Common"));

			data.SpeedTextLabels["Movement"] = new List<SpeedTextLabel> {
				new SpeedTextLabel { Min = 0, Max = 1, Text = "STR_SLOW" }, new SpeedTextLabel { Min = 2, Max = 3, Text = "STR_FAST" } };
			Assert.Equal("STR_FAST", utils.GetUnitSpeedText("Movement", 2.5f));
			// 1.5 falls in the gap between the two ranges, so no label matches and the text is
			// empty.
			Assert.Equal(string.Empty, utils.GetUnitSpeedText("Movement", 1.5f));
			// Range has no labels at all, which also gives the empty text.
			Assert.Equal(string.Empty, utils.GetUnitSpeedText("Range", 1f));
		}
	}
}
