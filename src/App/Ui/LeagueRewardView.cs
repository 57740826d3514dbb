/*
 * Passive view for a league reward panel: it parents the reward card, formats the counter and
 * trophy texts, and wires the fight button.
 */
using System;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
	public class LeagueRewardView : MonoBehaviour
	{
		[SerializeField] private Transform rewardCardContainer;
		[SerializeField] private Text rewardCardCounter;
		[SerializeField] private Text trophiesRequirement;
		[SerializeField] private CButton button;

		[SerializeField] private Image claim;

		public void SetRewardCard(CardController card)
		{
			ParentizeRewardCard(card);
		}

		public void SetCardCounter(string count)
		{
			// Appends "X" to the amount as given, so "3" shows as "3X".
			rewardCardCounter.text = String.Format("{0}X", count);
		}

		public void SetTrophiesRequired(int trophies)
		{
			trophiesRequirement.text = trophies.ToString();
		}

		public void SetFightButtonAction(Action action)
		{
			// Clears earlier listeners so only the most recent action runs on a click.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() =>
			{
				action();
			});
		}

		public void SetAsClaimed(bool claimed)
		{
			claim.enabled = claimed;
		}

		private void ParentizeRewardCard(CardController card)
		{
			card.transform.SetParent(rewardCardContainer);
			card.transform.localScale = Vector3.one;
			card.transform.localPosition = Vector3.zero;
		}
	}
}
