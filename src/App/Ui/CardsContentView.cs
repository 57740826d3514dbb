/*
 * Gives the controller the inventory content and the team power text, places card views at a given
 * position, and animates two cards trading places. SwitchCards is a coroutine, so a MonoBehaviour
 * has to start it.
 */
using System.Collections;
using Lib.Ui;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace App.Ui {
	public class CardsContentView : MainFrameMiddleView {

		[SerializeField] private Transform InventoryScrollList;

		public Text TeamPowerTxt;

		public Transform Content {
			get { return InventoryScrollList; }
		}

		/// <summary>
		/// The ScrollRect sits two levels above the content; a vertical position of 1 is the top.
		/// </summary>
		public void SetInvetoryScrollToBeginning() {
			this.InventoryScrollList.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		}

		/// <summary>
		/// Index -1 keeps whatever position SetParent gives; other indices set the sibling index to
		/// match Inventory.
		/// </summary>
		public void AddCardToInventoryList(CardView view, int index = -1) {
			view.SetParent(InventoryScrollList);
			if (index != -1)
				view.transform.SetSiblingIndex(index);
		}

		/// <summary>
		/// Returns -1 when the view is not a child of the list.
		/// </summary>
		public int GetInventoryIndex(CardView view) {
			for (int i = 0; i < InventoryScrollList.childCount; i++) {
				if (InventoryScrollList.GetChild(i).GetComponent<CardView>() == view)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Over 0.3 s each card moves in a straight line to the other's start, with t equal to
		/// elapsed time over 0.3, capped at 1; at 0.15 s both are at the midpoint. onFinish runs
		/// while the cards are still on the front layer.
		/// </summary>
		public IEnumerator SwitchCards(CardController cardController1, CardController cardController2, Action onFinish) {
			float totalTime = 0.3f;
			float statTime = Time.time;

			Vector3 card1StartPos = cardController1.transform.position;
			Vector3 card2StartPos = cardController2.transform.position;
			Vector3 dir = cardController2.transform.position - cardController1.transform.position;

			cardController1.View.MoveToFrontLayer();
			cardController2.View.MoveToFrontLayer();

			while (true) {
				float t = Math.Min((Time.time - statTime) / totalTime, 1);

				cardController1.transform.position = card1StartPos + dir * t;
				cardController2.transform.position = card2StartPos - dir * t;

				if (t == 1) {
					break;
				}

				yield return 0;
			}

			if (onFinish != null)
				onFinish();

			cardController1.View.MoveToOriginalLayer();
			cardController2.View.MoveToOriginalLayer();
		}

	}
}
