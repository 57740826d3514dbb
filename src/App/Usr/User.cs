/*
 * Exposes the user's profile through read-only properties and applies local changes to it, raising
 * UserEvents so listeners can react. Most getters read straight through to Profile, so Profile
 * must be set before they are used. The full constructor sets Profile, builds the stamina
 * replenisher from the profile's stamina and the data set's recharge time, and seeds a Random.
 * CanPay checks a Cost against currencies, stamina and items, and Pay then takes it away; AddXp
 * steps levels using Data.UserLevels.
 */
using System;
using System.Linq;
using App.Db;
using App.Usr.Data;
using System.Collections.Generic;
using App.Net;
using static App.Map.Def;

namespace App.Usr
{
	public class User : IEditableUser, IUser
	{
		private const int MaxUnitsInTeam = 5;

		private System.Random random = null;

		/// <summary>
		/// Leaves every property null; random is created only by the other constructor, so
		/// RandomInt and RandomFloat depend on that one.
		/// </summary>
		public User()
		{
		}

		public User(UserProfile profile, IData data, NetActions actions, IScheduler updateService)
		{
			Profile = profile;
			Data = data;
			Actions = actions;
			Stamina = new TimedCurrencyReplenish(profile.Stamina, data.Globals.StaminaRechargeTime, updateService);

			// Setup events..
			Events = new UserEvents();

			random = new System.Random();
		}

		public INetActions Actions
		{
			get;
			private set;
		}

		public IData Data
		{
			get;
			set;
		}

		public string Id
		{
			get
			{
				return Profile.Id;
			}
		}

		public string Name
		{
			get
			{
				return Profile.Name;
			}
		}

		public CustomizationConfig Customization
		{
			get
			{
				return Profile.Customization;
			}
		}

		public IUserEvents Events
		{
			get;
			set;
		}

		public int SoftCurrency
		{
			get
			{
				return Profile.SoftCurrency;
			}
		}

		public int HardCurrency
		{
			get
			{
				return Profile.HardCurrency;
			}
		}

		public int Tickets
		{
			get
			{
				int count = 0;

				// With no Ticket entry, count stays 0.
				Profile.Items.TryGetValue("Ticket", out count);

				return count;
			}
		}

		public int Level
		{
			get
			{
				return Profile.Level;
			}
		}

		public int CurrentXp
		{
			get
			{
				return Profile.CurrentXp;
			}
		}

		public int XpToNextLevel
		{
			get
			{
				// Levels start at 1 and UserLevels at index 0, so level 3 reads entry 2; Level
				// must be between 1 and the table's count.
				return Data.UserLevels[Profile.Level - 1].XPNeeded;
			}
		}

		public Dictionary<string, int> Trophies
		{
			get
			{
				return Profile.Trophies;
			}
		}

		public Dictionary<string, int> LeagueIndexes
		{
			get
			{
				return Profile.LeagueIndexes;
			}
		}

		public string ClanKey
		{
			get
			{
				return Profile.ClanKey;
			}
		}

		public TimedCurrencyReplenish Stamina
		{
			get;
			private set;
		}

		public List<TimedUserEffect> TimedEffects
		{
			get
			{
				return Profile.TimedEffects;
			}
		}

		public List<TimedUserEffect> TimedLocks
		{
			get
			{
				return Profile.TimedLocks;
			}

		}

		public UserProfile Profile
		{
			get;
			set;
		}

		public UserInfo CurrentPvpTarget
		{
			get
			{
				return Profile.CurrentPvpTarget;
			}
		}

		public UserInbox Inbox
		{
			get
			{
				return Profile.Inbox;
			}
		}

		public QuestProgress QuestProgress
		{
			get
			{
				return Profile.QuestProgress;
			}
		}

		public Progress Progress
		{
			get
			{
				return Profile.Progress;
			}
		}

		public Offers Offers
		{
			get
			{
				return Profile.Offers;
			}
		}

		public List<ChestSlot> ChestSlots
		{
			get
			{
				return Profile.ChestSlots;
			}
		}

		public List<string> UnlockedSummonerGear
		{
			get
			{
				return Profile.UnlockedSummonerGear;
			}
		}

		public Reward DoublableReward
		{
			get
			{
				return Profile.DoublableReward;
			}
		}

		public bool CanPay(Cost cost)
		{
			// Each check applies only to a positive amount, so a zero or negative cost always
			// passes; Soft 50 against 40 owned fails.
			if (cost.Soft > 0 && cost.Soft > SoftCurrency)
			{
				return false;
			}

			if (cost.Hard > 0 && cost.Hard > HardCurrency)
			{
				return false;
			}

			if (cost.Stamina > 0 && cost.Stamina > Stamina.Currency.Value)
			{
				return false;
			}

			// An item the user does not own counts as 0, so any positive need for it fails.
			foreach (KeyValuePair<string, int> pair in cost.Items)
			{
				int count = 0;

				Profile.Items.TryGetValue(pair.Key, out count);

				if (pair.Value > count)
					return false;
			}

			return true;
		}

