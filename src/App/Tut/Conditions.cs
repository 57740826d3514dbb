/*
 * Tutorial gate conditions, each answering IsFulfilled from the current user or game state. They
 * cover arena trophies, quest completion, league quest progress and whether shop freebies are
 * available. The two shop checks treat an active timed lock with a matching EffectType as meaning
 * the free offer is taken or unavailable.
 */
using System;
using System.Linq;

using Lib.Ui.Evt;
using App.Usr.Data;
using App.Usr;
using App.Ui;
using App;

namespace App.Tut
{
	public class ArenaCondition : Condition
	{
		public ArenaCondition(IUser user)
		{
			this.user = user;
		}

		public override bool IsFulfilled()
		{
			int trophies = ArenaUtils.GetTrophies(App.Map.Arena.FIRST_ARENA);

			// Fulfilled only while the player has no trophies in the first arena.
			return trophies <= 0;
		}

		IUser user;
		string arenaQuestId;
	}

	public class QuestCompletedCondition : Condition
	{
		public QuestCompletedCondition(IUser user, string questId)
		{
			this.questId = questId;
			this.user = user;
		}

		public override bool IsFulfilled()
		{
			// Both checks must pass: the quest has to be in the progress list, and the data utils
			// must report it completed.
			if (user.QuestProgress.Progress.Find(x => x.Id.Equals(questId)) != null && user.Data.Utils.IsQuestCompleted(user, questId))
				return true;

			return false;
		}

		IUser user;
		string questId;
	}

	public class ShopFreeChestCondition : Condition
	{
		public ShopFreeChestCondition(IUser user)
		{
			this.user = user;
		}

		public override bool IsFulfilled()
		{
			var specialEvent = user.TimedLocks.Find(x => x.EffectType.Equals("FreeChest"));
			// Fulfilled when no "FreeChest" timed lock exists.
			if (specialEvent == null) {
				return true;
			}
			return false;
		}

		IUser user;
	}

	public class PortalEmpoweredCondition : Condition
	{
		public PortalEmpoweredCondition(int league)
		{
			this.league = league;
		}

		public override bool IsFulfilled()
		{
            // Fulfilled once every quest of the given league is finished.
            return global::Map.WorldMapUtils.LeagueQuestsFinished(league);
        }
            
		int league;
		string questId;
	}

	public class ShopFreeItemsCondition : Condition
	{
		public ShopFreeItemsCondition(IUser user)
		{
			this.user = user;
		}

		public override bool IsFulfilled()
		{
			bool free = false;

			// Special case - if we have FreeChest mission, we must check if chest is not purchased yet.
			int chestPurchasesNum = 99;
			// The free offer is the first one, as the shop shows it.
			var FreeChestOffer = Root.Instance.Session.User.Offers.CardOffers.FirstOrDefault();
			if (FreeChestOffer != null)
			{
				int index = Root.Instance.Session.User.Offers.CardOffers.FindIndex(x => x.PrototypeId.Equals(FreeChestOffer.PrototypeId));
				// The purchase count is read at the same index as the matched offer in CardOffers.
				chestPurchasesNum = Root.Instance.Session.User.Offers.CardOfferPurchases[index];
			}

			// Also we need to check for sales event
			var specialEvent = user.TimedLocks.Find(x => x.EffectType.Equals("FreeChest"));
			if (specialEvent == null)
			{
				var specialSCEvent = user.TimedLocks.Find(x => x.EffectType.Equals("FreeSCBundle"));
				if (specialSCEvent == null)
				{
					var specialHCEvent = user.TimedLocks.Find(x => x.EffectType.Equals("FreeHCBundle"));
					// Free only when none of the three timed locks exists and the first offer has
					// zero purchases. With no card offers the count stays at 99, so the result is
					// false.
					if (specialHCEvent == null && chestPurchasesNum == 0)
					{
						free = true;
					}
				}
			}

			return free;
		}

		IUser user;
	}
}
