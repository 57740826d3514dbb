/*
 * Plays the reveal of a single chest reward card and fills its info panel, then can hand the card
 * on to a CardGrid. Release picks a path by reward type: CardData and ResourceData each build a
 * card, fill its face and the info texts, light the matching rarity effect, and add a plus-count
 * label. Placing the new card into the container is put off by one frame, while filling runs at
 * once. String events from the animation set Playing. PlaceCurrentCardToGrid moves the card held
 * in the container into the grid.
 */
using System;
using System.Collections;
using Lib.Ui;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
	public class CardReleaser : MonoBehaviour
	{
		public bool Playing { get; private set; }

		[SerializeField] private Animator animator;
		[SerializeField] private GameObject container;
		[SerializeField] private GameObject cardContainer;
		[SerializeField] private GameObject plusCountPrefab;
		[SerializeField] private CardGrid cardGrid;

		[SerializeField] private TextMeshProUGUI name;
		[SerializeField] private TextMeshProUGUI rarity;
		[SerializeField] private TextMeshProUGUI level;

		[SerializeField] private CardCounterBar counterBarUnits;
		[SerializeField] private ResourcesCounterBar counterBarResources;
		[SerializeField] private TextMeshProUGUI upgradeAvailableText;
		[SerializeField] private Image backSideCardRarityBg;

		[SerializeField] private AnimationHelpController animEventCallbacks;
		[SerializeField] private Transform rarityFXContainer;

		private void Awake()
		{
			// The subscription is made in Awake, so "start"/"finish" events reach
			// OnAnimationStringEvent whenever the animator fires them.
			animEventCallbacks.OnEventWithString += OnAnimationStringEvent;
		}

		public void SetVisible(bool visible, int delay)
		{
			StartCoroutine(SetVisibleCoroutine(visible, delay));
		}

		/// <summary>
		/// delay counts frames, not seconds. A delay of 1 yields once, so the change lands on the
		/// next frame. Zero or less applies it at once.
		/// </summary>
		private IEnumerator SetVisibleCoroutine(bool visible, int delay)
		{
			while (delay-- > 0)
				yield return 0;
			// A speed of 0 freezes the animator while the container is hidden.
			animator.speed = visible ? 1 : 0;
			container.SetActive(visible);
		}

		public void SpeedUp()
		{
			// Only a running animation is sped up, to triple speed, so a paused or hidden releaser
			// stays frozen.
			if (animator.speed > 0f)
			{
				animator.speed = 3;
			}
		}

		public void Release(ChestRewardData cardData)
		{
			// The visibility coroutine applies a frame later. Speed is set to 1 right away so the
			// trigger plays this frame.
			SetVisible(true, 1);
			InitCard(cardData);
			animator.speed = 1;
			animator.SetTrigger("release");
		}

		public void ToggleInfoPanelVisibility(bool visible)
		{
			name.enabled = visible;
			rarity.enabled = visible;
			level.enabled = visible;
			upgradeAvailableText.enabled = visible;
			counterBarUnits.gameObject.SetActive(visible);
			counterBarResources.gameObject.SetActive(visible);
		}

		public void PlaceCurrentCardToGrid()
		{
			var card = GetCurrentCard();
			// Once moved, the card is no longer a child of cardContainer. Every rarity effect is
			// then switched off unless its name contains "none".
			if (card != null)
			{
				cardGrid.AddCard(card.gameObject);
				InitRarityFXContainer("none");
			}
		}

		/// <summary>
		/// Reward types other than these two are ignored, and no card is built.
		/// </summary>
		private void InitCard(ChestRewardData data)
		{
			if (data is CardData)
			{
				LoadCardFromData(data as CardData);
			}
			else if (data is ResourceData)
			{
				LoadResourceFromData(data as ResourceData);
			}
		}

		private void AddPlusText(CardController card, String text)
		{
			// Each label is named "PlusCount" because CardGrid finds and destroys it by that name.
			var plusCountObj = Instantiate (plusCountPrefab);
			plusCountObj.name = "PlusCount";
			plusCountObj.transform.SetParent(card.transform.GetChild(0).transform);
			plusCountObj.transform.SetAsLastSibling();
			plusCountObj.transform.localPosition = new Vector3(-7.9f, -56.8f, 0);
			plusCountObj.transform.localScale = Vector3.one;
			plusCountObj.GetComponent<TextMeshProUGUI>().text = text;
		}

		private void LoadCardFromData(CardData data)
		{
			var prefab = BaseCardContentLoader.LoadCardPrefab();
			var cardGo = BaseCardContentLoader.CreateCard(prefab);
			StartCoroutine(PlaceCardToCardContainerCoroutine(cardGo.gameObject));
			FillInfoPanel(data);
			FillCard(cardGo, data);
			InitRarityFXContainer(data.Rarity);
			// Unit cards show "x" plus the count, for example "x3". Resource cards use "+", for
			// example "+50".
			AddPlusText(cardGo, "x" + data.CardsCountObtained);
		}

		private void LoadResourceFromData(ResourceData data)
		{
			var cardGo = BaseCardContentLoader.CreateCard(BaseCardContentLoader.LoadCardPrefab());
			StartCoroutine(PlaceCardToCardContainerCoroutine(cardGo.gameObject));
			FillInfoPanel(data);
			FillCard(cardGo, data);
			InitRarityFXContainer("undefined");
			AddPlusText(cardGo, "+" + data.CardsCountObtained);
		}

		private IEnumerator PlaceCardToCardContainerCoroutine(GameObject cardGo)
		{
			// The card is reparented after one frame, while filling, the rarity effect and the
			// label run in the same frame it is created.
			yield return 0;
			PlaceCardToCardContainer(cardGo);
		}

		private void FillCard(CardController card, CardData data)
		{
			BaseCardContentLoader.FillCard(Root.Instance.Session.Data.Units[data.CardId], card, false);
			card.ShowCardCounter(false);
			card.View.ShowLevel(false);
			card.View.ShowEnergyEgg(false);
			card.View.CardButton.enabled = false;
			card.View.ShowNewRibon(data.New);
			card.SetDraggable(false);
			// The card's back face takes the colour of the rarity's visual definition.
			backSideCardRarityBg.color = card.View.GetRarityVisualDef(data.Rarity).Color;
		}

		private void FillCard(CardController card, ResourceData data)
		{
			BaseCardContentLoader.FillCard(card, data.Name, data.CardsCountObtained);
			card.View.CardButton.enabled = false;
			// Resources have no rarity, so the resource name is used as the key for the back
			// colour.
			backSideCardRarityBg.color = card.View.GetRarityVisualDef(data.Name).Color;
		}

		private void FillInfoPanel(CardData data)
		{
			ToggleInfoPanelVisibility(true);
			rarity.text = TextUtils.GetUnitRarity(data.Rarity, Root.Instance.UiManager.Context);
			level.text = Root.Instance.Text.GetText("STR_LEVEL") + " " + data.Level;
			name.text = data.Name;
			counterBarResources.gameObject.SetActive(false);

			// Shown only when the card is not maxed and the cards already owned plus the ones just
			// obtained reach the level-up count. For example, 8 + 3 = 11 against 10 needed shows
			// the text.
			upgradeAvailableText.enabled = !(data.Maxed) && !((data.CurrentCardCount + data.CardsCountObtained) < data.CardsNeededForLevelUp);
			if (data.Maxed)
			{
				counterBarUnits.SetToMax();
			}
			else
			{
				// The bar starts from the current count, floored at 0, and the coroutine then
				// animates the obtained cards being added.
				counterBarUnits.SetValues(Math.Max(0,data.CurrentCardCount), data.CardsNeededForLevelUp);
				StartCoroutine(counterBarUnits.AddCoroutineAnim(1f, 0.5f, data.CurrentCardCount, data.CardsCountObtained));
			}
		}

		private void FillInfoPanel(ResourceData data)
		{
			// Only "coin", "gem" and "xp" get a text key. Any other name leaves the key empty.
			string rar = string.Empty;
			if (data.Name == "coin")
			{
				rar = "STR_COINS";
			}
			else if (data.Name == "gem")
			{
				rar = "STR_GEMS";
			}
			else if (data.Name == "xp")
			{
				rar = "STR_XP";
			}

			string txt = Root.Instance.Text.GetText(rar);

			ToggleInfoPanelVisibility(true);
			counterBarUnits.gameObject.SetActive(false);
			counterBarResources.SetValues(data.CurrentCount, data.Name);
			// XP has no rarity line. Other resources are labelled as a resource card.
			rarity.text = data.Name == "xp" ? string.Empty : Root.Instance.Text.GetText("STR_RESOURCE_CARD");
			level.text = Root.Instance.Text.GetText("STR_YOUR") + " " + txt;
			name.text = txt;
			upgradeAvailableText.enabled = false;
		}

		private void PlaceCardToCardContainer(GameObject card)
		{
			card.transform.SetParent(cardContainer.transform);
			card.transform.localPosition = Vector3.zero;
			card.transform.localScale = Vector3.one;
		}

		private void OnAnimationStringEvent(string argument)
		{
			if (argument.Equals("start"))
			{
				Playing = true;
				StartCoroutine(ChestRewardSfx.PlayCardRelease(0));
			}
			else if (argument.Equals("finish"))
			{
				Playing = false;
			}
		}

		private void InitRarityFXContainer(string rarity)
		{
			for (int i = 0; i < rarityFXContainer.childCount;i++)
			{
				var child = rarityFXContainer.GetChild(i);
				// Uses a case-sensitive substring match. "none" and "undefined" switch on only
				// children whose names contain those words.
				child.gameObject.SetActive(child.gameObject.name.Contains(rarity, StringComparison.Ordinal));
			}
		}

		private CardController GetCurrentCard()
		{
			CardController card = null;
			// The current card is the container's first child. It is null when the container is
			// empty.
			if (cardContainer.transform.childCount > 0)
			{
				card = cardContainer.transform.GetChild(0).GetComponent<CardController>();
			}
			return card;
		}

		private void ReleaseCurrentCard()
		{
			var card = GetCurrentCard();
			if (card != null)
			{
				card.Destroy();
			}
		}

		private void OnDestroy()
		{
			ReleaseCurrentCard();
		}
	}
}