		public Lib.DbDictionary<string, CardInfo> Cards
		{
			get
			{
				return Profile.Cards.OwnedCards;
			}
		}

		public int TeamCount
		{
			get
			{
				return Profile.Cards.Teams.Count;
			}
		}

		public List<CardInfo> GetTeam(int index)
		{
			return Profile.Cards.GetAsTeam(index);
		}

		public CardTeams Teams
		{
			get
			{
				return Profile.Cards;
			}
		}

		public Dictionary<string, MissionParam> GetMapProgress()
		{
			var maps = new Dictionary<string, MissionParam>();

			// Tutorial missions are left out. A mission is Finished if completed, Unlocked if it
			// has no previous mission or that one is completed, and Locked otherwise.
			foreach (var mis in Data.Missions.Where(x => x.Value.EpisodeId != "Tutorial"))
			{
				var state = MissionState.Locked;

				if (Profile.Progress.CompletedMissions.ContainsKey(mis.Key))
					state = MissionState.Finished;
				else if (string.IsNullOrEmpty(mis.Value.PreviousMissionId) || Profile.Progress.CompletedMissions.ContainsKey(mis.Value.PreviousMissionId))
					state = MissionState.Unlocked;

				maps [mis.Key] = new MissionParam {
					State = state,
					Id = mis.Key,
					Path = MissionPath.Main,
					Type = mis.Value.MissionType,
				};
			}

			return maps;
		}

		public int GetFinishedMissionCount()
		{
			return Profile.Progress.CompletedMissions.Count;
		}

		public bool IsMissionFinished(string missionId)
		{
			return Profile.Progress.CompletedMissions.ContainsKey(missionId);
		}

		public bool HasHeroReadyToLevelUp()
		{
			// True as soon as any owned card has at least as many copies as it requires.
			foreach (var card in Cards)
				if (card.Value.Count >= card.Value.CopiesRequired)
					return true;

			return false;
		}

		public void ResetProgress()
		{
			UserSerializer.Clean();
		}

		public void AddItems(string itemId, int count)
		{
			int value;
			Profile.Items[itemId] = Profile.Items.TryGetValue(itemId, out value) ? value + count : count;
		}

		public bool AddCountToUnit(CardInfo unit, int count)
		{
			// Returns true for any count; the event fires with the unit's id after the change.
			unit.Count += count;
			Events.FireUnitUpdated(unit.Id);
			return true;
		}

		public void Pay(Cost cost, int time)
		{
			Profile.SoftCurrency -= cost.Soft;
			Profile.HardCurrency -= cost.Hard;

			// Currencies are clamped at zero, so paying more than is held leaves zero rather than
			// a negative balance.
			if (Profile.SoftCurrency < 0)
				Profile.SoftCurrency = 0;

			if (Profile.HardCurrency < 0)
				Profile.HardCurrency = 0;

			// Deplete stamina
			if (cost.Stamina > 0)
			{
				Stamina.Deplete(cost.Stamina, time);
			}

			// Remove items
			if (cost.Items != null)
			{
				foreach (KeyValuePair<string, int> pair in cost.Items)
				{
					// An entry is removed only when it lands exactly on zero; for example, paying
					// 2 of an item held twice removes it.
					Profile.Items[pair.Key] -= pair.Value;
					if (Profile.Items[pair.Key] == 0) Profile.Items.Remove(pair.Key);
				}
			}

			// Do currency event
			Events.FireCurrencyChanged();
		}

		/// <summary>
		/// Adds XP; each time it reaches the current level's need, that need is spent and the
		/// level rises, up to the last level of the table.
		/// </summary>
		public void AddXp(int xp)
		{
			Profile.CurrentXp += xp;
			// The loop stops at the table's last level, after which XP keeps adding up. Need is
			// read before Level++: at level 1 needing 100 with 90 XP, adding 30 gives 120, which
			// becomes 20 at level 2.
			while (Profile.Level < Data.UserLevels.Count && Profile.CurrentXp >= XpToNextLevel)
			{
				Profile.CurrentXp -= XpToNextLevel;
				Profile.Level++;
				Events.FireLeveledUp(Profile.Level);
			}
			Events.FireXpChanged(Profile.CurrentXp);
		}

		public int RandomInt(int range)
		{
			// Returns a value from 0 to range - 1.
			return random.Next(range);
		}

		public float RandomFloat()
		{
			return (float)random.NextDouble();
		}

		public void CurrencyChanged()
		{
			Events.FireCurrencyChanged();
		}

		public void VisualChanged()
		{
			Events.FireVisualChanged();
		}

		public QuestProgress.ProgressData GetQuestProgress(string questId)
		{
			// Returns the first entry with a matching Id, or the element type's default when none
			// matches.
			return QuestProgress.Progress.Find((QuestProgress.ProgressData data) =>
			{
				return data.Id == questId;
			});
		}
	}
}
