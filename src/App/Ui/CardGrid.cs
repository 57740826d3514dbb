/*
 * Collects card objects as children of this grid, keeps them hidden, and later reveals them one by
 * one. AddCard reparents a card and hides its first child, which holds its visuals. The ShowCards
 * coroutine walks the children in order, giving each an animator and revealing it at a fixed
 * interval. On destroy, every card's animator, plus-count label and card object are torn down.
 */
using System.Collections;
using UnityEngine;

namespace App.Ui
{
	public class CardGrid : MonoBehaviour
	{
		[SerializeField] private RuntimeAnimatorController animController;
		[SerializeField] private float ShowCardInterval = 0.05f;

		public bool CardsInGridShown { get; private set; }
		public bool CardsInGridShowingInProgress { get; private set; }

		public void AddCard(GameObject card)
		{
			ParentizeCard(card);
			ToggleCardVisibility(card, false);
		}

		/// <summary>
		/// Must be run as a coroutine. With the default 0.05s interval, ten cards take about half a
		/// second to appear, and CardsInGridShown turns true only after the last wait.
		/// </summary>
		public IEnumerator ShowCards()
		{
			CardsInGridShowingInProgress = true;
			for (int i = 0; i < transform.childCount; i++)
			{
				var cardTr = transform.GetChild(i);
				AddAnimator(cardTr.gameObject);
				ToggleCardVisibility(cardTr.gameObject, true);
				yield return new WaitForSeconds(ShowCardInterval);
			}
			CardsInGridShown = true;
			CardsInGridShowingInProgress = false;
		}

		private void ToggleCardVisibility(GameObject card, bool visible)
		{
			// The card's first child is its visual root: AddCard hides it, ShowCards shows it, and
			// the plus-count label lives under it.
			card.transform.GetChild(0).gameObject.SetActive(visible);
		}

		private void ParentizeCard(GameObject cardGo)
		{
			cardGo.transform.SetParent(transform);
			cardGo.transform.localScale = Vector3.one;
		}

		private void AddAnimator(GameObject cardGo)
		{
			var animator = cardGo.AddComponent<Animator>();
			animator.runtimeAnimatorController = animController;
		}

		private void ReleaseCards()
		{
			var cards = transform.GetComponentsInChildren<CardController>(true);
			foreach (var card in cards)
			{
				Destroy(card.GetComponent<Animator>());
				// Removes the label that CardReleaser.AddPlusText attaches under the card's first
				// child by name.
				Destroy(card.transform.GetChild(0).FindChild("PlusCount").gameObject);
				card.Destroy();
			}
		}

		private void OnDestroy()
		{
			ReleaseCards();
		}
	}
}
