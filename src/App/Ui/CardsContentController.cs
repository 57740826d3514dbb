/*
 * Runs the card screen, which has a fixed list of team slots and a scrollable inventory of cards,
 * and moves cards between them by drag and drop. Load attaches user-event and bookmark handlers
 * and starts the loader. AddCardToTeam and AddCardToInventory attach card handlers, and the Pop
 * methods clear them with NullifyActions, so a card must be popped before it is added to the other
 * side. Filter and sort changes reorder the Inventory list and then the view's children to match.
 * CheckForSave runs on any main frame button press and asks for a team update only when the slot
 * contents differ from the stored team at currentTeam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Net.Api;
using App.Usr.Data;
using App.Vis;
using Lib.Ui;
using Lib.Vis;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
	public class CardsContentController : MainFrameMiddleController {
		/// <summary>
		/// Raised after every add to or pop from a slot; Load subscribes OnPlayerTeamUpdate so the
		/// power text follows the slots.
		/// </summary>
		public Action OnPlayerTeamChanged;
		public List<SlotController> Slots;
		/// <summary>
		/// The order of this list is the display order: SortInventoryList copies it into sibling
		/// indices, and PopCardFromInventory returns a position in it.
		/// </summary>
		public List<CardController> Inventory;
		public BookmarkController SortInventoryBookmarks;
		public BookmarkController FilterInventoryBookmarsk;

		private CardsContentView view;
		private int currentTeam;
		private CardContentDemoLoader loader;

		public CardsContentController() {
		}

		/// <summary>
		/// Slots must already be assigned here, since every slot's drop component is routed to
		/// OnDrop.
		/// </summary>
		protected override void Awake() {
			this.view = this.View as CardsContentView;
			this.Inventory = new List<CardController>();

			this.Slots.ForEach(x => {
				x.GetComponent<DropComponent>().CustomDropAction += OnDrop;
			});

			// Drops onto the inventory area reach OnDrop through the content's parent; OnDrop
			// recognises the list by the target's name.
			this.view.Content.parent.GetComponent<DropComponent>().CustomDropAction += this.OnDrop;

		}

		/// <summary>
		/// OnPlayerTeamChanged is subscribed before the loader runs, so a team change raised while
		/// loading already reaches OnPlayerTeamUpdate.
		/// </summary>
		public override void Load() {
			OnPlayerTeamChanged += OnPlayerTeamUpdate;

			this.loader = new CardContentDemoLoader(this);
			this.loader.Load();

			this.FilterInventoryBookmarsk.BookmarkChanged += OnFilterChanged;
			// The filter handler is attached before the click on filter_All, so the initial All
			// selection is handled like a user click.
			this.FilterInventoryBookmarsk.OnBookmarkClick(this.FilterInventoryBookmarsk.Bookmarks.Find(x => x.Name == "filter_All"));
			// The level sort is activated before its handler is attached, which matches the
			// sort_level key used by filtering.
			this.SortInventoryBookmarks.SetOneBookMarkActive("sort_level");
			this.SortInventoryBookmarks.BookmarkChanged += OnSortBookmarkChanged;

			Root.Instance.Session.User.Events.OnUnitsAdded += this.OnUnitsAdded;
			Root.Instance.Session.User.Events.OnUnitUpdated += this.OnUnitUpdated;

			// Only z changes; x and y of both this transform and the main frame's keep their
			// values.
			var pos = this.gameObject.transform.localPosition;
			pos.z = 1;
			this.gameObject.transform.localPosition = pos;

			MainFrameController mainFrame = Root.Instance.UiManager.GetController<MainFrameController>();
			pos = mainFrame.transform.localPosition;
			pos.z = 1;
			mainFrame.transform.localPosition = pos;
		}

		public override void Refresh() {
			this.view.SetInvetoryScrollToBeginning();
		}

		/// <summary>
		/// With no slot given, the first free slot is used; if none is free, the card is left as it
		/// was and no event fires. Team cards drag without restriction and get no begin or end drag
		/// callbacks.
		/// </summary>
		public void AddCardToTeam(CardController cardController, SlotController slotController = null) {
			var freeSlot = (slotController == null) ? Slots.Find(x => x.IsFree) : slotController;
			if (freeSlot != null) {
				cardController.SetCardType(CardController.CardType.Team);
				freeSlot.AddCard(cardController);

				cardController.SelectAction += OnCardSelect;

				cardController.GetComponent<DragComponent>().UseDragRestriction = false;
				cardController.GetComponent<DragComponent>().DragAction = OnDrag;

				cardController.OnDetailChanged += OnCardDetailChanged;
				// A team card's level-up only refreshes the team power; inventory cards resort
				// through OnCardUpgrade instead.
				cardController.CardLeveledUp += card => {
					this.OnPlayerTeamUpdate();
				};

				if(OnPlayerTeamChanged != null)
					OnPlayerTeamChanged();
			}
		}

		/// <summary>
		/// Index -1 appends; any other index must lie in 0..Count for Insert and is mirrored as the
		/// view's sibling index. Cards that are not owned have dragging disabled, so they can be
		/// selected but never moved. With sort set, the list is refiltered and ordered by level,
		/// which overrides the given index.
		/// </summary>
		public void AddCardToInventory(CardController cardController, int index = -1, bool sort = false) {
			if (index == -1)
				this.Inventory.Add(cardController);
			else
				this.Inventory.Insert(index, cardController);

			this.view.AddCardToInventoryList(cardController.View, index);
			cardController.SetCardType(CardController.CardType.Inventory);

			cardController.SelectAction += OnCardSelect;
			if (cardController.Owned) {
				cardController.GetComponent<DragComponent>().BeginDragAction = OnDragStarted;
				cardController.GetComponent<DragComponent>().EndDragAction = OnDragFinished;
				cardController.GetComponent<DragComponent>().DragAction = OnDrag;
				cardController.GetComponent<DragComponent>().UseDragRestriction = true;
			} else
				cardController.GetComponent<DragComponent>().enabled = false;
			cardController.OnDetailChanged += OnCardDetailChanged;

			cardController.CardLeveledUp += this.OnCardUpgrade;

			if (sort) {
				FilterInventoryCards(GetActiveCardFilters(), "sort_level");
			}
		}

		/// <summary>
		/// Returns the cards in list order with views detached and handlers cleared; they are not
		/// destroyed, and the caller takes them over.
		/// </summary>
		public List<CardController> PopAllCardsFromInventory() {

			var temp = new List<CardController>(Inventory);
			this.Inventory.Clear();
			temp.ForEach(x => {
				x.View.SetParent(null);
				x.NullifyActions();
			});

			return temp;
		}

		/// <summary>
		/// Returns the card's former index, or -1 if it was absent, though the view is detached
		/// either way. OnDrop uses it to put a displaced team card in the dragged card's old place.
		/// </summary>
		public int PopCardFromInventory(CardController cardController) {
			int index = this.Inventory.FindIndex(x => x == cardController);
			this.Inventory.Remove(cardController);
			cardController.View.SetParent(null);
			cardController.NullifyActions();

			return index;
		}

		/// <summary>
		/// Precondition: the card sits in one of the slots, since the found slot is used without a
		/// null check.
		/// </summary>
		public SlotController PopCardFromTeam(CardController cardController) {
			var slotController = Slots.Find(x => x.Card == cardController);
			var card = slotController.PopCard();
			cardController.NullifyActions();

			if(OnPlayerTeamChanged != null)
				OnPlayerTeamChanged();

			return slotController;
		}

		/// <summary>
		/// Passing null deselects every slot, as OnDrop does when a drag ends.
		/// </summary>
		private void SelectSlot(SlotController slotController) {
			for (int i = 0; i < Slots.Count; i++) {
				if (Slots[i] == slotController)
					Slots[i].View.Select();
				else
					Slots[i].View.Deselect();
			}
		}

		/// <summary>
		/// Only owned cards open their detail, on the detail_info bookmark.
		/// </summary>
		public void OnCardSelect(CardController cardController) {
			if (cardController.Owned)
				cardController.ShowDetail("detail_info");
		}

		#region Drag&Drop

		public void OnDragStarted(DragComponent dragComp, UnityEngine.EventSystems.PointerEventData data) {
			dragComp.gameObject.SetAlpha(0.2f);
		}

		public void OnDragFinished(DragComponent dragComp, UnityEngine.EventSystems.PointerEventData data) {
			dragComp.gameObject.SetAlpha(1f);
		}

		/// <summary>
		/// Highlights the slot whose rect contains the pointer, tested with the scene canvas
		/// camera; leaving all slots keeps the last highlight until the drop.
		/// </summary>
		public void OnDrag(DragComponent dragComp, UnityEngine.EventSystems.PointerEventData data) {
			var draggedScrPos = data.position;
			var cam = Root.Instance.UiManager.Env.SceneCanvas.Camera;
			var slotController = Slots.Find(slot => RectTransformUtility.RectangleContainsScreenPoint(slot.transform as RectTransform, draggedScrPos, cam));
			if (slotController != null) {
				SelectSlot(slotController);
			}
		}

		/// <summary>
		/// One entry per slot in slot order, with null for an empty slot, so slot positions count
		/// in the comparison and the save.
		/// </summary>
		private List<CardInfo> GetUnitsFromSlots() {
			List<CardInfo> units = new List<CardInfo>();

			for (int i = 0; i < Slots.Count; i++) {
				units.Add(Slots[i].Card == null ? null : Slots[i].Card.Info);
			}

			return units;
		}

		#endregion

		/// <summary>
		/// The new team goes in a one-element outer list; the callback only hides the network
		/// loading indicator, whatever res holds.
		/// </summary>
		private void CheckForSave() {
			List<CardInfo> currentTeamUnits = GetUnitsFromSlots();

			if (!CardContentHelper.IsTeamEqual(Root.Instance.Session.User.GetTeam(this.currentTeam), currentTeamUnits)) {
				List<List<string>> teamIds = new List<List<string>>(1);
				teamIds.Add(CardContentHelper.GetUnitsId(currentTeamUnits));
				Root.Instance.Session.User.Actions.UpdateTeam(teamIds, res => {
					Root.Instance.UiManager.HideNetActionLoading();
				});
			}

		}

		public override void OnButtonPress(MainFrameButton button) {
			CheckForSave();
		}

		private void OnCardDetailChanged(CardController cardContoller, bool open) {
			// Scrolling is disabled while a card detail is open and re-enabled when it closes.
			this.view.Content.GetComponentInParent<ScrollRect>().enabled = !open;
		}

		#region Sort&Filter

		/// <summary>
		/// Only the first bookmark in the list is used as the sort key.
		/// </summary>
		private void OnSortBookmarkChanged(List<Bookmark> bookmarks, Bookmark clickedBookmark) {
			ResortInventoryCards(bookmarks[0].Name);
		}

		private List<string> GetActiveCardFilters()
		{
			// Maps active bookmarks named filter_ plus a class name back to class names, in
			// ClassesList order; filter_All adds nothing here.
			return PrototypeDefs.ClassesList().Where(x => this.FilterInventoryBookmarsk.ActiveBookmarks.Exists(b => b.Name == "filter_" + x)).ToList();
		}

		/// <summary>
		/// Clicking All selects every bookmark and filters by all classes. Otherwise, if the class
		/// selection covers every class, All is selected too. If not, All is deselected, and an
		/// empty bookmarks list makes the clicked one toggle again. The names are gathered before
		/// that toggle, so deselecting the last class runs no filtering.
		/// </summary>
		private void OnFilterChanged(List<Bookmark> bookmarks, Bookmark clickedBookmark) {
			List<string> activeFiltersNames = new List<string>();
			if(clickedBookmark.Name == "filter_All") {
				activeFiltersNames.AddRange(PrototypeDefs.ClassesList());
				this.FilterInventoryBookmarsk.Bookmarks.ForEach(x => {
					if (!x.Selected)
						this.FilterInventoryBookmarsk.ToggleBoomark(x.Name);
				});
			}
			else {
				activeFiltersNames.AddRange(GetActiveCardFilters());

				// With every class filter on, filter_All is selected too.
				bool isAllSelected = PrototypeDefs.ClassesList().ToList().TrueForAll(x => activeFiltersNames.Contains(x));
				if (isAllSelected) {
					activeFiltersNames.Add("All");
					this.FilterInventoryBookmarsk.Bookmarks.ForEach(x => {
						if (!x.Selected)
							this.FilterInventoryBookmarsk.ToggleBoomark(x.Name);
					});
				}
				else {
					if (bookmarks.Count == 0)
						this.FilterInventoryBookmarsk.ToggleBoomark(clickedBookmark.Name);
					if (this.FilterInventoryBookmarsk.Bookmarks.Find(x => x.Name == "filter_All").Selected)
						this.FilterInventoryBookmarsk.ToggleBoomark("filter_All");
				}
			}

			if(activeFiltersNames.Count > 0)
				FilterInventoryCards(activeFiltersNames, "sort_level");
		}

		/// <summary>
		/// An unknown sort key leaves the order unchanged.
		/// </summary>
		private void SortCardList(List<CardController> cards, string sortType) {
			if (sortType == "sort_faction")
				new CardSorter().Sort(cards, new CardSorter.FractionComparer());
			else if (sortType == "sort_class")
				new CardSorter().Sort(cards, new CardSorter.ClassComparer());
			else if (sortType == "sort_level")
				new CardSorter().Sort(cards, new CardSorter.LevelComparer());
		}

		/// <summary>
		/// The resort works on Inventory, not on cards; the only caller passes Inventory.
		/// </summary>
		private void FilterCardList(List<CardController> cards, List<string> filters, string sortType) {
			new CardFilter().Filter(cards, new CardFilter.ClassTypeFilter(filters));
			ResortInventoryCards(sortType);
		}

		/// <summary>
		/// Sibling indices follow list order; switching the content off and on makes the layout
		/// place the children again.
		/// </summary>
		private void SortInventoryList() {
			for (int i = 0; i < Inventory.Count; i++)
				Inventory[i].transform.SetSiblingIndex(i);

			// Reset item positions https://support.unity3d.com/hc/en-us/articles/206397156-UI-3-0-Vertical-and-Horizontal-layout-items-not-moving-to-correct-positions
			view.Content.gameObject.SetActive(false);
			view.Content.gameObject.SetActive(true);
		}

		private void FilterInventoryCards(List<string> filter, string sort)
		{
			FilterCardList(Inventory, filter, sort);
		}

		/// <summary>
		/// After every resort the scroll jumps back to the top.
		/// </summary>
		private void ResortInventoryCards(string sort) {
			SortCardList(Inventory, sort);
			SortInventoryList();
			this.view.SetInvetoryScrollToBeginning();
		}

		#endregion

		/// <summary>
		/// Destroys every card in the inventory and in the slots; user events are unsubscribed only
		/// when Root.IsQuitting is false.
		/// </summary>
		private void OnDestroy() {
			Inventory.ForEach(x => x.Destroy());
			Slots.Where(x => x.Card != null).Select(x => x.Card).ToList().ForEach(x => x.Destroy());
			if(!Root.IsQuitting) {
				Root.Instance.Session.User.Events.OnUnitsAdded -= this.OnUnitsAdded;
				Root.Instance.Session.User.Events.OnUnitUpdated -= this.OnUnitUpdated;
			}
		}

		/// <summary>
		/// Only cards outside every slot cause a refilter and a level sort.
		/// </summary>
		public void OnCardUpgrade(CardController card) {
			if (this.Slots.Find(x => x.Card != null && x.Card == card) == null) {
				FilterInventoryCards(GetActiveCardFilters(), "sort_level");
			}
		}

		public void OnPlayerTeamUpdate()
		{
			// The power counts only the infos of occupied slots.
			this.view.TeamPowerTxt.text = Root.Instance.Session.Data.Utils.CalculateTeamPower(Slots.Where(x => x.Card != null).Select(x => x.Card.Info).ToList()).ToString();
		}

		private void OnUnitsAdded(List<string> unitIds) {
			foreach (var unitId in unitIds) {
				var cardInfo = Root.Instance.Session.User.Profile.Cards.OwnedCards[unitId];
				CardController controller = null;

				// An existing card, first looked up in the slots and then in inventory, is
				// refilled in place; an unknown id, or one listed locked as not owned, gets a new
				// owned card in the sorted inventory.
				var slotController = Slots.Find(x => x.Card != null && x.Card.Name == unitId);
				if (slotController != null) {
					controller = slotController.Card;
				}
				if (controller == null) {
					controller = Inventory.Find(x => x.Name == unitId);
					// A card listed here as not owned is destroyed, so the id gets a new owned
					// card with dragging enabled.
					if (controller != null && !controller.Owned) {
						PopCardFromInventory(controller);
						controller.Destroy();
						controller = null;
					}
				}
				if (controller != null) {
					BaseCardContentLoader.FillCard(cardInfo, controller);
				}
				else {
					var newCardPrefab = BaseCardContentLoader.LoadCardPrefab();
					var newCard = BaseCardContentLoader.CreateCard(newCardPrefab);
					newCard.Owned = true;
					BaseCardContentLoader.FillCard(cardInfo, newCard);

					// With sort set, the new card takes its place by the active filters and level
					// order.
					AddCardToInventory(newCard, -1, true);
				}
			}
		}

		/// <summary>
		/// An update is handled like adding one id, so the card is refilled wherever it sits.
		/// </summary>
		private void OnUnitUpdated(string unitId) {
			OnUnitsAdded(new List<string> { unitId });
		}

		/// <summary>
		/// An inventory card on a free slot moves there; on a full slot the two swap, and the
		/// displaced card takes the dragged card's old inventory index before the resort. A team
		/// card on another slot moves or swaps. A team card on the list returns to inventory unless
		/// it is the only team card. Other cases change nothing; highlights are cleared and
		/// droppedGameObject is destroyed every time.
		/// </summary>
		public void OnDrop(DropComponent dropComp, GameObject droppedGameObject, DragComponent dragComp) {
			SelectSlot(null);

			// check for slot under the card
			var slot = dropComp.GetComponent<SlotController>();
			// The inventory drop target is recognised by its object name.
			var inList = dropComp.name == "Viewport";

			// check for inventory
			var pulledCard = dragComp.GetComponent<CardController>();
			if (pulledCard != null) {
				if (pulledCard.Type == CardController.CardType.Inventory && slot != null) {
					if (slot.IsFree) {
						var gg = this.PopCardFromInventory(pulledCard);
						this.AddCardToTeam(pulledCard, slot);
					}
					else {
						var index = this.PopCardFromInventory(pulledCard);
						var cardToInventory = slot.PopCard();
						this.AddCardToTeam(pulledCard, slot);
						this.AddCardToInventory(cardToInventory, index, true);
					}
				}
				// check for team
				else if (pulledCard.Type == CardController.CardType.Team && slot != null) {
					var currentSlot = Slots.Find(x => x.Card == pulledCard);
					var destSlot = slot;
					if (currentSlot != destSlot) {
						if (destSlot.IsFree) {
							this.PopCardFromTeam(pulledCard);
							this.AddCardToTeam(pulledCard, destSlot);
						}
						else {
							// Both cards are popped before either is added back, because each
							// needs a free slot and a pop clears its handlers.
							var cardToSwap = destSlot.Card;
							this.PopCardFromTeam(cardToSwap);
							this.PopCardFromTeam(pulledCard);
							this.AddCardToTeam(pulledCard, destSlot);
							this.AddCardToTeam(cardToSwap, currentSlot);
						}
					}
				}
				else if (pulledCard.Type == CardController.CardType.Team && inList) {
					// With two filled slots the card can go back; with one, the message shows, so
					// drag never empties the team.
					var cardAtTeamCount = Slots.FindAll(x => x.Card != null).Count;

					if (cardAtTeamCount > 1) {
						this.PopCardFromTeam(pulledCard);
						this.AddCardToInventory(pulledCard, -1, true);
					}
					else {
						UiMessageBox.OpenMessage(
							string.Empty,
							Context.TextManager.GetText("STR_TEAM_SIZE_RESTRICTION"),
							null);
					}
				}
			}

			GameObject.Destroy(droppedGameObject);
		}
	}
}
