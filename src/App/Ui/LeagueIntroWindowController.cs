/*
 * Shows the league intro screen. Init sets the league name and white-out tint from a Param, builds
 * one display-only card for each unlock of the user's map league, parents the cards into the view,
 * and starts a coroutine. That coroutine waits before showing the tap hint, then closes the window
 * on the next primary mouse button press. The controller owns the created cards and destroys them
 * in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using System.Collections;
using System.Collections.Generic;
using System;
using App.Db;

namespace App.Ui
{
  public class LeagueIntroWindowController : WindowController
  {
    public class Param
    {
      public string LeagueName;
      public bool OpenedFromChest;
    }

		[SerializeField] private float timeToTapAppears;

		private LeagueIntroWindowView introView;
		private bool started;
		private bool finished;
    private List<CardController> unlockedCards;

    public override void Init(object param)
    {
      introView = View as LeagueIntroWindowView;

		// A Param is required: any other value makes data null and the next line throws.
		LeagueIntroWindowController.Param data = param as LeagueIntroWindowController.Param;
		introView.SetLeagueName(data.LeagueName);
		introView.SetWhiteOutColor(data.OpenedFromChest);
		// unlockedCards must be assigned here, before InitUnlocks and OnDestroy read it.
		unlockedCards = CreateUnlocksForNextLeague();
		AddUnlocksForNextLeague (unlockedCards);
		InitUnlocks();
		StartCoroutine(WaitForTouchCoroutine());
    }

    private IEnumerator WaitForTouchCoroutine()
	{
		introView.ShowTapToContinue (false);

		yield return new WaitForSeconds(timeToTapAppears);

		introView.ShowTapToContinue (true);

		while (true)
		{
			// GetMouseButtonDown is true only on the frame the press starts, and polling begins
			// only after the wait, so presses during timeToTapAppears are ignored.
			if (Input.GetMouseButtonDown(0))
			{
				break;
			}

			// Yielding 0 resumes on the next frame, so the button is checked once per frame.
			yield return 0;
		}

		Root.Instance.UiManager.WindowManager.CloseWindow(Name);
    }

	private List<CardController> CreateUnlocksForNextLeague()
	{
		List<CardController> unlockedCards = new List<CardController> ();

		// Unlocks are looked up for the MapLeague currently stored in the user's progress.
		List<LeagueUnlock> unlocks = CardUtils.GetLeagueUnlocks(Root.Instance.Session.User.Progress.MapLeague);

		// The card prefab is loaded once and reused for every card created in the loop.
		GameObject cardObj = BaseCardContentLoader.LoadCardPrefab ();

		for (int i = 0; i < unlocks.Count; i++) 
		{
			CardController unlockCard = BaseCardContentLoader.CreateCard (cardObj);
			// Each unlock's UnlockId picks the unit definition that fills its card.
			UnitDefinition unit = Data ().Units [unlocks [i].UnlockId];

			BaseCardContentLoader.FillCard (unit, unlockCard, false);

			unlockedCards.Add (unlockCard);

			SetCardAsLeagueUnlock (unlockCard);
		}

		return unlockedCards;
	}

	private void AddUnlocksForNextLeague(List<CardController> cards)
	{
		cards.ForEach((x) => introView.AddCardReward (x));
	}

    private void InitUnlocks()
    {
		if (unlockedCards.Count == 0)
		{
			introView.ShowUnlocksText (false);
			introView.ShowUnlocksPanel (false);
		} 
		else 
		{
			introView.SetUnlocksText (Root.Instance.Text.GetText ("STR_NEXT_CHAPTER_UNLOCKED"));
		}
    }

	private IData Data()
	{
		return Root.Instance.Session.Data;
	}

	private void SetCardAsLeagueUnlock(CardController cardInstance)
	{
		// Level, lock state, dragging, selection and the energy egg are all turned off, so the
		// card is display only.
		cardInstance.View.ShowLevel(false);
		cardInstance.View.SetLocked(false);
		cardInstance.SetDraggable(false);
		cardInstance.SelectAction = null;
		cardInstance.View.ShowEnergyEgg(false);
	}

	private void OnDestroy()
	{
		// Destroys every card created in Init; unlockedCards is assigned only there.
		unlockedCards.ForEach((x) => x.Destroy());
	}
  }
}
