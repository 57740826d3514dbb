/*
 * Read-mostly view of a user's state: name and id, currencies, level and XP, trophies and leagues,
 * clan, timed effects and locks, cards and teams, the PvP target, inbox, quests, mission and map
 * progress, offers, chest slots and unlocked gear. Only the Events property has a setter; the rest
 * are getters, queries such as CanPay, GetTeam and IsMissionFinished, and ResetProgress.
 */
using System;
using System.Collections.Generic;
using App.Db;
using static App.Map.Def;
using App.Net;
using App.Usr.Data;
using Lib;
using Lib.ECS;

namespace App.Usr
{
	public interface IUser {
		string Name { get; }
		string Id { get; }

		INetActions Actions { get; }
		CustomizationConfig Customization { get; }

		/// <summary>
		/// Replacing Events swaps the whole notification object, so handlers added to the old
		/// object stay on it and must be subscribed again on the new one.
		/// </summary>
		IUserEvents Events { get; set;}
		IData Data { get; }

		#region currency

		int SoftCurrency { get; }
		int HardCurrency { get; }
		int Level { get; }
		int Tickets { get; }
		int CurrentXp { get; }
		int XpToNextLevel { get; }
		#endregion

		Dictionary<string, int> Trophies { get; }
		Dictionary<string, int> LeagueIndexes { get;}
		string ClanKey { get;}

		#region timed
		TimedCurrencyReplenish Stamina { get; }
		List<TimedUserEffect> TimedEffects { get; }
		List<TimedUserEffect> TimedLocks { get; }
		#endregion

		DbDictionary<string, CardInfo> Cards { get; }

		UserInfo CurrentPvpTarget { get; }

		UserInbox Inbox {get;}
		QuestProgress QuestProgress { get;}

		int TeamCount { get; }
		List<CardInfo> GetTeam (int index);

		CardTeams Teams { get; }

		int GetFinishedMissionCount ();
		bool IsMissionFinished (string missionId);
		bool HasHeroReadyToLevelUp ();
		Progress Progress {get;}

		Dictionary<string, MissionParam> GetMapProgress ();

		void ResetProgress ();
		bool CanPay (Cost cost);

		QuestProgress.ProgressData GetQuestProgress (string questId);

		Offers Offers {get;}

		List<ChestSlot> ChestSlots {get;}

		List<string> UnlockedSummonerGear {get;}

		/// <summary>
		/// The last reward the user may double by watching an ad; null when there is none.
		/// </summary>
		Reward DoublableReward {get;}
	}
}
