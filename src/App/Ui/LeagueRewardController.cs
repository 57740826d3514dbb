/*
 * Shows one league's trophy threshold and, when the league defines a victory card, creates that
 * card and shows its amount and claimed state. Init and Reset destroy the previously created card
 * first, so calling Init again replaces the card instead of stacking another one.
 */
using Lib.Ui.Comp;
using System;
using UnityEngine;

namespace App.Ui
{
	public class LeagueRewardController : MonoBehaviour
	{
		[SerializeField] private LeagueRewardView view;

		private CardController rewardCard;

		public void Init(Db.LeagueDefinition leagueDef, bool alreadyClaimed)
		{
			DestroyRewardCard();
			view.SetTrophiesRequired(leagueDef.End);
			// Without a victory card, the counter and the claimed mark keep whatever they showed
			// before.
			if (string.IsNullOrEmpty(leagueDef.LeagueVictoryCard) == false)
			{
				rewardCard = NewArenaUtils.CreateRewardCard(leagueDef.LeagueVictoryCard);
				view.SetRewardCard(rewardCard);
				view.SetCardCounter(leagueDef.LeagueVictoryCardAmount);
				view.SetAsClaimed(alreadyClaimed);
			}
		}

		public void SetFightButtonAction(Action action)
		{
			view.SetFightButtonAction(action);
		}

		public void Reset()
		{
			DestroyRewardCard();
		}

		private void DestroyRewardCard()
		{
			if (rewardCard != null)
			{
				rewardCard.Destroy();
				rewardCard = null;
			}
		}
	}
}
